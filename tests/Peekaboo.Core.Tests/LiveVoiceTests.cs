/*
 * Tests LiveVoiceSession against a ScriptedService that replies to each sent message according to
 * its JSON "type". The first test runs a whole session: start, one audio send and close. It then
 * checks the connect path, session id, usage, the outgoing JSON, the received audio and the
 * transcript assembled by LiveTranscriptBuilder. The second test checks that a failing send either
 * fails StartAsync or, after a successful start, raises Ended with the cause.
 */
using System.Text.Json.Nodes;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Realtime;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class LiveVoiceTests
{
    /// <summary>
    /// Builds an input or output transcript delta message; the $$ raw string keeps single braces
    /// literal while {{...}} interpolates.
    /// </summary>
    private static string Said(string side, string text, int start, int end) =>
        $$"""{"type":"session.{{side}}_transcript.delta","delta":"{{text}}","start_ms":{{start}},"end_ms":{{end}}}""";

    [Fact]
    public async Task Live_interview_turns_the_spoken_call_into_questions_and_answers()
    {
        var service = new ScriptedService(json => (string?)JsonNode.Parse(json)!["type"] switch
        {
            "session.start" => ["""{"type":"session.started","session":{"id":"s1"}}""",
                """{"type":"session.output_audio.delta","delta":"AQID"}""",
                Said("output", "Hi, I'm Morgan.", 0, 900), Said("output", " Why this team?", 900, 2000)],
            "session.input_audio.append" => [Said("input", "Because of the product.", 2500, 4000)],
            "session.close" => ["""{"type":"session.closed","usage":{"seconds":42}}"""],
            _ => [],
        });
        await using var voice = new LiveVoiceSession(service);
        var transcript = new LiveTranscriptBuilder();
        var audio = new List<byte[]>();
        var ended = new List<string>();
        voice.TranscriptReceived += transcript.Add;
        voice.AudioReceived += audio.Add;
        voice.Ended += ended.Add;

        // The model name given to the prompt builder is expected to appear in the first message
        // sent.
        await voice.StartAsync(LiveInterviewPrompt.Build("gpt-live-1.1", new InterviewContext { Role = "Engineer" }, 5), CancellationToken.None);
        voice.SendAudio(new byte[5]);
        await voice.CloseAsync(TimeSpan.FromSeconds(10));

        Assert.Equal((LiveVoiceSession.Path, "s1", 42.0), (service.Path, voice.SessionId, voice.UsageSeconds));
        var start = JsonNode.Parse(service.Sent[0])!["session"]!;
        Assert.Equal("gpt-live-1.1", (string?)start["model"]);
        Assert.Contains("practice interview for the Engineer role", (string?)start["input"]![0]!["content"]![0]!["text"]);
        Assert.Equal("AAAAAA==", (string?)JsonNode.Parse(service.Sent[1])!["audio"]);
        // The audio delta from the start reply must reach AudioReceived as one byte array.
        Assert.Equal([1, 2, 3], Assert.Single(audio));
        // The two output deltas join into a single interviewer line, and the input delta becomes
        // the reply in the same turn.
        Assert.Equal(new MockTurn("Hi, I'm Morgan. Why this team?", "Because of the product.", ""), Assert.Single(transcript.Turns()));
        Assert.Equal(1, transcript.Questions);
        // A normal close must not raise Ended.
        Assert.Empty(ended);
    }

    [Fact]
    public async Task Failed_send_fails_the_start_or_ends_the_session_with_its_cause()
    {
        // Fail has a string[] return type so it can stand in as a reply script, but it throws on
        // any send.
        string[] Fail(string json) => throw new IOException("network down");
        await using var refused = new LiveVoiceSession(new ScriptedService(Fail));
        // A failed send during StartAsync surfaces as LiveSessionException, and its message
        // carries the cause.
        var error = await Assert.ThrowsAsync<LiveSessionException>(() =>
            refused.StartAsync(new LiveVoiceConfig("m", "i"), CancellationToken.None));
        Assert.Contains("network down", error.Message);

        await using var voice = new LiveVoiceSession(new ScriptedService(json =>
            json.Contains("session.start") ? ["""{"type":"session.started","session":{"id":"s1"}}"""] : Fail(json)));
        var ended = new TaskCompletionSource<string>();
        // SetResult would throw if Ended fired twice, so the test also expects a single firing.
        voice.Ended += ended.SetResult;
        await voice.StartAsync(new LiveVoiceConfig("m", "i"), CancellationToken.None);
        voice.SendAudio(new byte[4]);
        // The start succeeds, and the failing audio send then ends the session with the cause as
        // the reason.
        Assert.Equal("network down", await ended.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }
}
