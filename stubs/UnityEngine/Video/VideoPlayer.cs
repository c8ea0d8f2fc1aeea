// Stands in for UnityEngine.Video.VideoPlayer: plays a clip's length in simulated time, then stops
// (or loops) and raises loopPointReached. Nothing is decoded or shown.
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private readonly Dictionary<ushort, AudioSource> _audioTargets = new Dictionary<ushort, AudioSource>();
        private readonly HashSet<ushort> _enabledTracks = new HashSet<ushort>();
        private VideoClip _clip;
        private string _url;
        private bool _playing;
        private bool _paused;

        public event EventHandler loopPointReached;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public Camera targetCamera { get; set; }
        public ushort controlledAudioTrackCount { get; set; }
        public double time { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => _playing && !_paused;
        public bool isPaused => _paused;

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

        public string url
        {
            get => _url;
            set
            {
                if (_url != value)
                {
                    _url = value;
                    ResetPlayback();
                }
            }
        }

        // Length of what the player would play now; 0 when it has nothing.
        public double length
        {
            get
            {
                if (source == VideoSource.VideoClip)
                {
                    return _clip != null ? _clip.length : 0.0;
                }
                return string.IsNullOrEmpty(_url) ? 0.0 : EngineHost.ClipLength;
            }
        }

        private bool HasContent => source == VideoSource.VideoClip ? _clip != null : !string.IsNullOrEmpty(_url);

        public void Prepare()
        {
            if (HasContent)
            {
                isPrepared = true;
            }
        }

        public void Play()
        {
            if (!HasContent)
            {
                return;
            }
            Prepare();
            if (time >= length)
            {
                time = 0.0;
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

        public void Stop()
        {
            ResetPlayback();
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            _audioTargets[trackIndex] = source;
        }

        public AudioSource GetTargetAudioSource(ushort trackIndex)
        {
            return _audioTargets.TryGetValue(trackIndex, out AudioSource target) ? target : null;
        }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
            if (enabled)
            {
                _enabledTracks.Add(trackIndex);
            }
            else
            {
                _enabledTracks.Remove(trackIndex);
            }
        }

        public bool IsAudioTrackEnabled(ushort trackIndex)
        {
            return _enabledTracks.Contains(trackIndex);
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!isPlaying)
            {
                return;
            }
            time += deltaTime;
            double end = length;
            if (time < end)
            {
                return;
            }
            if (isLooping && end > 0.0)
            {
                time %= end;
            }
            else
            {
                // A clip that ends stays on its last frame, not playing.
                time = end;
                _playing = false;
                _paused = false;
            }
            loopPointReached?.Invoke(this);
        }

        private void ResetPlayback()
        {
            _playing = false;
            _paused = false;
            isPrepared = false;
            time = 0.0;
        }
    }
}
