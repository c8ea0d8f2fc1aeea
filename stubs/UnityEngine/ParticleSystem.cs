// Stands in for UnityEngine.ParticleSystem: accepts play, emission and Emit calls; nothing is
// simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public EmissionModule emission => new EmissionModule();

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Emit(int count)
        {
        }

        public struct EmissionModule
        {
            public bool enabled { get; set; }

            public MinMaxCurve rate { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
            }
        }
    }
}
