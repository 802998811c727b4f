/*
 * Logging sink with five levels, Debug through Fatal, each offered with and without an exception.
 * Every method takes the wrapper type first, then the message text and its params arguments.
 */
using System;

namespace Dravolia.Client.Common.Infrastructure.Logs
{
    public interface ILog
    {
        /// <summary>
        /// Overloads differ only in whether an Exception follows wrapperType.
        /// </summary>
        void Debug(Type wrapperType, Exception ex, string text, params object[] args);
        void Debug(Type wrapperType, string text, params object[] args);
        
        void Info(Type wrapperType, Exception ex, string text, params object[] args);
        void Info (Type wrapperType, string text, params object[] args);
        
        void Warning (Type wrapperType, Exception ex, string text, params object[] args);
        void Warning (Type wrapperType, string text, params object[] args);
        
        void Error (Type wrapperType, Exception ex, string text, params object[] args);
        void Error (Type wrapperType, string text, params object[] args);
        
        void Fatal (Type wrapperType, Exception ex, string text, params object[] args);
        void Fatal (Type wrapperType, string text, params object[] args);
    }
}
