using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Realtime;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class LiveTranscriptionTests
{
    private const int Rate = 16000;

    [Fact]
    public async Task Streamed_words_are_shown_as_heard_and_become_the_segment_text()
    {
        var service = Script("""{"type":"session.started","session":{"id":"s1"}}""",
            """{"type":"session.input_transcript.delta","delta":"Tell me","start_ms":0,"end_ms":400}""",
            """{"type":"session.input_transcript.delta","delta":" about yourself","start_ms":400,"end_ms":900}""");
        var file = new FakeTranscriber("from the file");
        await using var live = new LiveTranscription(service, file, () => new LiveTranscriptionSettings("gpt-live-transcribe", Language: "auto"));
        var partials = new List<string>();
        live.Partial += (speaker, text) => partials.Add($"{speaker}: {text}");

        SpeechSegment segment = Speak(live.ObserverFor(Speaker.Interviewer, Rate)!);
        string text = await live.TranscribeAsync(segment, "", CancellationToken.None);

        Assert.Equal("Tell me about yourself", text);
        Assert.Equal(["Interviewer: Tell me", "Interviewer: Tell me about yourself"], partials);
        Assert.DoesNotContain("language", service.Sent[0]);
    }

    [Fact]
    public async Task A_refusing_service_leaves_the_file_transcriber_to_answer()
    {
        var service = Script("""{"type":"error","error":{"message":"no such model"}}""");
        var file = new FakeTranscriber("from the file");
        await using var live = new LiveTranscription(service, file, () => new LiveTranscriptionSettings("gpt-live-transcribe"));

        SpeechSegment segment = Speak(live.ObserverFor(Speaker.You, Rate)!);
        string text = await live.TranscribeAsync(segment, "", CancellationToken.None);

        Assert.Equal("from the file", text);
        Assert.False(live.IsAvailable);
        Assert.Null(live.ObserverFor(Speaker.You, Rate));
    }

    /// <summary>Half a second of speech through the observer, as the segmenter reports it.</summary>
    private static SpeechSegment Speak(ISpeechObserver observer)
    {
        float[] samples = Enumerable.Range(0, Rate / 2).Select(i => MathF.Sin(i * 0.1f) * 0.3f).ToArray();
        observer.Opened(samples.AsSpan(0, Rate / 4));
        observer.Appended(samples.AsSpan(Rate / 4));
        var segment = new SpeechSegment(samples, Rate, TimeSpan.Zero, false);
        observer.Closed(segment);
        return segment;
    }

    /// <summary>
    /// The realtime transcription service's script: the session start is answered with the first reply,
    /// then each audio packet with the next one.
    /// </summary>
    private static ScriptedService Script(string onStart, params string[] onAudio)
    {
        int packets = 0;
        return new ScriptedService(json => json.Contains("\"session.start\"") ? [onStart]
            : packets < onAudio.Length ? [onAudio[packets++]] : []);
    }
}
