// Stands in for UnityEngine.Animator: remembers the state last played; nothing animates.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        // Host side: the state name passed to the last Play, or null.
        public string currentStateName { get; private set; }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentStateName = stateName;
        }
    }
}
