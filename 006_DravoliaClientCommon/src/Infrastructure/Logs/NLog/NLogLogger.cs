using System;
using LogEventInfo = global::NLog.LogEventInfo;
using LogLevel = global::NLog.LogLevel;
using Logger = global::NLog.Logger;

namespace Dravolia.Client.Common.Infrastructure.Logs.NLog
{
    /// <summary>
    /// ILog over one NLog logger. Text without arguments is written as it is, so braces in it are
    /// not read as format items.
    /// </summary>
    public class NLogLogger : ILog
    {
        private readonly Logger logger;

        /// <summary>
        /// The logger's Name becomes the logger name on every event.
        /// </summary>
        public NLogLogger(Logger logger)
        {
            this.logger = logger;
        }

        public void Debug(Type wrapperType, Exception ex, string text, params object[] args) => Write(wrapperType, LogLevel.Debug, ex, text, args);
        public void Debug(Type wrapperType, string text, params object[] args) => Write(wrapperType, LogLevel.Debug, null, text, args);

        public void Info(Type wrapperType, Exception ex, string text, params object[] args) => Write(wrapperType, LogLevel.Info, ex, text, args);
        public void Info(Type wrapperType, string text, params object[] args) => Write(wrapperType, LogLevel.Info, null, text, args);

        public void Warning(Type wrapperType, Exception ex, string text, params object[] args) => Write(wrapperType, LogLevel.Warn, ex, text, args);
        public void Warning(Type wrapperType, string text, params object[] args) => Write(wrapperType, LogLevel.Warn, null, text, args);

        public void Error(Type wrapperType, Exception ex, string text, params object[] args) => Write(wrapperType, LogLevel.Error, ex, text, args);
        public void Error(Type wrapperType, string text, params object[] args) => Write(wrapperType, LogLevel.Error, null, text, args);

        public void Fatal(Type wrapperType, Exception ex, string text, params object[] args) => Write(wrapperType, LogLevel.Fatal, ex, text, args);
        public void Fatal(Type wrapperType, string text, params object[] args) => Write(wrapperType, LogLevel.Fatal, null, text, args);

        private void Write(Type wrapperType, LogLevel level, Exception ex, string text, object[] args)
        {
            // An empty array is passed on as null. NLog then writes the text as a literal, so
            // "{0}" or JSON braces stay as they are.
            var parameters = args != null && args.Length > 0 ? args : null;
            // The null format provider leaves argument formatting to the current culture.
            logger.Log(wrapperType, new LogEventInfo(level, logger.Name, null, text, parameters, ex));
        }
    }
}
