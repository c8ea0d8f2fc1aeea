// Stands in for UnityEngine.AudioSource: keeps clip, volume and play state; the clips hosts give
// have no known length, so what plays goes on until stopped. Nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private bool _playing;

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float time { get; set; }

        public AudioClip clip
        {
            get => _clip;
            set
            {
                if (_clip != value)
                {
                    _clip = value;
                    Stop();
                }
            }
        }

        public bool isPlaying => _playing;

        public void Play()
        {
            // Unity plays nothing without a clip.
            if (_clip == null)
            {
                return;
            }
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
