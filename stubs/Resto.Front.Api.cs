// Stand-in for the till host's API, just the members the plug-in calls. The till log is the console unless
// replaced; whoever plays the host sets the host terminal and restaurant. It checks and grants no licence.
using Resto.Front.Api.Data.Organization;
using System;

namespace Resto.Front.Api
{
	public interface IFrontPlugin : IDisposable
	{
	}

	public interface ILog
	{
		void Error(string message, Exception exception);
		void Error(string message);
		void Info(string message);
		void Warn(string message);
	}

	public class ConsoleLog : ILog
	{
		public void Error(string message, Exception exception)
		{
			Console.WriteLine("Error " + message + Environment.NewLine + exception);
		}

		public void Error(string message)
		{
			Console.WriteLine("Error " + message);
		}

		public void Info(string message)
		{
			Console.WriteLine("Info " + message);
		}

		public void Warn(string message)
		{
			Console.WriteLine("Warn " + message);
		}
	}

	public class OperationService
	{
		public Terminal HostTerminal { get; set; }
		public Restaurant HostRestaurant { get; set; }

		public Terminal GetHostTerminal()
		{
			return HostTerminal;
		}

		public Restaurant GetHostRestaurant()
		{
			return HostRestaurant;
		}
	}

	public static class PluginContext
	{
		public static ILog Log { get; set; } = new ConsoleLog();
		public static OperationService Operations { get; } = new OperationService();
	}
}

namespace Resto.Front.Api.Attributes
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PluginLicenseModuleIdAttribute : Attribute
	{
		public PluginLicenseModuleIdAttribute(int moduleId)
		{
		}
	}
}

namespace Resto.Front.Api.Data.Organization
{
	public class Terminal
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
	}

	public class Restaurant
	{
		public string Name { get; set; }
		public string DepartmentCode { get; set; }
	}
}
