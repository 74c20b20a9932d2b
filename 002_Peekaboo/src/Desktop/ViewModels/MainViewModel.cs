/*
 * Connects audio capture, an interview pipeline, a session recorder and the settings store to a
 * bound assistant window. Captured segments go straight into the InterviewSession. Its transcript,
 * answer, error and backlog events are posted through the injected UI dispatcher and turned into
 * observable properties, transcript lines and short word chips. ApplySettings builds the
 * transcribers and the answer generator whenever an API key is available, and restarts capture
 * when audio options change. Calls are grouped into CallSessions by the recorder, and Persist
 * writes the current one after transcript lines, finished answers, ratings and clears. Change
 * hooks at the end write toggled preferences back to the settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Settings;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>
/// Drives the floating assistant. Owns the interview pipeline, the bounded live
/// transcript, and the current answer. Survives any number of calls; a session only
/// decides what gets saved.
/// </summary>
public sealed partial class MainViewModel : ObservableObject, IAsyncDisposable
{
	/// <summary>Words that form one transcript chip.</summary>
	public const int ChipWords = 3;

	/// <summary>Chips kept alive on screen. Older ones fade out.</summary>
	public const int MaxChips = 14;

	private readonly SettingsStore _store;
	private readonly Func<string, OpenAiClient> _clientFactory;
	/// <summary>
	/// Posts work to the UI thread. Every session and capture callback that touches bound state
	/// goes through it; SegmentReady does not, and hands audio to the session from whatever thread
	/// raises it.
	/// </summary>
	private readonly Action<Action> _ui;
	private readonly InterviewSession _session;
	private readonly IAudioCapture _capture;
	/// <summary>
	/// Environment lookup handed to EffectiveApiKey; null is allowed.
	/// </summary>
	private readonly Func<string, string?>? _env;
	private readonly LibraryStore? _library;
	private readonly SessionRecorder _recorder;

	/// <summary>
	/// Created by EnsureLiveTranscription once a key exists, and replaced only when the key
	/// changes.
	/// </summary>
	private LiveWords? _live;
	private AppSettings _settings;
	/// <summary>
	/// The answer currently on the card. Delta and finish handlers compare against it by reference,
	/// so a different turn streaming in the background never overwrites what is shown.
	/// </summary>
	private AnswerTurn? _shown;
	/// <summary>
	/// Token source of the latest model listing; a new warm-up or disposal cancels it.
	/// </summary>
	private CancellationTokenSource? _warmup;
	/// <summary>
	/// Nothing in this class resets it, so only the first failed session save is reported for the
	/// life of the view model.
	/// </summary>
	private bool _saveErrorShown;

	/// <summary>
	/// Capped at 400 lines by OnTranscript, which drops the oldest first.
	/// </summary>
	public ObservableCollection<TranscriptLine> Transcript { get; } = [];
	public ObservableCollection<LiveChip> LiveChips { get; } = [];
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(SessionTitle), nameof(IsLive))]
	private CallSession? _currentSession;
	[ObservableProperty] private bool _isListening;
	[ObservableProperty] private string _status = "Ready";
	[ObservableProperty] private string? _errorMessage;
	[ObservableProperty] private double _interviewerLevel;
	[ObservableProperty] private double _youLevel;
	[ObservableProperty] private bool _isAnswering;
	[ObservableProperty] private bool _isTranscribing;
	[ObservableProperty] private string _answerText = "";
	[ObservableProperty] private string _answerQuestion = "";
	[ObservableProperty] private string _answerMeta = "";
	[ObservableProperty] private string _answerPosition = "";
	[ObservableProperty] private string _answerLabel = "Answer";
	[ObservableProperty] private string _answerTime = "";
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(IsLiked), nameof(IsDisliked))]
	private int _answerFeedback;
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(PreviousAnswerCommand))]
	private bool _canGoBack;
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(NextAnswerCommand))]
	private bool _canGoForward;
	[ObservableProperty] private bool _needsApiKey;
	[ObservableProperty] private bool _autoAnswer;
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(AskCommand))]
	private string _typedQuestion = "";
	[ObservableProperty] private bool _autoScrollAnswers = true;
	[ObservableProperty] private bool _microphoneEnabled;
	[ObservableProperty] private string? _updateMessage;
	[ObservableProperty] private string? _updateUrl;
	[ObservableProperty] private bool _isChatOpen;
	[ObservableProperty] private bool _isMenuOpen;
	[ObservableProperty] private bool _isCompact;
	[ObservableProperty] private bool _isExpanded;
	[ObservableProperty] private bool _isTranscriptOpen;
	[ObservableProperty] private string _elapsed = "00:00";
	[ObservableProperty] private AnswerLength _length;

	/// <summary>
	/// Empty until WarmUpAsync lists the key's models; the live transcriber consults it.
	/// </summary>
	public IReadOnlyList<OpenAiModel> Models { get; private set; } = Array.Empty<OpenAiModel>();

	/// <summary>Where saved sessions go. Set by <see cref="App"/>.</summary>
	internal string SessionsFolder { get; set; } = SessionExport.DefaultFolder;

	public MainViewModel(
		AppSettings settings,
		SettingsStore store,
		Func<string, OpenAiClient> clientFactory,
		IAudioCapture capture,
		Action<Action> ui,
		Func<string, string?>? env = null,
		SessionStore? sessions = null,
		LibraryStore? library = null,
		TimeProvider? time = null)
	{
		_env = env;
		_settings = settings;
		_store = store;
		_clientFactory = clientFactory;
		_capture = capture;
		_ui = ui;
		_library = library;
		// The lambda reads _recorder each time it runs. The null-conditional covers a call made
		// before the next line assigns it, and falls back to the settings' own context.
		_session = new InterviewSession(() => _recorder?.Context ?? _settings.ToContext(), time);
		_recorder = new SessionRecorder(_session, sessions, library, time);

		// Session events may arrive off the UI thread, so each one is marshalled before it touches
		// bound properties.
		_session.TranscriptAdded += e => _ui(() => OnTranscript(e));
		_session.AnswerStarted += t => _ui(() => OnAnswerStarted(t));
		_session.AnswerDelta += (t, _) => _ui(() => OnAnswerDelta(t));
		_session.AnswerFinished += t => _ui(() => OnAnswerFinished(t));
		_session.ErrorOccurred += m => _ui(() => ShowError(m));
		// The backlog count is the number of segments waiting to be transcribed; any positive
		// count shows the transcribing indicator.
		_session.BacklogChanged += n => _ui(() => IsTranscribing = n > 0);

		_capture.SegmentReady += (seg, speaker) => _session.Enqueue(seg, speaker);
		_capture.LevelChanged += (speaker, db) => _ui(() => SetLevel(speaker, db));
		// A capture failure both reports the error and stops listening, so IsListening and the
		// level meters return to idle.
		_capture.Failed += m => _ui(() => { ShowError(m); StopListening(); });

		// _settings already equals settings here, so audioChanged is false and nothing restarts;
		// the call only wires services and copies values into properties.
		ApplySettings(settings);
	}

	public InterviewSession Session => _session;
	public AppSettings Settings => _settings;
	public LibraryStore? Library => _library;

	/// <summary>Set by the shell. Captures the display the window is on.</summary>
	public Func<string>? CaptureScreen { get; set; }

	public bool HasAnswer => AnswerText.Length > 0 || IsAnswering;
	public bool IsLiked => AnswerFeedback > 0;
	public bool IsDisliked => AnswerFeedback < 0;

	/// <summary>True while a call is recording. The UI leads with the session.</summary>
	public bool IsLive => CurrentSession?.State == SessionState.Live;

	/// <summary>
	/// A Title of "Backend" with Subtitle "Round 2" gives "Backend · Round 2"; an empty subtitle
	/// gives just the title.
	/// </summary>
	public string SessionTitle => CurrentSession is { } s
		? (s.Subtitle.Length > 0 ? $"{s.Title} · {s.Subtitle}" : s.Title)
		: "Quick session";

	/// <summary>
	/// Raised again by OnIsListeningChanged, because it is computed rather than stored.
	/// </summary>
	public string ListenHint => IsListening
		? "Listening to " + (_capture.OutputDeviceName ?? "system audio")
		: "Paused";

	public string IdleTitle => IsListening ? "Listening for questions" : "Ready when you are";

	// ----- navigation -----

	public event Action? SettingsRequested;
	public event Action? DashboardRequested;
	public event Action<CallSession>? SessionStarted;
	public event Action<CallSession>? SessionEnded;
	public event Action<CallSession>? SessionSaved;

	[RelayCommand] private void OpenSettings() { IsMenuOpen = false; SettingsRequested?.Invoke(); }
	[RelayCommand] private void OpenDashboard() { IsMenuOpen = false; DashboardRequested?.Invoke(); }

	/// <summary>Focuses the chat field. The view subscribes; the view model does not know WPF.</summary>
	public event Action? ChatFocusRequested;

	// ----- settings and services -----

	public void ApplySettings(AppSettings settings)
	{
		// Compared before _settings is replaced. The margin uses a 0.01 tolerance, so moving from
		// 12.0 to 12.005 dB is not treated as a change.
		bool audioChanged = _settings.LoopbackDeviceId != settings.LoopbackDeviceId
			|| _settings.CaptureMicrophone != settings.CaptureMicrophone
			|| _settings.MicrophoneDeviceId != settings.MicrophoneDeviceId
			|| _settings.PauseMs != settings.PauseMs
			|| _settings.LiveTranscription != settings.LiveTranscription
			|| Math.Abs(_settings.SpeechMarginDb - settings.SpeechMarginDb) > 0.01;
		_settings = settings;

		// The effective key may come from the environment lookup rather than the saved settings.
		var effective = settings.EffectiveApiKey(_env);
		NeedsApiKey = effective.Length == 0;
		if (!NeedsApiKey)
		{
			var client = _clientFactory(effective);
			// The model lambdas read _settings at call time, so a later model change takes effect
			// without building a new transcriber.
			var fileTranscriber = new OpenAiSpeechTranscriber(client, () => _settings.TranscriptionModel,
				() => (_recorder.Context ?? _settings.ToContext()).Language);
			_session.Configure(
				EnsureLiveTranscription(effective, fileTranscriber),
				new OpenAiAnswerGenerator(client, () => _settings.ChatModel));
			// Not awaited: the listing runs in the background and handles its own expected
			// failures.
			WarmUpAsync(client);
		}
		AutoAnswer = settings.AutoAnswer;
		AutoScrollAnswers = settings.AutoScrollAnswers;
		_session.AutoAnswer = settings.AutoAnswer;
		MicrophoneEnabled = settings.CaptureMicrophone;
		// While a session is open its own answer length wins over the saved default.
		if (CurrentSession is null) Length = settings.AnswerLength;
		// A missing key outranks every other status.
		Status = NeedsApiKey ? "Add your OpenAI API key" : IsListening ? "Listening" : "Ready";

		// Restarting is what makes new device, pause or margin options reach the capture.
		if (audioChanged && IsListening)
		{
			StopListening();
			StartListening();
		}
	}

	public OpenAiClient? CreateClient()
	{
		var key = _settings.EffectiveApiKey(_env);
		// Returns null when no key is available, either saved or from the environment.
		return key.Length == 0 ? null : _clientFactory(key);
	}

	public IAnswerGenerator? CreateGenerator()
	{
		var key = _settings.EffectiveApiKey(_env);
		return key.Length == 0 ? null : new OpenAiAnswerGenerator(_clientFactory(key), () => _settings.ChatModel);
	}

	/// <summary>Whether the active transcription region streams where words are spoken.</summary>
	public bool StreamsLive => _live?.Streams(_settings.LiveTranscription, Models) ?? false;

	/// <summary>Reuses the live connection when the key is unchanged, so settings edits do not reconnect.</summary>
	private ISpeechTranscriber EnsureLiveTranscription(string key, ISpeechTranscriber file)
	{
		// Same key: the existing live connection is returned untouched, so saving settings does
		// not reconnect.
		if (_live is not null && _live.Key == key) return _live.Transcriber;
		// The old connection is stopped without waiting for it to finish.
		_live?.StopAsync();
		var live = new LiveWords(key, file, _session,
			() => _recorder.Context ?? _settings.ToContext());
		live.Partial += (speaker, text) => _ui(() => ShowPartial(speaker, text));
		_live = live;
		return live.Transcriber;
	}

	private async Task WarmUpAsync(OpenAiClient client)
	{
		_warmup?.Cancel();
		// Each listing gets its own 20-second limit and cancels the one before it.
		var cts = _warmup = new CancellationTokenSource(TimeSpan.FromSeconds(20));
		try
		{
			var available = await client.ListModelsAsync(cts.Token);
			// Set either by the timeout or by a newer warm-up; either way this list is stale and
			// is not adopted.
			if (cts.IsCancellationRequested) return;
			_ui(() => AdoptAvailableModels(available));
		}
		catch (OpenAiException ex) when (ex.IsAuthenticationError)
		{
			_ui(() => ShowError("OpenAI rejected your API key. Update it in Settings."));
		}
		catch (Exception ex) when (ex is OperationCanceledException or HttpRequestException)
		{
			// The cheap validation and listing are best-effort; transcription reports real problems in context.
		}
	}

	/// <summary>Adopts a freshly listed model set and keeps the saved choices inside it.</summary>
	internal void AdoptAvailableModels(IReadOnlyList<OpenAiModel> models)
	{
		// Models is replaced even when the checks below reject the list.
		Models = models;
		var chat = ModelCatalog.ChatModels(models);
		var transcription = ModelCatalog.TranscriptionModels(models);

		// The transcript stops filling and answers stop generating when the picked model
		// is not among the listed ones; say so instead of leaving the user to guess why.
		if (chat.Count == 0 || transcription.Count == 0)
		{
			ShowError(chat.Count == 0
				? "Your OpenAI key has no models that can write answers. Check the key's project permissions."
				: "Your OpenAI key has no transcription models. Check the key's project permissions.");
			return;
		}

		// Saved choices are checked against every listed id, not only against the filtered chat
		// and transcription lists.
		var ids = models.Select(m => m.Id).ToHashSet();
		bool switched = false;
		if (!ids.Contains(_settings.ChatModel))
		{
			// Changes the live settings object in place; TrySave below is what writes it to disk.
			_settings.ChatModel = ModelCatalog.PickDefaultChat(chat);
			switched = true;
		}
		if (!ids.Contains(_settings.TranscriptionModel))
		{
			_settings.TranscriptionModel = ModelCatalog.PickDefaultTranscription(transcription);
			switched = true;
		}
		if (switched)
		{
			App.Log("models", $"switched to {_settings.ChatModel} / {_settings.TranscriptionModel} (saved choice unavailable on this key)");
			TrySave();
		}
	}

	public void SaveSettings(AppSettings settings)
	{
		// If Save throws, the new settings are never applied.
		_store.Save(settings);
		ApplySettings(settings);
	}

	// ----- sessions and profiles -----

	/// <summary>
	/// Opens a profile as the live context. Transcription and answer generation start from
	/// the next request; nothing is restarted and nothing already on screen is discarded.
	/// </summary>
	public void StartSession(CallSession session)
	{
		// Opening the session that is already live only resumes listening when paused.
		if (ReferenceEquals(CurrentSession, session) && IsLive)
		{
			if (!IsListening) StartListening();
			return;
		}
		// Ends the previous call first so it is recorded before the recorder begins the new one.
		if (IsLive) EndSession();

		_recorder.Begin(session);
		ResetView();
		// Replayed with save false: the session is still loading, and persisting now would
		// overwrite it from partial state.
		foreach (var line in session.Transcript) OnTranscript(line.ToEntry(), save: false);
		var answers = _session.Answers;
		// Shows the newest answer the interview session holds after Begin, if there is any.
		if (answers is { Count: > 0 }) Show(answers[^1]);
		CurrentSession = session;
		// Raised explicitly because the session's state may have changed even when the reference
		// did not.
		OnPropertyChanged(nameof(IsLive));
		Length = session.Length;
		Tick();
		// Runs after CurrentSession is set, since Persist does nothing while it is null.
		Persist();
		SessionStarted?.Invoke(session);

		// Without a key the user is sent to settings instead of starting capture.
		if (!NeedsApiKey) StartListening();
		else SettingsRequested?.Invoke();
	}

	/// <summary>Ends the call, stops listening, and leaves the current answer on screen.</summary>
	[RelayCommand]
	public void EndSession()
	{
		StopListening();
		_session.CancelAnswer();
		// End returns null when nothing was recording; then no save and no SessionEnded event
		// follow.
		var ended = _recorder.End(_settings.ChatModel);
		if (ended is null) return;

		Persist();
		OnPropertyChanged(nameof(IsLive));
		IsChatOpen = false;
		IsMenuOpen = false;
		SessionEnded?.Invoke(ended);
	}

	/// <summary>A quick session: recorded the moment something is said, no profile required.</summary>
	private void EnsureSession()
	{
		// Skipped when a live session already exists or when the recorder reports nothing worth
		// saving.
		if (!_recorder.CanSave || IsLive) return;
		var session = _recorder.BeginQuick(_settings.Language, _settings.AnswerLength);
		CurrentSession = session;
		OnPropertyChanged(nameof(IsLive));
		Persist();
		SessionStarted?.Invoke(session);
	}

	/// <summary>Refreshes the on-screen clock. Driven by the shell once a second.</summary>
	public void Tick()
	{
		var elapsed = _recorder.Elapsed;
		// 125 seconds shows "02:05"; 3725 seconds shows "1:02:05".
		Elapsed = elapsed.TotalHours >= 1 ? elapsed.ToString(@"h\:mm\:ss") : elapsed.ToString(@"mm\:ss");
	}

	/// <summary>Writes the current session, when there is anything worth keeping.</summary>
	private void Persist()
	{
		var session = CurrentSession;
		// Both a current session and something worth saving are required.
		if (session is null || !_recorder.CanSave) return;
		try
		{
			_recorder.Save(_settings.ChatModel);
			SessionSaved?.Invoke(session);
		}
		catch (Exception ex) when (ex is System.IO.IOException or UnauthorizedAccessException)
		{
			// Only IO and access errors are caught; any other exception propagates to the caller.
			if (_saveErrorShown) return;
			_saveErrorShown = true;
			ShowError("Couldn't save this session: " + ex.Message);
		}
	}

	// ----- commands -----

	[RelayCommand]
	public void ToggleListening()
	{
		if (IsListening) StopListening();
		else StartListening();
	}

	public void StartListening()
	{
		if (NeedsApiKey)
		{
			ShowError("Add your OpenAI API key in Settings to start.");
			SettingsRequested?.Invoke();
			return;
		}
		// The quick session is created before the capture starts, so it exists even if Start
		// throws.
		EnsureSession();
		try
		{
			var options = new CaptureOptions(
				_settings.LoopbackDeviceId,
				_settings.CaptureMicrophone,
				_settings.MicrophoneDeviceId,
				new VadOptions
				{
					EndSilenceMs = _settings.PauseMs,
					SpeechMarginDb = _settings.SpeechMarginDb
				},
				EchoCancellation: true);

			// When a live transcriber exists, it may return adjusted options for the active
			// region; otherwise the plain options are used.
			_capture.Start(_live?.Attach(options, _settings.LiveTranscription, Models) ?? options);
			IsListening = true;
			Status = "Listening";
			ErrorMessage = null;
		}
		catch (Exception ex)
		{
			IsListening = false;
			ShowError("Couldn't start listening: " + ex.Message);
		}
	}

	public void StopListening()
	{
		_capture.Stop();
		// Stopping the live connection is not awaited.
		_live?.StopAsync();
		IsListening = false;
		InterviewerLevel = 0;
		YouLevel = 0;
		// The status is left alone without a key, so the "add your key" prompt stays visible.
		if (!NeedsApiKey) Status = "Ready";
	}

	[RelayCommand]
	private void ToggleMicrophone() => MicrophoneEnabled = !MicrophoneEnabled;

	/// <summary>
	/// Asks for the answer you are waiting for right now, from the words already spoken.
	/// Works with the microphone off: the last thing the interviewer said is enough.
	/// </summary>
	[RelayCommand]
	private Task AnswerNow()
	{
		EnsureSession();
		// A null question with Manual asks the session to answer from what was already said.
		return _session.AnswerAsync(null, AnswerKind.Manual);
	}

	[RelayCommand(CanExecute = nameof(CanAsk))]
	private Task Ask()
	{
		// The field is cleared before answering, which also disables the command through CanAsk.
		var question = TypedQuestion.Trim();
		TypedQuestion = "";
		IsChatOpen = false;
		EnsureSession();
		return _session.AnswerAsync(question, AnswerKind.Chat);
	}

	private bool CanAsk() => !string.IsNullOrWhiteSpace(TypedQuestion);

	/// <summary>Captures the screen, optionally reads typed context, and answers from it.</summary>
	[RelayCommand]
	private async Task Screenshot()
	{
		if (NeedsApiKey)
		{
			ShowError("Add your OpenAI API key in Settings first.");
			SettingsRequested?.Invoke();
			return;
		}
		// IsCapturingScreen blocks a second capture while one is still running.
		if (CaptureScreen is null || IsCapturingScreen) return;

		IsCapturingScreen = true;
		try
		{
			var note = TypedQuestion.Trim();
			TypedQuestion = "";
			IsChatOpen = false;
			// The capture blocks on WPF's main thread, so it must run off of it.
			var image = await Task.Run(CaptureScreen);
			EnsureSession();
			await _session.AnswerScreenAsync(image, note.Length > 0 ? note : null);
		}
		catch (Exception ex) when (ex is not OperationCanceledException)
		{
			ShowError("Couldn't take the screenshot: " + ex.Message);
		}
		finally
		{
			IsCapturingScreen = false;
		}
	}

	[RelayCommand]
	private void StopAnswer() => _session.CancelAnswer();

	[RelayCommand]
	private void Clear()
	{
		// Clears the pipeline and the view, then persists the now-empty state.
		_session.Clear();
		ResetView();
		ErrorMessage = null;
		Persist();
	}

	[RelayCommand]
	private void ClearChips() => LiveChips.Clear();

	[ObservableProperty] private bool _isCapturingScreen;

	[RelayCommand(CanExecute = nameof(CanGoBack))]
	private void PreviousAnswer() => Navigate(-1);

	[RelayCommand(CanExecute = nameof(CanGoForward))]
	private void NextAnswer() => Navigate(1);

	[RelayCommand]
	private void Rate(string? value)
	{
		if (_shown is null || !int.TryParse(value, out var vote)) return;
		// Tapping the same vote again clears it. With Feedback 1, "1" gives 0; with Feedback 0,
		// "5" gives Math.Sign(5) = 1.
		_shown.Feedback = _shown.Feedback == vote ? 0 : Math.Sign(vote);
		AnswerFeedback = _shown.Feedback;
		Persist();
	}

	[RelayCommand]
	private void ToggleChat()
	{
		IsChatOpen = !IsChatOpen;
		IsMenuOpen = false;
		// Opening the chat leaves compact mode so the field is visible before focus is requested.
		if (IsChatOpen) { IsCompact = false; ChatFocusRequested?.Invoke(); }
	}

	[RelayCommand]
	private void ToggleMenu() => IsMenuOpen = !IsMenuOpen;

	[RelayCommand]
	private void ToggleCompact()
	{
		IsCompact = !IsCompact;
		IsMenuOpen = false;
	}

	[RelayCommand]
	private void ToggleExpand() => IsExpanded = !IsExpanded;

	[RelayCommand]
	private void ToggleTranscript()
	{
		IsTranscriptOpen = !IsTranscriptOpen;
		if (IsTranscriptOpen) IsCompact = false;
	}

	[RelayCommand]
	private void SetLength(string? value)
	{
		// Values that fail to parse are ignored.
		if (Enum.TryParse<AnswerLength>(value, out var length)) Length = length;
	}

	[RelayCommand] private void DismissError() => ErrorMessage = null;

	[RelayCommand] private void DismissUpdate() => UpdateMessage = null;

	/// <summary>Exports the current session to Markdown and returns the path.</summary>
	public string SaveSession()
		=> SessionExport.WriteMarkdown(new System.IO.DirectoryInfo(SessionsFolder),
			_recorder.Context ?? _settings.ToContext(), _session.Transcript, _session.Answers);

	public void ShowError(string message)
	{
		ErrorMessage = message;
		App.Log("ui-error", message);
	}

	public async ValueTask DisposeAsync()
	{
		// The session is ended first so it is saved before capture and the live connection are
		// torn down.
		if (IsLive) EndSession();
		_capture.Stop();
		_warmup?.Cancel();
		if (_live is not null) await _live.DisposeAsync().ConfigureAwait(false);
		// The interview session is disposed last, after everything that feeds it has stopped.
		await _session.DisposeAsync().ConfigureAwait(false);
	}

	/// <summary>Persists the dashboard choices, for the ones that apply immediately.</summary>
	public void SaveDashboardPreference() => TrySave();

	private void TrySave()
	{
		try { _store.Save(_settings); }
		catch (Exception ex) { ShowError("Couldn't save settings: " + ex.Message); }
	}

	// ----- view state -----

	private void ResetView()
	{
		Transcript.Clear();
		LiveChips.Clear();
		_shown = null;
		AnswerText = "";
		AnswerQuestion = "";
		AnswerMeta = "";
		AnswerPosition = "";
		AnswerTime = "";
		AnswerFeedback = 0;
		// Both flags also refresh the can-execute state of the previous and next commands.
		CanGoBack = CanGoForward = false;
	}

	private void OnTranscript(TranscriptEntry e) => OnTranscript(e, save: true);

	/// <summary>
	/// <paramref name="save"/> is false while hydrating a session back from disk: it is being
	/// read, and overwriting it from partial state mid-load would clobber its id.
	/// </summary>
	private void OnTranscript(TranscriptEntry e, bool save)
	{
		// The time is shown as local HH:mm:ss; the last argument marks lines spoken by the
		// interviewer.
		Transcript.Add(new TranscriptLine(e.Label, e.Text, e.At.ToLocalTime().ToString("HH:mm:ss"),
			e.Speaker == Speaker.Interviewer));
		while (Transcript.Count > 400) Transcript.RemoveAt(0);
		AddChips(e);
		if (save) Persist();
	}

	/// <summary>
	/// Confirmed speech supersedes the live preview of the same utterance. Otherwise the
	/// trailing preview is the partial line the decoder is still extending, so it is
	/// dropped and the confirmed words are appended in its place; anything earlier stays.
	/// </summary>
	private void AddChips(TranscriptEntry e)
	{
		bool you = e.Speaker == Speaker.You;
		// Confirmed words replace that speaker's live preview; the other speaker's preview stays.
		RemovePartialChips(you);
		AddChipWords(e.Text, you, partial: false);
	}

	internal void ShowPartial(Speaker speaker, string text)
	{
		RemovePartialChips(speaker == Speaker.You);
		// Empty text just clears the preview.
		if (text.Length > 0) AddChipWords(text, speaker == Speaker.You, partial: true);
	}

	private void RemovePartialChips(bool you)
	{
		// Iterating backwards keeps the remaining indices valid after each removal.
		for (int i = LiveChips.Count - 1; i >= 0; i--)
			if (LiveChips[i].IsPartial && LiveChips[i].IsYou == you) LiveChips.RemoveAt(i);
	}

	private void AddChipWords(string text, bool you, bool partial)
	{
		var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Groups of ChipWords words: "a b c d e" becomes "a b c" and "d e".
		for (int i = 0; i < words.Length; i += ChipWords)
			LiveChips.Add(new LiveChip(string.Join(' ', words.Skip(i).Take(ChipWords)), you, partial));
		while (LiveChips.Count > MaxChips) LiveChips.RemoveAt(0);
	}

	private void OnAnswerStarted(AnswerTurn turn)
	{
		// Records the chat model at the start, so later model changes do not relabel this answer.
		_recorder.NoteModel(turn.Id, _settings.ChatModel);
		IsAnswering = true;
		// A new answer lands as the main card. Leaving compact mode makes it visible.
		IsCompact = false;
		IsTranscriptOpen = false;
		Show(turn);
	}

	private void OnAnswerDelta(AnswerTurn turn)
	{
		if (ReferenceEquals(turn, _shown)) AnswerText = turn.Text;
	}

	private void OnAnswerFinished(AnswerTurn turn)
	{
		if (ReferenceEquals(turn, _shown))
		{
			AnswerText = turn.Text;
			AnswerMeta = Meta(turn);
		}
		// Recomputed across every turn, because another answer may still be streaming.
		IsAnswering = _session.Answers.Any(a => a.State == AnswerState.Streaming);
		Persist();
	}

	private void Show(AnswerTurn turn)
	{
		_shown = turn;
		AnswerQuestion = turn.Question;
		AnswerText = turn.Text;
		AnswerMeta = Meta(turn);
		AnswerLabel = turn.Kind switch
		{
			AnswerKind.Chat => "Chat",
			AnswerKind.Screenshot => "Screenshot",
			_ => "Answer"
		};
		AnswerTime = turn.StartedAt.ToLocalTime().ToString("HH:mm");
		AnswerFeedback = turn.Feedback;
		UpdatePosition();
	}

	private void Navigate(int delta)
	{
		var answers = _session.Answers;
		if (answers.Count == 0) return;
		// With nothing shown, navigation starts from the newest answer. If _shown is no longer in
		// the list, IndexOf gives -1, so moving forward lands on the first answer.
		int index = _shown is null ? answers.Count - 1 : answers.ToList().IndexOf(_shown);
		index = Math.Clamp(index + delta, 0, answers.Count - 1);
		Show(answers[index]);
	}

	private void UpdatePosition()
	{
		var answers = _session.Answers;
		int index = _shown is null ? -1 : answers.ToList().IndexOf(_shown);
		// With three answers and index 1 this gives "2 / 3", and both directions are enabled; a
		// single answer shows no position.
		AnswerPosition = answers.Count > 1 && index >= 0 ? $"{index + 1} / {answers.Count}" : "";
		CanGoBack = index > 0;
		CanGoForward = index >= 0 && index < answers.Count - 1;
	}

	private string Meta(AnswerTurn turn) => turn.State switch
	{
		AnswerState.Streaming => $"Answering with {_recorder.ModelFor(turn.Id, _settings.ChatModel)}…",
		AnswerState.Cancelled => "Stopped",
		AnswerState.Failed => "Failed: " + turn.Error,
		_ => turn.FirstTokenLatency is { } latency
			? $"{_recorder.ModelFor(turn.Id, _settings.ChatModel)} · first words in {latency.TotalSeconds:0.0}s"
			: _recorder.ModelFor(turn.Id, _settings.ChatModel)
	};

	private void SetLevel(Speaker speaker, double db)
	{
		// Maps -60 dB to 0, -30 dB to 0.5, and 0 dB or louder to 1.
		double level = Math.Clamp((db + 60) / 60, 0, 1);
		if (speaker == Speaker.Interviewer) InterviewerLevel = level;
		else YouLevel = level;
	}

	partial void OnIsListeningChanged(bool value)
	{
		OnPropertyChanged(nameof(ListenHint));
		OnPropertyChanged(nameof(IdleTitle));
	}

	partial void OnIsAnsweringChanged(bool value) => OnPropertyChanged(nameof(HasAnswer));
	partial void OnAnswerTextChanged(string value) => OnPropertyChanged(nameof(HasAnswer));

	partial void OnAutoAnswerChanged(bool value)
	{
		// The session flag always follows; saving happens only when the value differs from the
		// settings, so ApplySettings does not trigger a save.
		_session.AutoAnswer = value;
		if (_settings.AutoAnswer == value) return;
		_settings.AutoAnswer = value;
		TrySave();
	}

	partial void OnAutoScrollAnswersChanged(bool value)
	{
		if (_settings.AutoScrollAnswers == value) return;
		_settings.AutoScrollAnswers = value;
		TrySave();
	}

	partial void OnMicrophoneEnabledChanged(bool value)
	{
		// Returns early when ApplySettings set the value, since _settings already matches.
		if (_settings.CaptureMicrophone == value) return;
		_settings.CaptureMicrophone = value;
		TrySave();
		// Capture is restarted so the microphone change takes effect.
		if (IsListening)
		{
			StopListening();
			StartListening();
		}
	}

	partial void OnLengthChanged(AnswerLength value)
	{
		// During a session the length is stored on the session through the recorder; otherwise it
		// becomes the saved default.
		if (CurrentSession is { } session)
		{
			if (session.Length == value) return;
			_recorder.SetLength(value);
			Persist();
		}
		else if (_settings.AnswerLength != value)
		{
			_settings.AnswerLength = value;
			TrySave();
		}
	}
}
