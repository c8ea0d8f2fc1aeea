// Stands in for UnityEngine.Material: keeps float properties by id (names map to ids through
// Shader.PropertyToID); nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            name = "Material";
        }

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        public float GetFloat(string name) => _floats.TryGetValue(Shader.PropertyToID(name), out float v) ? v : 0f;
    }
}
