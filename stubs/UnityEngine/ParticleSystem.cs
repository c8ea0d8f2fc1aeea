// Stands in for UnityEngine.ParticleSystem: keeps play state, emission settings and a count of
// particles asked for; nothing is simulated or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _emissionEnabled = true;
        private MinMaxCurve _rate = new MinMaxCurve(10f);

        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;

        // Host side: total particles requested through Emit.
        public int emittedCount { get; private set; }

        // Like Unity's, the module is a view on this system: setting its members changes the system.
        public EmissionModule emission => new EmissionModule(this);

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Emit(int count)
        {
            if (count > 0)
            {
                emittedCount += count;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get => _system != null && _system._emissionEnabled;
                set
                {
                    if (_system != null)
                    {
                        _system._emissionEnabled = value;
                    }
                }
            }

            public MinMaxCurve rate
            {
                get => _system != null ? _system._rate : default;
                set
                {
                    if (_system != null)
                    {
                        _system._rate = value;
                    }
                }
            }

            public MinMaxCurve rateOverTime
            {
                get => rate;
                set => rate = value;
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
