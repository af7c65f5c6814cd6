// Stand-in for the Facebook SDK (Facebook.Unity.FB): init and app-event logging only print a line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            // Set at once here; the SDK's FB.Init sets it only when asynchronous initialisation
            // completes.
            IsInitialized = true;
            Debug.Log("[facebook] init");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string args = parameters == null ? "" : " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[facebook] event " + logEvent + args);
        }

        public static void LogPurchase(float logPurchase, string currency)
        {
            Debug.Log("[facebook] purchase " + logPurchase.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + currency);
        }
    }
}
