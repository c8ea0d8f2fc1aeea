// Stands in for UnityEngine.AudioSource: keeps clip, volume and play state; time runs in simulated
// time while playing, and a clip with a known length stops (or loops) at its end. Nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private bool _playing;
        private bool _paused;

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }

        public AudioClip clip
        {
            get => _clip;
            set
            {
                if (_clip != value)
                {
                    _clip = value;
                    _playing = false;
                    _paused = false;
                    time = 0f;
                }
            }
        }

        public bool isPlaying => _playing && !_paused;

        public void Play()
        {
            // Unity plays nothing without a clip.
            if (_clip == null)
            {
                return;
            }
            _playing = true;
            _paused = false;
            time = 0f;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            time = 0f;
        }

        public void Pause()
        {
            if (_playing)
            {
                _paused = true;
            }
        }

        public void UnPause()
        {
            _paused = false;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            time += deltaTime * System.Math.Abs(pitch);
            float length = _clip != null ? _clip.length : 0f;
            if (length > 0f && time >= length)
            {
                if (loop)
                {
                    time %= length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
