namespace Peekaboo.Desktop.Services;

/// <summary>
/// Abstraction over the local TTS engine for direct in-process playback.
/// </summary>
public interface IVoice
{
    /// <summary>
    /// Cancelling the token is the only means this contract gives to stop speech already in
    /// progress.
    /// </summary>
    Task SpeakAsync(string text, CancellationToken ct);
}
