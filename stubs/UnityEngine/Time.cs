// Stands in for UnityEngine.Time: simulated time advanced by the host's frames, never the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue;
        internal static float deltaTimeValue;
        internal static int frameCountValue;

        public static float time => (float)timeValue;
        public static float deltaTime => deltaTimeValue;
    }
}
