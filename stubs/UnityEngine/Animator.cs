// Stands in for UnityEngine.Animator: remembers the state last played; nothing animates.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Host side: the state name passed to the last Play, or null.
        public string currentStateName { get; private set; }

        public void Play(string stateName)
        {
            currentStateName = stateName;
        }
    }
}
