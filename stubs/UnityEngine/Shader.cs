// Stands in for UnityEngine.Shader: only the property-name-to-id mapping.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        // The same name always gives the same id for the life of the process.
        public static int PropertyToID(string name)
        {
            name = name ?? string.Empty;
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }
    }
}
