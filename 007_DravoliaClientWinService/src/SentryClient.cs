/*
 * Hooks Sentry reporting into NLog when a SENTRY_DSN app setting exists: InitSentry adds a Sentry
 * target to the current logging configuration, adds it again whenever NLog reloads, and tags each
 * outgoing event with the current user and tenant.
 */
using NLog;
using NLog.Config;
using Sentry.NLog;
using System;
using System.Configuration;
using Dravolia.Client.Common.Infrastructure;

namespace Dravolia.Client.WinService
{
	public static class SentryClient
	{
		private static string sentryDsn = ConfigurationManager.AppSettings["SENTRY_DSN"];

		private const string UserIdTagName = "userId";
		private const string DeviceIdTagName = "deviceId";
		private const string TenantTagName = "tenantSlug";

		public static void InitSentry()
		{
			if (sentryDsn != null)
			{
				UpdateLoggerConfig();
				// A reloaded configuration would otherwise lack the Sentry target, so it is added
				// again on each reload.
				LogManager.ConfigurationReloaded += (sender, e) => UpdateLoggerConfig();
			}
		}

		private static void UpdateLoggerConfig()
		{
			if (!string.IsNullOrWhiteSpace(sentryDsn))
			{
				var config = LogManager.Configuration;
				config.AddSentry(o =>
				{
					o.InitializeSdk = true;
					o.Dsn = new Sentry.Dsn(sentryDsn);
					o.MinimumBreadcrumbLevel = LogLevel.Debug;
					// Only Fatal entries become Sentry events; entries at Debug and above are kept
					// as breadcrumbs attached to them.
					o.MinimumEventLevel = LogLevel.Fatal;
					o.ShutdownTimeoutSeconds = 20;
					o.AttachStacktrace = true;
					o.SendDefaultPii = true;
					o.MaxBreadcrumbs = 100;
					o.IncludeEventDataOnBreadcrumbs = true;
					o.DiagnosticsLevel = Sentry.Protocol.SentryLevel.Fatal;
					o.Release = ServiceData.Version;
					o.Environment = ServiceData.Environment;
					// The device tag is fixed when the target is built, while user and tenant are
					// read for each event in AddTags.
					o.AddTag(DeviceIdTagName, DeviceInfo.GetId());
					o.BeforeSend = AddTags;
				});
				LogManager.Configuration = config;
			}
		}

		private static Sentry.SentryEvent AddTags(Sentry.SentryEvent sentryEvent)
		{
			if (!string.IsNullOrEmpty(UserSettings.Default.UserInfo.UserId))
			{
				sentryEvent.SetTag(UserIdTagName, UserSettings.Default.UserInfo.UserId);
			}

			if (!string.IsNullOrEmpty(UserSettings.Default.Tenant))
			{
				sentryEvent.SetTag(TenantTagName, UserSettings.Default.Tenant);
			}

			return sentryEvent;
		}
	}
}
