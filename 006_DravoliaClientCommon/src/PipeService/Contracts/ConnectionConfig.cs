/*
 * Plain settings object holding tenant, controller and redirect URLs, which may each be null, plus
 * debug-logging and crash-report switches.
 */
namespace Dravolia.Client.Common.PipeService.Contracts
{
    public class ConnectionConfig
    {
        public string? Tenant { get; set; }

        public string? ControllerUrl { get; set; }

        public string? RedirectUrl { get; set; }

        public bool EnableDebugLogging { get; set; }

        public bool ShareCrashReportsEnabled { get; set; }
    }
}
