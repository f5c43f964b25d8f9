/*
 * Sets up Serilog to write to Sentry and to the iiko host log, initializes the view session and
 * starts the SailPlay main module, which registers its disposables on a shared stack. Logging is
 * set up first so that the later startup steps can already log. Any startup exception is written
 * to the iiko log, and whatever was pushed onto the stack before the failure is still released by
 * Dispose. Dispose stops the main module, releases the subscriptions in reverse order, shuts down
 * the view session and then flushes Serilog.
 */
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ILogger = Serilog.ILogger;

namespace Plugin
{
	[PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
	public sealed class EntryPoint : IFrontPlugin
	{
		/// <summary>
		/// Filled by Main.Run; being a stack, Dispose releases entries in the reverse order of
		/// registration.
		/// </summary>
		readonly Stack<IDisposable> subscriptions;
		public EntryPoint()
		{
			subscriptions = new Stack<IDisposable>();
			try
			{
				InitializeComponents();
				ViewSession.Initialize();

				Plugin.SailPlay.Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
				Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
			}
			catch (Exception ex)
			{
				// Uses the iiko log directly because the Serilog logger may not have been
				// configured when the failure occurred.
				PluginContext.Log.Error(ex.Message, ex);
			}
		}

		private void InitializeComponents()
		{
			InitializeLogger();
			Plugin.SailPlay.PluginContext.Initialize();
		}

		private static void InitializeLogger()
		{
			var loggerConfiguration = new LoggerConfiguration()
							.Enrich.WithProperty("ProjectName", Consts.ProjectName)
							.Enrich.WithProperty("SourceName", Consts.SourceName)
							.Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
							.Enrich.WithProperty("ReleaseType", Consts.ReleaseType);

			//SENTRY
			loggerConfiguration.WriteTo
				.Sentry(item =>
				{
					item.Dsn = Consts.SentryDsn;
					item.SendDefaultPii = true;
					item.MaxBreadcrumbs = 100;
					item.StackTraceMode = StackTraceMode.Enhanced;
					item.Environment = Consts.ReleaseType;
					item.Release = Consts.ReleaseVersion;
					item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
					// Information and Debug-free levels up to Warning are kept only as breadcrumbs
					// attached to later events.
					item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
					item.DefaultTags.Add("ProjectName", Consts.ProjectName);
					item.DefaultTags.Add("SourceName", Consts.SourceName);
					item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
					item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
					AddIikoTags(item);
				});

			Log.Logger = loggerConfiguration.WriteTo.IikoSink().CreateLogger();
		}

		/// <summary>
		/// Tags every Sentry event with the host terminal and restaurant so reports can be filtered
		/// per site.
		/// </summary>
		private static void AddIikoTags(SentrySerilogOptions item)
		{
			var hostTerminal = PluginContext.Operations.GetHostTerminal();
			item.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
			item.DefaultTags.Add("TerminalName", hostTerminal.Name);

			var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
			item.DefaultTags.Add("RestaurantName", hostRestaurant.Name);
			item.DefaultTags.Add("DepartmentCode", hostRestaurant.DepartmentCode);
		}

		public void Dispose()
		{
			try
			{
				Plugin.SailPlay.Main.Stop();
			}
			catch (InvalidComObjectException) { }
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex.Message, ex);
			}

			// Each Dispose has its own try, so one failing subscription does not stop the rest
			// from being released.
			while (subscriptions.Any())
			{
				try
				{
					subscriptions.Pop().Dispose();
				}
				catch (InvalidComObjectException) { }
				catch (Exception ex)
				{
					PluginContext.Log.Error(ex.Message, ex);
				}
			}

			try
			{
				ViewSession.Shutdown();
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex.Message, ex);
			}

			// Flushed last so teardown messages are delivered; later Serilog calls would be lost,
			// hence the direct iiko log below.
			Log.CloseAndFlush();

			PluginContext.Log.Info("Plugin stopped.");
		}
	}
}
