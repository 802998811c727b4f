using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using CommandLine;
using Dravolia.Client.Common.Data.SD;
using Dravolia.Client.Windows.Infrastructure.CommandLine;
using Dravolia.Client.Windows.UITestProfiles;
using Dravolia.Client.Windows.Update;
using Dravolia.Client.Windows.Update.Models;
using Dravolia.Tests;
using GalaSoft.MvvmLight.Ioc;
using Xunit;

namespace Dravolia.Client.Windows.Tests
{
    public class UpdateTests : ClientTest
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Theory]
        [InlineData("{\"data\":{\"update_action\":\"mandatory\",\"auto_update\":false}}", UpdateAction.Mandatory, null)]
        [InlineData("{\"data\":{\"update_action\":\"Optional\",\"auto_update\":true,\"downloadable_url\":\"https://get.vendor.example/i.exe\"}}", UpdateAction.Optional, "https://get.vendor.example/i.exe")]
        [InlineData("{\"data\":{\"update_action\":\"later\"}}", UpdateAction.None, null)]
        [InlineData("{}", UpdateAction.None, null)]
        public async Task UpdateService_SavesTheControllersUpdateActionOncePerDay(string versions, UpdateAction action, string download)
        {
            UserSettings.Default.ControllerUrl = "https://vendor.example";
            UserSettings.Default.Tenant = "acme";
            var paths = new List<string>();
            var hosts = new List<string>();
            var recorder = new Recorder();
            using var server = new LoopbackHttpServer(path => { paths.Add(path); return (200, versions); });
            UpdateActionEventArgs changed = null;

            // Before onboarding the constructor's check is skipped; the checks below are awaited, or
            // end with UpdateActionChanged after their save, so that no save outlives the test.
            using var service = new UpdateService(new VersionChecker(ToLoopback(server, hosts)), recorder, recorder);
            service.UpdateActionChanged += (s, e) => changed = e;
            UserSettings.Default.IsOnboardingCompleted = true;
            await service.CheckUpdatesAsync();

            Assert.Equal("acme.vendor.example", hosts[0]);
            Assert.Equal("/api/versions/windows?app_version=" + typeof(UpdateService).Assembly.GetName().Version, paths[0]);
            Assert.Equal(action != UpdateAction.None, service.UpdatesAvailable);
            Assert.Equal(download == null ? new string[0] : new[] { "download " + download }, recorder.Calls);

            // The hourly tick checks only when the last check is a day old.
            var lastCheck = typeof(UpdateService).GetField("lastTimerCallbackDate", Private);
            var tick = typeof(UpdateService).GetMethod("UpdateTimerHandle", Private);
            lastCheck.SetValue(service, DateTime.Now.AddHours(-23));
            tick.Invoke(service, new object[] { null });
            Assert.Equal(1, server.Requests);
            lastCheck.SetValue(service, DateTime.Now.AddDays(-2));
            UserSettings.Default.UpdateSettings.UpdateAction = action == UpdateAction.None ? UpdateAction.Optional : UpdateAction.None;
            changed = null;
            tick.Invoke(service, new object[] { null });
            await WaitFor(() => server.Requests == 2 && changed != null && recorder.Calls.Count == (download == null ? 0 : 2));
            Assert.Equal(action, changed.UpdateAction);
        }

        [Fact]
        public void UpdateRunner_ArgumentsAreReadBackByTheUpdater()
        {
            UserSettings.Default.Tenant = "acme \"corp\" \\";
            UserSettings.Default.UserInfo = new UserInfo { Id = "user 1\\" };
            UserSettings.Default.DebugLogsEnabled = true;
            var versionInfo = new VersionInfoModel { UpdateAction = UpdateAction.Mandatory, DownloadableInstallerUrl = new Uri("https://get.vendor.example/i.exe?a=1&b=2") };
            var runner = new UpdateRunner(new Recorder(), null, null);

            var line = (string)typeof(UpdateRunner).GetMethod("GetUpdaterCommadLineArgs", Private).Invoke(runner, new object[] { versionInfo });
            var parse = typeof(Parser).GetMethod("ParseArguments", new[] { typeof(IEnumerable<string>) })
                .MakeGenericMethod(Type.GetType("Dravolia.Client.Updater.CommandLine.StartOptions, DravoliaUpdater", true));
            var parsed = parse.Invoke(new Parser(with => with.IgnoreUnknownArguments = true), new object[] { SplitAsWindowsDoes(line) });
            var options = parsed.GetType().GetProperty("Value").GetValue(parsed);
            string Read(string name) => options.GetType().GetProperty(name).GetValue(options)?.ToString();

            Assert.Equal(Process.GetCurrentProcess().MainModule.FileName, Read("AppPath"));
            Assert.Equal("https://get.vendor.example/i.exe?a=1&b=2", Read("DownloadUri"));
            Assert.Equal("acme \"corp\" \\", Read("TenantSlug"));
            Assert.Equal("user 1\\", Read("UserId"));
            Assert.Equal("True", Read("Verbose"));
        }

        [Theory]
        [InlineData("0", UpdateAction.None, false)]
        [InlineData("1603", UpdateAction.Mandatory, true)]
        public void AfterUpdateAction_RecordsTheUpdatersStatusCode(string statusCode, UpdateAction action, bool failed)
        {
            UserSettings.Default.UpdateSettings.UpdateAction = UpdateAction.Mandatory;
            UserSettings.Default.UpdateSettings.LastUpdateFailed = !failed;

            new AfterUpdateAction().Handle(ParseLikeTheApp("--update-statuscode", statusCode));

            Assert.Equal(action, UserSettings.Default.UpdateSettings.UpdateAction);
            Assert.Equal(failed, UserSettings.Default.UpdateSettings.LastUpdateFailed);
        }

        [Fact]
        public void TestProfilesFromTheCommandLineReplaceTheConnectionManager()
        {
            var options = ParseLikeTheApp("--test-profiles", nameof(ConnectionManagerSuccessProfile));

            TestProfilesConfiguration.ConfigureAll(options.TestProfiles);

            Assert.IsType<ConnectionManagerMock>(SimpleIoc.Default.GetInstance<Connection.IConnectionManager>());
        }

        private static StartOptions ParseLikeTheApp(params string[] args) =>
            ((Parsed<StartOptions>)new Parser(with => with.IgnoreUnknownArguments = true).ParseArguments<StartOptions>(args)).Value;

        /// <summary>
        /// The rules by which a Windows program splits its command line: 2n backslashes before a
        /// quote give n and the quote toggles quoting, 2n+1 give n and a literal quote.
        /// </summary>
        private static List<string> SplitAsWindowsDoes(string line)
        {
            var args = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, started = false;
            for (var i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\')
                {
                    var slashes = 1;
                    while (i + slashes < line.Length && line[i + slashes] == '\\')
                        slashes++;
                    i += slashes - 1;
                    var quoteFollows = i + 1 < line.Length && line[i + 1] == '"';
                    current.Append('\\', quoteFollows ? slashes / 2 : slashes);
                    if (quoteFollows && slashes % 2 == 1)
                        current.Append(line[++i]);
                    started = true;
                }
                else if (line[i] == '"')
                {
                    quoted = !quoted;
                    started = true;
                }
                else if (line[i] == ' ' && !quoted)
                {
                    if (started)
                        args.Add(current.ToString());
                    current.Clear();
                    started = false;
                }
                else
                {
                    current.Append(line[i]);
                    started = true;
                }
            }

            if (started)
                args.Add(current.ToString());
            return args;
        }
    }
}
