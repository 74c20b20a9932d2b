using System.Collections.ObjectModel;
using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Settings;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

public sealed partial class SettingsViewModel : ObservableObject
{
    public static IReadOnlyList<Choice<string>> Languages { get; } =
    [
        new("auto", "Same as the interviewer"),
        new("en", "English"),
        new("es", "Spanish"),
        new("fr", "French"),
        new("de", "German"),
        new("pt", "Portuguese"),
        new("it", "Italian"),
        new("nl", "Dutch"),
        new("hi", "Hindi"),
        new("ja", "Japanese"),
        new("ko", "Korean"),
        new("zh", "Chinese"),
        new("ar", "Arabic"),
        new("ru", "Russian"),
        new("pl", "Polish"),
        new("tr", "Turkish"),
        new("sv", "Swedish"),
        new("id", "Indonesian"),
    ];

    public static IReadOnlyList<Choice<AnswerLength>> Lengths { get; } =
    [
        new(Peekaboo.Core.Interview.AnswerLength.Short, "Short: two or three sentences"),
        new(Peekaboo.Core.Interview.AnswerLength.Medium, "Medium: about a minute to say"),
        new(Peekaboo.Core.Interview.AnswerLength.Detailed, "Detailed: up to two minutes"),
    ];

    public static IReadOnlyList<Choice<int>> Paces { get; } =
    [
        new(125, "Relaxed (125 words a minute)"),
        new(150, "Normal (150 words a minute)"),
        new(175, "Brisk (175 words a minute)"),
    ];

    private readonly AppSettings _original;
    private readonly Func<string, OpenAiClient> _clientFactory;
    private readonly Func<string, string?> _env;
    private IReadOnlyList<OpenAiModel> _allModels = [];
    private CancellationTokenSource? _loadCts;

    public SettingsViewModel(
        AppSettings settings,
        Func<string, OpenAiClient> clientFactory,
        Func<string, string?>? env = null,
        IReadOnlyList<AudioDevice>? outputs = null,
        IReadOnlyList<AudioDevice>? microphones = null)
    {
        _original = settings;
        _clientFactory = clientFactory;
        // Injectable so the environment key lookup can be replaced.
        _env = env ?? Environment.GetEnvironmentVariable;

        _apiKey = settings.ApiKey;
        _chatModel = settings.ChatModel;
        _transcriptionModel = settings.TranscriptionModel;
        _showAllModels = settings.ShowAllModels;
        // An unknown or missing saved language falls back to the first entry, "auto".
        _language = Languages.FirstOrDefault(l => l.Value == settings.Language) ?? Languages[0];
        _resume = settings.Resume;
        _jobDescription = settings.JobDescription;
        _company = settings.Company;
        _role = settings.Role;
        _extraInstructions = settings.ExtraInstructions;
        // The saved AnswerLength must be one of the three listed values. First throws if none
        // matches.
        _answerLength = Lengths.First(l => l.Value == settings.AnswerLength);
        _captureMicrophone = settings.CaptureMicrophone;
        _pauseMs = settings.PauseMs;
        _speechMarginDb = settings.SpeechMarginDb;
        _autoAnswer = settings.AutoAnswer;
        _hideFromScreenCapture = settings.HideFromScreenCapture;
        _hideFromTaskbar = settings.HideFromTaskbar;
        _alwaysOnTop = settings.AlwaysOnTop;
        _opacity = settings.Opacity;
        _startListeningOnLaunch = settings.StartListeningOnLaunch;
        _checkForUpdates = settings.CheckForUpdates;
        _detectMeetings = settings.DetectMeetings;
        _liveTranscription = settings.LiveTranscription;
        _liveInterviewer = settings.LiveInterviewer;
        _autoScrollAnswers = settings.AutoScrollAnswers;
        // Picks the pace nearest the saved words per minute, so values saved off the three presets
        // still land on one. For example, 160 is 10 from Normal and 15 from Brisk, so Normal is
        // chosen.
        _speakingPace = Paces.MinBy(p => Math.Abs(p.Value - settings.SpeakingWordsPerMinute)) ?? Paces[1];

        foreach (var device in outputs ?? AudioDevices.Outputs()) Outputs.Add(device);
        foreach (var device in microphones ?? AudioDevices.Microphones()) Microphones.Add(device);

        // A saved device that is no longer present falls back to the first one listed. With no
        // devices at all the selection is null, and null is what gets saved.
        _output = Outputs.FirstOrDefault(d => d.Id == settings.LoopbackDeviceId) ?? Outputs.FirstOrDefault();
        _microphone = Microphones.FirstOrDefault(d => d.Id == settings.MicrophoneDeviceId) ?? Microphones.FirstOrDefault();

        // Keep whatever the user already has selected until their key answers.
        ChatModels.Add(_chatModel);
        TranscriptionModels.Add(_transcriptionModel);
    }

    /// <summary>
    /// KeySource depends on ApiKey, so the hint refreshes as the user types.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(KeySource))]
    private string _apiKey;

    [ObservableProperty]
    private string _chatModel;

    [ObservableProperty]
    private string _transcriptionModel;

    [ObservableProperty]
    private bool _showAllModels;

    public ObservableCollection<string> ChatModels { get; } = [];
    public ObservableCollection<string> TranscriptionModels { get; } = [];

    [ObservableProperty]
    private string _modelStatus = "";

    [ObservableProperty]
    private bool _modelsLoaded;

    /// <summary>
    /// Disables the load command while a check is running so checks don't overlap.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(LoadModelsCommand))]
    private bool _isLoadingModels;

    [ObservableProperty]
    private Choice<string> _language;

    [ObservableProperty]
    private string _resume;

    [ObservableProperty]
    private string _jobDescription;

    [ObservableProperty]
    private string _company;

    [ObservableProperty]
    private string _role;

    [ObservableProperty]
    private string _extraInstructions;

    [ObservableProperty]
    private Choice<AnswerLength> _answerLength;

    [ObservableProperty]
    private AudioDevice? _output;

    [ObservableProperty]
    private bool _captureMicrophone;

    [ObservableProperty]
    private AudioDevice? _microphone;

    public ObservableCollection<AudioDevice> Outputs { get; } = [];
    public ObservableCollection<AudioDevice> Microphones { get; } = [];

    [ObservableProperty]
    private int _pauseMs;

    [ObservableProperty]
    private double _speechMarginDb;

    [ObservableProperty]
    private bool _autoAnswer;

    [ObservableProperty]
    private bool _hideFromScreenCapture;

    [ObservableProperty]
    private bool _hideFromTaskbar;

    [ObservableProperty]
    private bool _alwaysOnTop;

    [ObservableProperty]
    private double _opacity;

    [ObservableProperty]
    private bool _startListeningOnLaunch;

    [ObservableProperty]
    private bool _checkForUpdates;

    [ObservableProperty]
    private bool _detectMeetings;

    [ObservableProperty]
    private bool _liveTranscription;

    [ObservableProperty]
    private bool _liveInterviewer;

    [ObservableProperty]
    private bool _autoScrollAnswers;

    [ObservableProperty]
    private Choice<int> _speakingPace;

    /// <summary>What the app will use, whether pasted here or already in the environment.</summary>
    public string EffectiveKey
    {
        get
        {
            // A pasted key always wins over the environment variable. Whitespace is trimmed from
            // either one.
            if (!string.IsNullOrWhiteSpace(ApiKey)) return ApiKey.Trim();
            return (_env("OPENAI_API_KEY") ?? "").Trim();
        }
    }

    /// <summary>Tells the user where the key the app will use comes from.</summary>
    public string KeySource => string.IsNullOrWhiteSpace(ApiKey)
        ? EffectiveKey.Length > 0
            ? "Using the OPENAI_API_KEY environment variable. Paste a key to override it."
            : "Get a key at platform.openai.com/api-keys."
        : "Stored encrypted for your Windows account.";

    [RelayCommand(CanExecute = nameof(CanLoadModels))]
    public async Task LoadModelsAsync()
    {
        var key = EffectiveKey;
        // With no pasted key and no environment key there is nothing to check, so no request is
        // made.
        if (key.Length == 0)
        {
            ModelStatus = "Enter your OpenAI API key first.";
            return;
        }

        // Checking a key should never hang the window. A request that has not
        // answered in twenty seconds is a connection problem, not a slow one.
        _loadCts?.Cancel();
        // The previous check's source is cancelled first, so only the newest request owns
        // _loadCts. The twenty second timeout lives in the source itself, which lets the
        // cancellation filter below treat expiry as "no response".
        var cts = _loadCts = new CancellationTokenSource(TimeSpan.FromSeconds(20));

        IsLoadingModels = true;
        ModelStatus = "Checking your key and loading models…";
        try
        {
            // Models are stored even if the lists are later refiltered, so the toggle works
            // without reloading.
            _allModels = await _clientFactory(key).ListModelsAsync(cts.Token);
            FillModelLists();
            ModelsLoaded = true;

            // Counts use the filtered answer list whatever ShowAllModels is set to, so the message
            // stays the same when the toggle changes.
            var chat = ModelCatalog.ChatModels(_allModels, false).Count;
            var transcription = ModelCatalog.TranscriptionModels(_allModels).Count;
            ModelStatus = $"Key works. {chat} answer models and {transcription} transcription models available.";
        }
        catch (OpenAiException e) when (e.IsAuthenticationError)
        {
            ModelStatus = "That key was rejected by OpenAI. Check it and try again.";
        }
        catch (OperationCanceledException) when (cts.IsCancellationRequested)
        {
            ModelStatus = "OpenAI didn't respond in time. Check your connection and try again.";
        }
        catch (Exception e)
        {
            ModelStatus = "Couldn't load models: " + e.Message;
        }
        finally
        {
            // Runs on every outcome so the command is enabled again after failure or timeout.
            IsLoadingModels = false;
        }
    }

    private bool CanLoadModels() => !IsLoadingModels;

    /// <summary>
    /// Refilters the already loaded models without another request.
    /// </summary>
    partial void OnShowAllModelsChanged(bool value) => FillModelLists();

    public void ImportResume(string path) => Resume = ResumeLoader.Load(path);

    public void ImportJobDescription(string path) => JobDescription = ResumeLoader.Load(path);

    public AppSettings ToSettings()
    {
        // Settings this screen does not edit carry over from the clone of the settings passed in.
        var settings = _original.Clone();
        // Guards against a null binding value before trimming.
        settings.ApiKey = (ApiKey ?? "").Trim();
        settings.ChatModel = ChatModel;
        settings.TranscriptionModel = TranscriptionModel;
        settings.ShowAllModels = ShowAllModels;
        settings.Language = Language.Value;
        settings.Resume = Resume;
        settings.JobDescription = JobDescription;
        // Company and role are trimmed. Free text fields such as the résumé are saved as typed.
        settings.Company = Company.Trim();
        settings.Role = Role.Trim();
        settings.ExtraInstructions = ExtraInstructions;
        settings.AnswerLength = AnswerLength.Value;
        settings.LoopbackDeviceId = Output?.Id;
        settings.CaptureMicrophone = CaptureMicrophone;
        settings.MicrophoneDeviceId = Microphone?.Id;
        settings.PauseMs = PauseMs;
        settings.SpeechMarginDb = SpeechMarginDb;
        settings.AutoAnswer = AutoAnswer;
        settings.HideFromScreenCapture = HideFromScreenCapture;
        settings.HideFromTaskbar = HideFromTaskbar;
        settings.AlwaysOnTop = AlwaysOnTop;
        settings.Opacity = Opacity;
        settings.StartListeningOnLaunch = StartListeningOnLaunch;
        settings.CheckForUpdates = CheckForUpdates;
        settings.DetectMeetings = DetectMeetings;
        settings.LiveTranscription = LiveTranscription;
        settings.LiveInterviewer = LiveInterviewer;
        settings.AutoScrollAnswers = AutoScrollAnswers;
        settings.SpeakingWordsPerMinute = SpeakingPace.Value;
        // Runs after every field is copied so it sees the complete set of values.
        settings.Normalize();
        return settings;
    }

    private void FillModelLists()
    {
        // Before any successful load there is nothing to filter, so the lists keep the single
        // seeded entry and toggling ShowAllModels does nothing.
        if (_allModels.Count == 0) return;

        var chat = ModelCatalog.ChatModels(_allModels, ShowAllModels);
        var transcription = ModelCatalog.TranscriptionModels(_allModels);

        // Defaults are chosen from the current selection before the lists are cleared and
        // refilled, so the user's previous model is still known while the new lists are built.
        var chatDefault = ModelCatalog.PickDefaultChat(chat, ChatModel);
        var transcriptionDefault = ModelCatalog.PickDefaultTranscription(transcription, TranscriptionModel);

        Replace(ChatModels, chat.Select(m => m.Id));
        Replace(TranscriptionModels, transcription.Select(m => m.Id));

        // A null pick keeps the current model rather than blanking it.
        ChatModel = chatDefault ?? ChatModel;
        TranscriptionModel = transcriptionDefault ?? TranscriptionModel;
    }

    /// <summary>
    /// Clears and refills the same collection instance, so anything bound to it keeps working.
    /// </summary>
    private static void Replace(ObservableCollection<string> target, IEnumerable<string> items)
    {
        target.Clear();
        foreach (var item in items) target.Add(item);
    }
}
