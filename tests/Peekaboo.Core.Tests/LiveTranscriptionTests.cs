/*
 * Tests LiveTranscription, which streams a speaker's audio to a scripted realtime service and uses
 * the service's transcript deltas as a segment's text, or the file transcriber's answer when the
 * service refuses. Each test builds its service with Script, gets an observer for one speaker,
 * feeds half a second of speech through Speak and then calls TranscribeAsync. The service answers
 * the session start first and then each later message in the order it is sent.
 */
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
        // Each partial carries the whole text heard so far, so the second delta gives "Tell me
        // about yourself" and not just " about yourself".
        Assert.Equal(["Interviewer: Tell me", "Interviewer: Tell me about yourself"], partials);
        // The first message sent is the session start; with Language "auto" the assertion requires
        // that it names no language.
        Assert.DoesNotContain("language", service.Sent[0]);
    }

    [Fact]
    public async Task Late_words_go_to_the_segment_whose_audio_they_start_in()
    {
        // Two half-second segments: the first one's audio is 0-500 ms of the stream, the second's 500-1000 ms.
        // Each segment goes out as two packets; words arriving with the second one's packets, at 300 ms, still
        // belong to the first.
        var service = Script("""{"type":"session.started"}""", "", "",
            """{"type":"session.input_transcript.delta","delta":"Why Acme","start_ms":300}""",
            """{"type":"session.input_transcript.delta","delta":"Go","start_ms":600}""");
        await using var live = new LiveTranscription(service, new FakeTranscriber("from the file"), () => new LiveTranscriptionSettings("gpt-live-transcribe"));
        ISpeechObserver observer = live.ObserverFor(Speaker.Interviewer, Rate)!;

        // The first segment's two packets get the two empty replies, so both deltas arrive with
        // the second segment's packets; by their start_ms, 300 falls in the first segment's 0-500
        // ms and 600 in the second's 500-1000 ms.
        SpeechSegment first = Speak(observer), second = Speak(observer);

        Assert.Equal("Why Acme", await live.TranscribeAsync(first, "", CancellationToken.None));
        Assert.Equal("Go", await live.TranscribeAsync(second, "", CancellationToken.None));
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
        // Once the service has answered with an error, the transcriber reports itself unavailable
        // and hands out no observer.
        Assert.False(live.IsAvailable);
        Assert.Null(live.ObserverFor(Speaker.You, Rate));
    }

    /// <summary>Half a second of speech through the observer, as the segmenter reports it.</summary>
    private static SpeechSegment Speak(ISpeechObserver observer)
    {
        // Rate / 2 is 8000 samples, half a second at 16 kHz, as a sine at amplitude 0.3.
        float[] samples = Enumerable.Range(0, Rate / 2).Select(i => MathF.Sin(i * 0.1f) * 0.3f).ToArray();
        // The first 4000 samples open the segment and the other 4000 are appended, giving the two
        // packets that the scripts' audio replies count on.
        observer.Opened(samples.AsSpan(0, Rate / 4));
        observer.Appended(samples.AsSpan(Rate / 4));
        var segment = new SpeechSegment(samples, Rate, TimeSpan.Zero, false);
        observer.Closed(segment);
        return segment;
    }

    /// <summary>
    /// The realtime transcription service's script: the session start is answered with the first reply,
    /// then each audio packet with the next one ("" for none).
    /// </summary>
    private static ScriptedService Script(string onStart, params string[] onAudio)
    {
        int packets = 0;
        // The counter moves only while script entries remain, because the && stops evaluation
        // first; after that, and for any empty entry, nothing is replied.
        return new ScriptedService(json => json.Contains("\"session.start\"") ? [onStart]
            : packets < onAudio.Length && onAudio[packets++] is { Length: > 0 } reply ? [reply] : []);
    }
}
