// Stands in for UnityEngine.Animation: remembers the clip playing until Stop; nothing animates.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        // Host side: the clip name passed to the last Play, kept after Stop.
        public string lastPlayed { get; private set; }

        // The clip playing now, or null.
        public string currentClip { get; private set; }

        public bool isPlaying => currentClip != null;

        public bool Play()
        {
            return Play(lastPlayed ?? string.Empty);
        }

        public bool Play(string animation)
        {
            lastPlayed = animation;
            currentClip = animation;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return currentClip != null && currentClip == name;
        }

        public void Stop()
        {
            currentClip = null;
        }

        public void Stop(string name)
        {
            if (currentClip == name)
            {
                currentClip = null;
            }
        }
    }
}
