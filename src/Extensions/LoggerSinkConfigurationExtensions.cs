/*
 * Adds a fluent WriteTo.IikoSink() that forwards Serilog events to the iiko front log, with an
 * optional format provider.
 */
using Serilog;
using Serilog.Configuration;
using System;
using Plugin.LogEventSinks;
using Plugin;

namespace Plugin.Extensions
{
	public static class LoggerSinkConfigurationExtensions
	{
		public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration loggerConfiguration, IFormatProvider formatProvider = null)
		{
			return loggerConfiguration.Sink(new IikoSink(formatProvider));
		}
	}
}
