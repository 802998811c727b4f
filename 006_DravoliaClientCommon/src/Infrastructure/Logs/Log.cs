using System;
using Dravolia.Client.Common.Infrastructure.Logs.NLog;

namespace Dravolia.Client.Common.Infrastructure.Logs
{
    /// <summary>
    /// Static entry point over the current ILogManager's logger; this type is passed as the
    /// wrapper type so call sites point at the caller.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Always the same logger object; Init changes where it writes, not which logger is used.
        /// </summary>
        private static ILog Logger => NLogManager.Current.CurrentLogger;

        /// <summary>
        /// typeof(Log) lets NLog step over these frames when it finds the callsite.
        /// </summary>
        public static void Debug(Exception ex, string text, params object[] args) => Logger.Debug(typeof(Log), ex, text, args);
        public static void Debug(string text, params object[] args) => Logger.Debug(typeof(Log), text, args);

        public static void Info(Exception ex, string text, params object[] args) => Logger.Info(typeof(Log), ex, text, args);
        public static void Info(string text, params object[] args) => Logger.Info(typeof(Log), text, args);

        public static void Warning(Exception ex, string text, params object[] args) => Logger.Warning(typeof(Log), ex, text, args);
        public static void Warning(string text, params object[] args) => Logger.Warning(typeof(Log), text, args);

        public static void Error(Exception ex, string text, params object[] args) => Logger.Error(typeof(Log), ex, text, args);
        public static void Error(string text, params object[] args) => Logger.Error(typeof(Log), text, args);
        /// <summary>
        /// Same as Error(ex, text) without arguments. Only the order of the parameters differs.
        /// </summary>
        public static void Error(string text, Exception ex) => Logger.Error(typeof(Log), ex, text);

        public static void Fatal(Exception ex, string text, params object[] args) => Logger.Fatal(typeof(Log), ex, text, args);
        public static void Fatal(string text, params object[] args) => Logger.Fatal(typeof(Log), text, args);
    }
}
