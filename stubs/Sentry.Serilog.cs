// Stand-in for the Sentry.Serilog package, which no registry serves: a Serilog sink that hands each event on to the
// Sentry SDK (the Sentry package), as a Sentry event or as a breadcrumb by its level.
using Sentry.Extensibility;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using System;

namespace Sentry.Serilog
{
	public class SentrySerilogOptions : SentryOptions
	{
		public LogEventLevel MinimumBreadcrumbLevel { get; set; }
		public LogEventLevel MinimumEventLevel { get; set; }
	}

	public sealed class SentrySink : ILogEventSink, IDisposable
	{
		/// <summary>
		/// Set by whoever plays the host (the example, tests) to take the envelopes in place of the DSN's server.
		/// </summary>
		public static ITransport Transport { get; set; }

		private readonly SentrySerilogOptions _options;
		private readonly IDisposable _sdk;

		public SentrySink(SentrySerilogOptions options)
		{
			_options = options;
			options.Transport = Transport;
			_sdk = SentrySdk.Init(options);
		}

		public void Emit(LogEvent logEvent)
		{
			// Serilog runs Verbose..Fatal as 0..5, Sentry events Debug..Fatal as 0..4 and breadcrumbs as -1..3.
			var level = Math.Max(0, (int)logEvent.Level - 1);
			if (logEvent.Level >= _options.MinimumEventLevel)
			{
				SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = logEvent.RenderMessage(), Level = (SentryLevel)level });
			}
			else if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
			{
				SentrySdk.AddBreadcrumb(logEvent.RenderMessage(), level: (BreadcrumbLevel)(level - 1));
			}
		}

		public void Dispose()
		{
			_sdk.Dispose();
		}
	}

	public static class SentrySinkExtensions
	{
		public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<SentrySerilogOptions> configure)
		{
			var options = new SentrySerilogOptions();
			configure(options);
			return loggerConfiguration.Sink(new SentrySink(options));
		}
	}
}
