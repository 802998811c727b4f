using System;
using Dravolia.Client.Common.Infrastructure.Logs;
using NLog.Targets;
using Xunit;

namespace Dravolia.Client.Common.Tests
{
    public class LogTests
    {
        [Fact]
        public void Error_WritesTheExceptionPassedAfterTheText()
        {
            // The "|" in the layout separates the log text from the exception's own message. The
            // assertion therefore proves the exception is attached to the entry, not merged into
            // the text.
            var target = new MemoryTarget { Layout = "${message}|${exception:format=message}" };
            NLog.Config.SimpleConfigurator.ConfigureForTargetLogging(target, NLog.LogLevel.Trace);

            Log.Error("ServiceHost could not be open", new InvalidOperationException("pipe in use"));

            Assert.Contains("ServiceHost could not be open|pipe in use", target.Logs);
        }
    }
}
