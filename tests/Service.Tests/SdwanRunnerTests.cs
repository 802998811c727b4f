using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CydaVio;
using Dravolia.Client.Common.Data;
using Dravolia.Client.Common.Sdwan;
using Xunit;
using Callbacks = Dravolia.Client.Common.Data.Callback.Callbacks;
using ConfigData = Dravolia.Client.Common.Data.Config.ConfigData;

namespace Dravolia.Client.WinService.Tests
{
    public class SdwanRunnerTests
    {
        [Fact]
        public void Stop_EndsTheEngineARunBlocksOn()
        {
            var states = new ConcurrentQueue<SdwanState>();
            // With an empty ConfigData the engine reports Error, yet Run keeps blocking until Stop
            // is called.
            var runner = new SdwanRunner(new SdwanWrapper(new ConfigData()));
            var run = Task.Run(() => runner.Run(new Callbacks { StateChangeDelegate = states.Enqueue, LogDelegate = (level, text) => { } }));
            Assert.True(SpinWait.SpinUntil(() => states.Contains(SdwanState.Error), 10000));

            // Stop runs on its own task under a 10 s limit, so a Stop that hangs fails the test
            // instead of stalling it. After Stop, Run must return as well.
            Assert.True(Task.Run(() => runner.Stop()).Wait(10000));
            Assert.True(run.Wait(10000));
        }
    }
}
