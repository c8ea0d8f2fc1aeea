// Stands in for UnityEngine.Video.VideoClip: a named video of some length and no frames.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        private readonly double? _length;

        // A blank clip: its length is EngineHost.ClipLength.
        public VideoClip()
        {
        }

        // Host side: a clip with a name and a length in seconds.
        public VideoClip(string name, double length)
        {
            this.name = name;
            _length = length;
        }

        public double length => _length ?? EngineHost.ClipLength;
    }
}
