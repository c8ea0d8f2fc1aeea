// Stands in for UnityEngine.AudioClip: a named sound with no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Host side: a clip of the given length (0: unknown); the length is not kept.
        public AudioClip(string name, float length)
        {
            this.name = name;
        }
    }
}
