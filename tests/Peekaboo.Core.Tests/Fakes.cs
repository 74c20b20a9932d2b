// Test stand-ins for the outside hosts Core talks to: the OpenAI HTTP API (a scripted
// HttpMessageHandler), the realtime WebSocket service (a scripted IRealtimeConnector/IRealtimeSocket),
// the speech-to-text service and the answer model (scripted fakes of ISpeechTranscriber /
// IAnswerGenerator). Nothing here reaches the network.
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Channels;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Realtime;

namespace Peekaboo.Core.Tests;

/// <summary>Stand-in for the OpenAI HTTP API: answers each request from a script and keeps what was sent.</summary>
sealed class FakeHandler(Func<HttpRequestMessage, string, HttpResponseMessage> respond) : HttpMessageHandler
{
    public List<(HttpRequestMessage Request, string Body)> Sent { get; } = [];

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
    {
        var body = request.Content is null ? "" : await request.Content.ReadAsStringAsync(ct);
        Sent.Add((request, body));
        return respond(request, body);
    }

    public static HttpResponseMessage Reply(HttpStatusCode status, string body, string type = "application/json") =>
        new(status) { Content = new StringContent(body, System.Text.Encoding.UTF8, type) };

    public OpenAiClient Client() => new(new HttpClient(this), "sk-test", "http://127.0.0.1:9/v1");
}

/// <summary>Stand-in for the answer model: streams fixed tokens and keeps the prompts it was given.</summary>
sealed class FakeGenerator(params string[] tokens) : IAnswerGenerator
{
    public List<(string Instructions, IReadOnlyList<ChatMessage> Input)> Calls { get; } = [];

    public async IAsyncEnumerable<string> StreamAsync(string instructions, IReadOnlyList<ChatMessage> input,
        [EnumeratorCancellation] CancellationToken ct)
    {
        Calls.Add((instructions, input));
        foreach (var t in tokens)
        {
            await Task.Yield();
            yield return t;
        }
    }
}

/// <summary>Stand-in for speech-to-text: every segment reads as the given text.</summary>
sealed class FakeTranscriber(string text) : ISpeechTranscriber
{
    public Task<string> TranscribeAsync(SpeechSegment segment, string prompt, CancellationToken ct) => Task.FromResult(text);
}

/// <summary>
/// Stand-in for the realtime service: answers each message sent with the replies the script gives for it,
/// and keeps what was sent and the path connected to.
/// </summary>
sealed class ScriptedService(Func<string, string[]> reply) : IRealtimeConnector, IRealtimeSocket
{
    private readonly Channel<string> _replies = Channel.CreateUnbounded<string>();

    public List<string> Sent { get; } = new();
    public string? Path { get; private set; }
    public string? CloseReason => null;

    public Task<IRealtimeSocket> ConnectAsync(string path, CancellationToken ct)
    {
        Path = path;
        return Task.FromResult<IRealtimeSocket>(this);
    }

    public Task SendAsync(string json, CancellationToken ct)
    {
        Sent.Add(json);
        foreach (string r in reply(json)) Push(r);
        return Task.CompletedTask;
    }

    /// <summary>Delivers a message the service sends unasked.</summary>
    public void Push(string json) => _replies.Writer.TryWrite(json);

    public async Task<string?> ReceiveAsync(CancellationToken ct) => await _replies.Reader.ReadAsync(ct);

    public ValueTask DisposeAsync() => ValueTask.CompletedTask;
}

static class Temp
{
    public static string Folder()
    {
        var path = Path.Combine(Path.GetTempPath(), "peekaboo-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }
}
