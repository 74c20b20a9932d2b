using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Realtime;
using Peekaboo.Core.Sessions;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>The set of dependencies a mock live session needs to run, bundled as one injectable.</summary>
/// <remarks><paramref name="NewSession"/> builds a <see cref="LiveVoiceSession"/> per interview;
/// <paramref name="Store"/> persists sessions; <paramref name="Ui"/> marshals callbacks onto the UI
/// thread; <paramref name="Player"/> / <paramref name="Microphone"/> are the audio transport
/// instances.</remarks>
public sealed record LiveMockServices(
    Func<LiveVoiceSession> NewSession,
    string Model,
    MockInterviewer Scorer,
    IAudioCapture Microphone,
    ILivePlayer Player,
    SessionStore Store,
    Func<CaptureOptions> CaptureOptions,
    Action<Action> Ui,
    TimeProvider? Time = null);
