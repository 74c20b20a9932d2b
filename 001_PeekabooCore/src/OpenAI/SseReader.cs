using System.Runtime.CompilerServices;
using System.Text;

namespace Peekaboo.Core.OpenAI;

/// <summary>One server-sent event: the optional "event:" name and the joined "data:" lines.</summary>
public sealed record SseEvent(string? Event, string Data);

/// <summary>Splits a text/event-stream body into events.</summary>
public static class SseReader
{
	/// <summary>
	/// Events end at a blank line; several data lines are joined with "\n". Comments, events
	/// without data and the "[DONE]" marker are not events, so callers can parse every data as JSON.
	/// </summary>
	public static async IAsyncEnumerable<SseEvent> ReadAsync(Stream stream,
		[EnumeratorCancellation] CancellationToken ct = default)
	{
		using var reader = new StreamReader(stream, Encoding.UTF8);
		string? name = null;
		var     data = new StringBuilder();
		var     hasData = false;

		while (true)
		{
			var line = await reader.ReadLineAsync(ct).ConfigureAwait(false);
			if (line is null || line.Length == 0)
			{
				var text = data.ToString();
				if (hasData && text.Trim().Length > 0 && text.Trim() != "[DONE]")
					yield return new SseEvent(name, text);
				if (line is null) yield break;
				name    = null;
				hasData = false;
				data.Clear();
				continue;
			}
			if (line[0] == ':') continue;

			var colon = line.IndexOf(':');
			var field = colon < 0 ? line : line[..colon];
			var value = colon < 0 ? "" : line[(colon + 1)..];
			if (value.StartsWith(' ')) value = value[1..];

			if (field == "event") name = value;
			else if (field == "data")
			{
				if (hasData) data.Append('\n');
				data.Append(value);
				hasData = true;
			}
		}
	}
}
