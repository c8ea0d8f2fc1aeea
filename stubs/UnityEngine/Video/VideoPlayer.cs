// Stands in for UnityEngine.Video.VideoPlayer: plays a clip's length in simulated time, then stops
// and raises loopPointReached. Nothing is decoded or shown.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private VideoClip _clip;
        private bool _playing;
        private bool _paused;
        private double _time;

        public event EventHandler loopPointReached;

        public VideoSource source { get; set; }
        public Camera targetCamera { get; set; }
        public ushort controlledAudioTrackCount { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => _playing && !_paused;

        public VideoClip clip
        {
            get => _clip;
            set
            {
                if (_clip != value)
                {
                    _clip = value;
                    ResetPlayback();
                }
            }
        }

        private double Length => _clip != null ? _clip.length : 0.0;

        public void Prepare()
        {
            if (_clip != null)
            {
                // Preparation finishes at once in this stub. In Unity, Prepare works
                // asynchronously: isPrepared turns true later, and prepareCompleted reports it.
                isPrepared = true;
            }
        }

        public void Play()
        {
            if (_clip == null)
            {
                return;
            }
            Prepare();
            if (_time >= Length)
            {
                _time = 0.0;
            }
            _playing = true;
            _paused = false;
        }

        public void Pause()
        {
            if (_playing)
            {
                _paused = true;
            }
        }

        // Audio is not played: the routing is accepted and ignored.
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            _time += deltaTime;
            if (_time < Length)
            {
                return;
            }
            // A clip that ends stays on its last frame, not playing.
            _time = Length;
            _playing = false;
            _paused = false;
            loopPointReached?.Invoke(this);
        }

        private void ResetPlayback()
        {
            _playing = false;
            _paused = false;
            isPrepared = false;
            _time = 0.0;
        }
    }
}
