// Stand-in for the SelleDor platform SDK pieces the game names: SelleDor.Unity Constants (the
// enums PropertyBuilder and Def use), SelleDorSettings.TargetServer (a development server here)
// and JSON.ToJson (handing on to System.Text.Json); plus the SelleDor.Sdk namespace LogoMgr imports.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SelleDor.Unity
{
    public static class Constants
    {
        // Only the members named somewhere; the numbers are the SDK's, as PropertyBuilder sends them.
        public enum TargetServer { NEON_DEV, NEON_REAL = 2 }
        public enum LogLevel { DEBUG = 4 }
        public enum PlatformCode { NONE, FACEBOOK = 3 }

        public static class Android
        {
            public enum Market { ONE_STORE = 1 }
            public enum ScreenOrientation { PORTRAIT = 1, LANDSCAPE }
        }

        public static class iOS
        {
            public enum PurchaseVersion { V2 = 1 }
            public enum SupportedScreenOrientation { }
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
