// Stands in for UnityEngine.Screen, UnityEngine.Display and UnityEngine.GUI: sizes come from the
// host settings; GUI draws nothing.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
    }

    public class Display
    {
        private static readonly Display _main = new Display();

        private Display()
        {
        }

        public static Display main => _main;
        public static Display[] displays => new[] { _main };

        public int systemWidth => EngineHost.ScreenWidth;
        public int systemHeight => EngineHost.ScreenHeight;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }
    }
}
