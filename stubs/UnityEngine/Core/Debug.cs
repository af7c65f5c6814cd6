// Stand-in for Unity's UnityEngine.Debug: each call prints one line to stdout; errors are prefixed
// "[error]" and counted (Host.ErrorCount).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        internal static int errors;
        static void Print(string line) { Console.WriteLine(line); }

        public static void Log(object message) { Print(message?.ToString() ?? "Null"); }
        public static void LogFormat(string format, params object[] args) { Print(string.Format(format, args)); }
        public static void LogError(object message) { errors++; Print("[error] " + (message?.ToString() ?? "Null")); }
        public static void LogErrorFormat(string format, params object[] args) { errors++; Print("[error] " + string.Format(format, args)); }
        /// <summary>
        /// Prints one line with only the first stack frame, where Unity logs the full stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            errors++;
            Print("[error] " + exception.GetType().FullName + ": " + exception.Message.Replace('\n', ' ') + " | "
                + exception.StackTrace.Split('\n')[0].Trim());
        }
    }
}
