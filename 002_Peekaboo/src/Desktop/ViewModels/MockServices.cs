using Peekaboo.Core.Interview;
using Peekaboo.Core.Sessions;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>
/// The mock interview's external surface: the <see cref="MockInterviewer"/>, <see cref="IVoice"/>,
/// the microphone and transcriber, the session store for the report, the session-coupled capture options, and
/// the UI-thread marshal / a time seam for tests.
/// </summary>
public sealed record MockServices(
    MockInterviewer Interviewer,
    IVoice Voice,
    IAudioCapture Microphone,
    ISpeechTranscriber Transcriber,
    SessionStore Store,
    Func<CaptureOptions> CaptureOptions,
    Action<Action> Ui,
    TimeProvider? Time = null);
