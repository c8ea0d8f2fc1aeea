// Stands in for UnityEngine.Material: its float properties are accepted; nothing is rendered.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(Shader shader)
        {
            name = "Material";
        }

        public void SetFloat(int nameID, float value)
        {
        }
    }
}
