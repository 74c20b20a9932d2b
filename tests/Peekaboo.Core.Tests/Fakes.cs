// Test stand-ins for the outside hosts Core talks to: the OpenAI HTTP API (a scripted
// HttpMessageHandler), the speech-to-text service and the answer model (scripted fakes of
// ISpeechTranscriber / IAnswerGenerator). Nothing here reaches the network.
using System.Net;
using System.Runtime.CompilerServices;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;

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

static class Temp
{
    public static string Folder()
    {
        var path = Path.Combine(Path.GetTempPath(), "peekaboo-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }
}
