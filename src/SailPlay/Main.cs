/*
 * Writes one Serilog information line when SailPlay starts, naming the host terminal and the
 * release values, and another when it stops.
 */
using Serilog;
using System;
using System.Collections.Generic;

namespace Plugin.SailPlay
{
	public static class Main
	{
		public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
		{
			// GetHostTerminal() must return a terminal here, or reading Name throws
			// NullReferenceException; Serilog renders the string TerminalName in quotes, which the
			// tests match as "Till 1".
			Log.Information("SailPlay started on terminal {TerminalName}: {ProjectName} {ReleaseVersion} ({ReleaseType})", PluginContext.Operations.GetHostTerminal().Name, projectName, releaseVersion, releaseType);
		}

		public static void Stop()
		{
			Log.Information("SailPlay stopped.");
		}
	}
}
