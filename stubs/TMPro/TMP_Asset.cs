// Stands in for TMPro.TMP_Asset: the base of TextMeshPro assets.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject
    {
    }
}
