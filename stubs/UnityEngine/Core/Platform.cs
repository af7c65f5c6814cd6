// Stand-in for Unity's UnityEngine.Screen, Application, Handheld and the enums RuntimePlatform and
// SystemLanguage: a 720x1280 portrait Android phone with English as its language.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, 720f, 1280f); } }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
        Lithuanian = 25, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, ChineseTraditional = 41
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string version { get { return "1.0.0"; } }
        public static int targetFrameRate { get; set; } = -1;

        // The folder named by the environment variable BOAT_SAVE_DIR, else "<current dir>/save"; created if missing.
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("BOAT_SAVE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url) { Debug.Log("[open] " + url); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[vibrate]"); }
    }
}
