/*
 * Stands in for the host, so both the till log and Sentry output land in two lists that the tests
 * assert on. The constructor points the static host log and Sentry transport at this instance and
 * sets the host terminal and restaurant. Each test then loads and unloads an EntryPoint and checks
 * the recorded till lines and Sentry events. xUnit builds a new instance for each test, so the
 * lists start empty every time, while the static host state is overwritten per test.
 */
using Plugin;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Sentry.Extensibility;
using Sentry.Protocol.Envelopes;
using Sentry.Serilog;
using Serilog;
using System.Text.Json;
using Xunit;

/// <summary>
/// Plays the till host: the test is the till log and the Sentry transport.
/// </summary>
public class EntryPointTests : ILog, ITransport
{
	/// <summary>
	/// Each line starts with its level word, and error lines with an exception end in the
	/// exception's type name, which keeps assertions exact.
	/// </summary>
	private readonly List<string> _tillLog = new List<string>();
	/// <summary>
	/// Holds the parsed root of every envelope item, tagged or not.
	/// </summary>
	private readonly List<JsonElement> _sentryEvents = new List<JsonElement>();

	public EntryPointTests()
	{
		PluginContext.Log = this;
		SentrySink.Transport = this;
		PluginContext.Operations.HostTerminal = new Terminal { Id = Guid.NewGuid(), Name = "Till 1" };
		PluginContext.Operations.HostRestaurant = new Restaurant { Name = "Harbour Cafe", DepartmentCode = "HC-01" };
	}

	[Fact]
	public void StartAndStopLogToTheTillLogAndSentry()
	{
		new EntryPoint().Dispose();

		// StartsWith is used because the line goes on past the terminal name.
		Assert.Contains(_tillLog, line => line.StartsWith("Info SailPlay started on terminal \"Till 1\""));
		Assert.Contains($"Warn Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"", _tillLog);
		// TakeLast(2) pins the order: SailPlay's stop line comes before the plug-in's own.
		Assert.Equal(new[] { "Info SailPlay stopped.", "Info Plugin stopped." }, _tillLog.TakeLast(2));
		// Only the start warning is a Sentry event, tagged with the host; the SailPlay start line is its breadcrumb.
		var sentryEvent = Assert.Single(_sentryEvents);
		Assert.Equal("Till 1", sentryEvent.GetProperty("tags").GetProperty("TerminalName").GetString());
		Assert.Equal("HC-01", sentryEvent.GetProperty("tags").GetProperty("DepartmentCode").GetString());
		Assert.Single(sentryEvent.GetProperty("breadcrumbs").EnumerateArray());
	}

	[Fact]
	public void FailedStartLogsTheErrorAndStillStops()
	{
		// With no restaurant, start fails with NullReferenceException; the first till line must
		// end with that type name and the stop line must still be last.
		PluginContext.Operations.HostRestaurant = null;

		new EntryPoint().Dispose();

		Assert.EndsWith(nameof(NullReferenceException), _tillLog[0]);
		Assert.Equal("Info Plugin stopped.", _tillLog.Last());
	}

	[Fact]
	public void SinkMapsLevelsToTheTillLog()
	{
		var plugin = new EntryPoint();
		// Drops the start lines so only the lines below are compared.
		_tillLog.Clear();
		var exception = new InvalidOperationException();

		Log.Information("i");
		Log.Warning("w");
		Log.Error("e");
		Log.Error(exception, "e");
		Log.Fatal(exception, "f");
		plugin.Dispose();

		// Information maps to Info, Warning to Warn, and Error and Fatal both to Error, with the
		// exception type appended when one is passed.
		Assert.Equal(new[] { "Info i", "Warn w", "Error e", "Error e InvalidOperationException", "Error f InvalidOperationException", "Info SailPlay stopped.", "Info Plugin stopped." }, _tillLog);
	}

	void ILog.Error(string message, Exception exception)
	{
		// Only the type name is kept, so exception must not be null.
		_tillLog.Add("Error " + message + " " + exception.GetType().Name);
	}

	void ILog.Error(string message)
	{
		_tillLog.Add("Error " + message);
	}

	void ILog.Info(string message)
	{
		_tillLog.Add("Info " + message);
	}

	void ILog.Warn(string message)
	{
		_tillLog.Add("Warn " + message);
	}

	async Task ITransport.SendEnvelopeAsync(Envelope envelope, CancellationToken cancellationToken)
	{
		foreach (var item in envelope.Items)
		{
			using var payload = new MemoryStream();
			await item.Payload.SerializeAsync(payload, null, cancellationToken);
			_sentryEvents.Add(JsonDocument.Parse(payload.ToArray()).RootElement);
		}
	}
}
