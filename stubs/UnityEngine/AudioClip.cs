// Stands in for UnityEngine.AudioClip: a named sound with a length in seconds and no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        // Host side: a clip of the given length (0 means the length is unknown and play never ends).
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }
}
