// Plays the till host: sets the host terminal and restaurant from the arguments, loads the plug-in and unloads it.
using Plugin;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Sentry.Extensibility;
using Sentry.Protocol.Envelopes;
using Sentry.Serilog;
using System.Text.Json;

// args[0] names the terminal and args[1] and args[2] give the restaurant name and department code;
// with fewer than three arguments indexing throws IndexOutOfRangeException before the plug-in
// loads.
PluginContext.Operations.HostTerminal = new Terminal { Id = Guid.NewGuid(), Name = args[0] };
PluginContext.Operations.HostRestaurant = new Restaurant { Name = args[1], DepartmentCode = args[2] };
// Set before the plug-in exists, because the SentrySink constructor copies Transport into its
// options and a later assignment would not reach it.
SentrySink.Transport = new ConsoleTransport();

var plugin = new EntryPoint();
// Disposing at once unloads the plug-in straight after loading, so one run covers start and stop.
plugin.Dispose();

class ConsoleTransport : ITransport
{
	public async Task SendEnvelopeAsync(Envelope envelope, CancellationToken cancellationToken = default)
	{
		foreach (var item in envelope.Items)
		{
			using var payload = new MemoryStream();
			await item.Payload.SerializeAsync(payload, null, cancellationToken);
			var sentryEvent = JsonDocument.Parse(payload.ToArray()).RootElement;
			// Items without a "tags" property are read but never printed.
			if (sentryEvent.TryGetProperty("tags", out var tags))
			{
				Console.WriteLine($"Sentry {sentryEvent.GetProperty("level")} event: {sentryEvent.GetProperty("logentry").GetProperty("message")} tags: {tags}");
			}
		}
	}
}
