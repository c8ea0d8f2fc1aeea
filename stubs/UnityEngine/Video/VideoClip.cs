// Stands in for UnityEngine.Video.VideoClip: a named video of some length and no frames.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        // Host side: a clip with a name and a length in seconds.
        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }

        public double length { get; }
    }
}
