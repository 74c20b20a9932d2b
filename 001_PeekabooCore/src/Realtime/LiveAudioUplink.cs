using Peekaboo.Core.Audio;

namespace Peekaboo.Core.Realtime;

/// <summary>
/// Sends the captured audio frames to a realtime session as PCM16 at 24 kHz.
///
/// <para>One frame in, maybe one packet out: <see cref="Pcm16Chunker"/> batches the audio into
/// packets of about 100 ms. The send action is usually <see cref="LiveVoiceSession.SendAudio"/>;
/// anything that wants PCM16 24 kHz bytes works.</para>
/// </summary>
public sealed class LiveAudioUplink : ISpeechObserver
{
    private Action<byte[]> _send;
    private readonly Pcm16Chunker _chunker;

    public LiveAudioUplink(Action<byte[]> send, int sampleRate)
    {
        _send = send;
        // Resamples from the capture rate to 24 kHz and cuts packets of about 100 ms.
        _chunker = new Pcm16Chunker(sampleRate, Pcm16Chunker.RealtimeRate, 100);
    }

    /// <summary>The ordinary shape: straight into an open realtime session.</summary>
    public LiveAudioUplink(LiveVoiceSession session, int sampleRate)
        : this(session.SendAudio, sampleRate) { }

    public void Frame(ReadOnlySpan<float> frame)
    {
        // Most frames only fill the buffer; a packet goes out only when a whole one is ready.
        if (_chunker.Push(frame) is { } packet) _send(packet);
    }
}
