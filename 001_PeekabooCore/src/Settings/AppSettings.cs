using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;

namespace Peekaboo.Core.Settings;

/// <summary>All user-facing configuration, persisted to settings.json. Plain data; no I/O here.
/// The API key is held in memory and stored separately, protected, on disk.</summary>
public sealed class AppSettings
{
    /// <summary>Used only when no key was entered in the app.</summary>
    public const string ApiKeyEnvironmentVariable = "OPENAI_API_KEY";

    /// <summary>Plain API key. Never serialized — persisted only as <see cref="ApiKeyProtected"/>.</summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public string ApiKey { get; set; } = "";

    /// <summary>
    /// This is the only form of the key written to disk. SettingsStore fills it on save and clears
    /// it when it cannot be decrypted.
    /// </summary>
    public string? ApiKeyProtected { get; set; }

    public string ChatModel { get; set; } = ModelCatalog.DefaultChatModel;
    public string TranscriptionModel { get; set; } = ModelCatalog.DefaultTranscriptionModel;
    public bool ShowAllModels { get; set; }

    public AnswerLength AnswerLength { get; set; } = AnswerLength.Medium;

    /// <summary>Transcription language hint ("auto" lets the model detect).</summary>
    public string Language { get; set; } = "auto";

    public string Resume { get; set; } = "";
    public string JobDescription { get; set; } = "";
    public string Company { get; set; } = "";
    public string Role { get; set; } = "";
    public string ExtraInstructions { get; set; } = "";

    /// <summary>Capture device id; null = system default.</summary>
    public string? LoopbackDeviceId { get; set; }

    /// <summary>Also capture the microphone, so the user's own voice is transcribed.</summary>
    public bool CaptureMicrophone { get; set; }

    /// <summary>Microphone device id; null = system default.</summary>
    public string? MicrophoneDeviceId { get; set; }

    /// <summary>Begin listening the moment the app opens.</summary>
    public bool StartListeningOnLaunch { get; set; }

    public bool SidebarCollapsed { get; set; }

    /// <summary>Silence that ends a question before its answer begins, ms.</summary>
    public int PauseMs { get; set; } = 900;

    /// <summary>How far above the room noise a voice must be heard, dB.</summary>
    public double SpeechMarginDb { get; set; } = 12;

    /// <summary>Answer detected questions immediately, or only when asked.</summary>
    public bool AutoAnswer { get; set; } = true;

    /// <summary>Exclude the window from screen capture.</summary>
    public bool HideFromScreenCapture { get; set; } = true;

    /// <summary>Keep the window off the taskbar.</summary>
    public bool HideFromTaskbar { get; set; } = true;

    public bool AlwaysOnTop { get; set; } = true;
    public double Opacity { get; set; } = 0.94;
    public AppearanceMode Appearance { get; set; }
    public bool CheckForUpdates { get; set; } = true;

    /// <summary>Detect a call automatically.</summary>
    public bool DetectMeetings { get; set; } = true;

    /// <summary>Show what the speaker is saying as they say it.</summary>
    public bool LiveTranscription { get; set; } = true;

    public bool LiveInterviewer { get; set; } = true;

    /// <summary>Keep the Answers pane scrolled to the answer that's streaming.</summary>
    public bool AutoScrollAnswers { get; set; } = true;

    /// <summary>Speaking pace, words per minute.</summary>
    public int SpeakingWordsPerMinute { get; set; } = 150;

    /// <summary>Window placement. Null until it has been saved.</summary>
    public WindowPlacement? Window { get; set; }

    /// <summary>
    /// Derived from ApiKey, so it is kept out of settings.json.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public bool HasOwnApiKey => !string.IsNullOrWhiteSpace(ApiKey);

    /// <summary>The key to actually use: the one entered in the app, else the environment variable.</summary>
    public string EffectiveApiKey(System.Func<string, string?>? env = null)
    {
        // A key entered in the app wins even when the variable is set. A whitespace-only key
        // counts as none and falls through to the environment.
        if (HasOwnApiKey) return ApiKey.Trim();
        // A caller can pass its own lookup in place of the process environment.
        var source = env ?? System.Environment.GetEnvironmentVariable;
        // An unset variable yields "", never null.
        return (source(ApiKeyEnvironmentVariable) ?? "").Trim();
    }

    /// <summary>
    /// Mode is not set here, so it keeps InterviewContext's default.
    /// </summary>
    public InterviewContext ToContext() => new()
    {
        Resume = Resume,
        JobDescription = JobDescription,
        Company = Company,
        Role = Role,
        ExtraInstructions = ExtraInstructions,
        Length = AnswerLength,
        Language = Language
    };

    /// <summary>A copy of these settings with its own window record.</summary>
    public AppSettings Clone()
    {
        // MemberwiseClone is shallow. Every member is a string, number, bool or enum, except
        // Window. A reference-typed property added later would be shared with the original unless
        // it is copied here too.
        var copy = (AppSettings)MemberwiseClone();
        // `with { }` gives the copy its own WindowPlacement instance.
        copy.Window = Window is null ? null : Window with { };
        return copy;
    }

    /// <summary>Clamp values that a hand-edited settings file could get wrong.</summary>
    public void Normalize()
    {
        // Allowed ranges: pause 300–4000 ms, margin 4–30 dB, opacity 0.3–1.0, pace 90–240 wpm. For
        // example, a PauseMs of 100 becomes 300.
        PauseMs = System.Math.Clamp(PauseMs, 300, 4000);
        SpeechMarginDb = System.Math.Clamp(SpeechMarginDb, 4, 30);
        Opacity = System.Math.Clamp(Opacity, 0.3, 1.0);
        SpeakingWordsPerMinute = System.Math.Clamp(SpeakingWordsPerMinute, 90, 240);
        // Blank or whitespace model names go back to the catalog defaults. A blank language
        // becomes "auto".
        if (string.IsNullOrWhiteSpace(ChatModel)) ChatModel = ModelCatalog.DefaultChatModel;
        if (string.IsNullOrWhiteSpace(TranscriptionModel)) TranscriptionModel = ModelCatalog.DefaultTranscriptionModel;
        if (string.IsNullOrWhiteSpace(Language)) Language = "auto";
    }
}

/// <summary>Where and how big the window was, so it reopens in the same place.</summary>
public sealed record WindowPlacement(double Left, double Top, double Width, double Height);
