using Peekaboo.Core.Audio;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// What <see cref="IAudioCapture.Start"/> opens. A null device id means the default endpoint.
/// <see cref="CaptureLoopback"/> false leaves system audio alone (the practice rooms hear only the
/// microphone).
/// </summary>
public sealed record CaptureOptions(
    string? LoopbackDeviceId,
    bool CaptureMicrophone,
    string? MicrophoneDeviceId,
    VadOptions Vad,
    bool EchoCancellation = false,
    bool CaptureLoopback = true)
{
    /// <summary>
    /// Called per source when capture starts, with the sample rate of the frames the observer
    /// sees; null means nobody observes that source.
    /// </summary>
    public Func<Speaker, int, ISpeechObserver?>? Observe { get; init; }
}
