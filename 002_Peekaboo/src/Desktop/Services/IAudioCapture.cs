using Peekaboo.Core.Audio;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Captures what the other side says (system audio) and, optionally, the microphone, and hands
/// out speech segments. Events may fire on capture threads; listeners marshal to the UI.
/// </summary>
public interface IAudioCapture
{
    /// <summary>One finished stretch of speech and who said it.</summary>
    event Action<SpeechSegment, Speaker> SegmentReady;

    /// <summary>Input level in dBFS per source, for the meters.</summary>
    event Action<Speaker, double> LevelChanged;

    /// <summary>A device was lost or stopped delivering; the message is for the user.</summary>
    event Action<string> Failed;

    /// <summary>Friendly name of the output device being listened to, once started.</summary>
    string? OutputDeviceName { get; }

    /// <summary>True when the microphone really runs with echo cancellation.</summary>
    bool EchoCancelled { get; }

    /// <summary>Opens the devices. Throws when a device can't be opened.</summary>
    void Start(CaptureOptions options);

    /// <summary>Stops and flushes. Safe to call when not started.</summary>
    void Stop();
}
