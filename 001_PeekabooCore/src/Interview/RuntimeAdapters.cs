using Peekaboo.Core.Audio;
using Peekaboo.Core.OpenAI;

namespace Peekaboo.Core.Interview;

/// <summary>Speech to text via <see cref="OpenAiClient"/>; model and language are read at call time so changing them takes effect without rebuilding the service graph.</summary>
public sealed class OpenAiSpeechTranscriber(OpenAiClient client, Func<string> model, Func<string> language) : ISpeechTranscriber
{
    public Task<string> TranscribeAsync(SpeechSegment segment, string prompt, CancellationToken ct)
    {
        // The segment is wrapped as 16-bit WAV at its own sample rate, so the transcriber never
        // sees raw floats.
        var wav = WavEncoder.EncodePcm16(segment.Samples, segment.SampleRate);
        // Model and language are read per call, so a settings change applies to the next segment.
        return client.TranscribeAsync(wav, model(), language(), prompt, ct);
    }
}

/// <summary>Streaming answers via <see cref="OpenAiClient"/>; the model is read at call time.</summary>
public sealed class OpenAiAnswerGenerator(OpenAiClient client, Func<string> model) : IAnswerGenerator
{
    public IAsyncEnumerable<string> StreamAsync(string instructions, IReadOnlyList<ChatMessage> input, CancellationToken ct)
        => client.StreamAnswerAsync(new AnswerRequest(model(), instructions, input), ct);
}
