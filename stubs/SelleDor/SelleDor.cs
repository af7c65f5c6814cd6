// Stand-in for the SelleDor platform SDK pieces the game names: SelleDor.Unity Constants (the
// enums PropertyBuilder and Def use), SelleDorSettings.TargetServer (a development server here)
// and JSON.ToJson (handing on to System.Text.Json); plus the SelleDor.Sdk namespace LogoMgr imports.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SelleDor.Unity
{
    public static class Constants
    {
        public enum TargetServer { NEON_DEV, NEON_QA, NEON_REAL }
        public enum LogLevel { NONE, ERROR, WARNING, INFO, DEBUG }
        public enum PlatformCode { NONE, GOOGLE, APPLE, FACEBOOK }

        public static class Android
        {
            public enum Market { GOOGLE_PLAY, ONE_STORE }
            public enum ScreenOrientation { SENSOR, PORTRAIT, LANDSCAPE }
        }

        public static class iOS
        {
            public enum PurchaseVersion { V1, V2 }
            public enum SupportedScreenOrientation { ALL, PORTRAIT, LANDSCAPE }
        }
    }

    public static class SelleDorSettings
    {
        public static Constants.TargetServer TargetServer = Constants.TargetServer.NEON_DEV;
    }

    public static class JSON
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, Options);
        }
    }
}

namespace SelleDor.Sdk
{
    // Marker so that `using SelleDor.Sdk;` has a namespace to name.
    internal static class SdkMarker { }
}
