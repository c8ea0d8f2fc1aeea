// Stands in for UnityEngine.Animation: accepts Play; nothing animates.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool Play(string animation)
        {
            return true;
        }
    }
}
