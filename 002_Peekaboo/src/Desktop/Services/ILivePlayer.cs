namespace Peekaboo.Desktop.Services;

/// <summary>
/// Native low-latency playback of streamed PCM audio. Implementations open
/// the output device on Start, queue Write payloads, and stop/release on
/// Stop (idempotent).
/// </summary>
public interface ILivePlayer : IDisposable
{
    /// <summary>
    /// Start must come before Write, since the output device is only opened there.
    /// </summary>
    void Start();
    void Write(byte[] pcm);
    void Stop();
}
