using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Realtime;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Desktop.ViewModels;

/// One spoken practice interview with a realtime voice model. The interviewer
/// holds a real conversation; the candidate answers through the microphone in
/// the same call.
public sealed partial class LiveMockViewModel : ObservableObject, IPracticeRoom
{
    public CallSession Session { get; }

    private readonly LiveTranscriptBuilder _transcript = new();
    private readonly InterviewContext _context;
    private readonly LiveMockServices _services;
    private readonly System.TimeProvider _time;
    private readonly CancellationTokenSource _lifetime = new();
    private readonly ITimer _hangover;
    private LiveVoiceSession? _voice;
    private Task? _warm;
    private DateTimeOffset _startedAt, _lastVoice, _clickedAt;
    private bool _heard;
    private volatile bool _micFlowing;
    private int _captionsQueued;

    public LiveMockViewModel(CallSession session, InterviewContext context,
        LiveMockServices services)
    {
        Session = session;
        _context = context;
        _services = services;
        _time = services.Time ?? System.TimeProvider.System;
        Total = services.Scorer.Questions;
        services.Microphone.LevelChanged += (_, db) =>
            services.Ui.Invoke(() => Level = Math.Clamp((db + 60) / 60.0, 0, 1));
        services.Microphone.Failed += m => services.Ui.Invoke(() => Error = m);
        // No chunk may follow the interviewer's last words, so the turn also passes to the candidate
        // once VoiceHangover has gone by without one. OnAudio sets it off at each spoken chunk.
        _hangover = _time.CreateTimer(_ => services.Ui.Invoke(() =>
        {
            if (Stage == MockStage.Speaking) Stage = MockStage.Listening;
        }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    public int Total { get; }
    public string Title => string.Join(" · ", new[]
    {
        "Mock interview", Session.Role, Session.Company,
    }.Where(s => !string.IsNullOrWhiteSpace(s) && s != "Quick session"));
    public string ModeLabel => "Live voice · " + _services.Model;
    public bool ShowTurnButtons => false;
    public string Progress => Number == 0
        ? $"About {Total} questions"
        : $"Question {Math.Min(Number, Total)} of {Total}";
    public bool IsListening => Stage == MockStage.Listening;
    public bool IsSpeaking => Stage == MockStage.Speaking;
    /// <summary>
    /// The interview counts as wrapped up once the planned count is reached and the latest
    /// interviewer line is not a question.
    /// </summary>
    public bool WrappedUp => Number >= Total && Question.Length > 0
        && !LiveTranscriptBuilder.IsQuestion(Question);

    public string StageText => Stage switch
    {
        MockStage.Ready => "Press Start when you're ready. It's a real conversation: answer out loud, ask for a repeat, interrupt if you need to.",
        MockStage.Thinking => "Connecting to the interviewer…",
        _ when WrappedUp && Stage is MockStage.Speaking or MockStage.Listening
            => "The interviewer has wrapped up. Press End practice for your scorecard.",
        MockStage.Speaking => "The interviewer is speaking…",
        MockStage.Listening => "Your turn. Answer out loud, as you would in the real interview.",
        MockStage.Scoring => "Writing your scorecard…",
        _ => "Practice complete. Your scorecard is in the session's notes.",
    };

    [ObservableProperty, NotifyPropertyChangedFor(nameof(StageText),
        nameof(IsListening), nameof(IsSpeaking))]
    private MockStage _stage = MockStage.Ready;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(Progress), nameof(StageText))]
    private int _number;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(StageText))]
    private string _question = "";
    [ObservableProperty] private string _feedback = "";
    [ObservableProperty] private string _answerText = "";
    [ObservableProperty] private double _level;
    [ObservableProperty] private string? _error;
    public bool CanFinishAnswer => false;
    public IRelayCommand FinishAnswerCommand { get; } = new RelayCommand(() => { }, () => false);
    public IRelayCommand RepeatCommand { get; } = new RelayCommand(() => { }, () => false);

    public event Action<CallSession>? Finished;
    public event Action<string>? Unavailable;

    /// Start connecting to the interviewer now, so that Start afterwards costs
    /// less. Opening the call is the slow part.
    public void Prepare()
    {
        // Only one early connection per session, and only before Start.
        if (_voice is not null || Stage != MockStage.Ready) return;
        var voice = NewVoice();
        _warm = voice.ConnectAsync(_lifetime.Token);
        // Only a faulted connection is logged. Success and cancellation are left for StartAsync to
        // handle.
        _warm.ContinueWith(
            t => App.Log("live-interviewer",
                "early connection failed: " + t.Exception?.GetBaseException().Message),
            CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted,
            TaskScheduler.Default);
    }

    [RelayCommand]
    public async Task StartAsync()
    {
        if (Stage != MockStage.Ready) return;
        Stage = MockStage.Thinking;
        Error = null;
        _clickedAt = _time.GetUtcNow();

        if (_warm is not null)
        {
            // A failed or cancelled early connection is not an error here. The IsConnected check
            // below replaces it with a fresh session.
            try { await _warm.ConfigureAwait(true); }
            catch (LiveSessionException) { }
            catch (OperationCanceledException) { }
        }
        // A connection that stayed warm too long has been dropped from the
        // far end: reuse it and the model never hears from us.
        if (_voice is not { IsConnected: true })
        {
            await DropVoiceAsync().ConfigureAwait(true);
            NewVoice();
        }
        // End pressed or the room disposed while connecting: no call starts behind it.
        if (Stage is MockStage.Scoring or MockStage.Done || _lifetime.IsCancellationRequested) return;
        var voice = _voice!;

        // The brief is built only after a connected session is in hand, so the early connection in
        // Prepare never waits on it. Total goes in as the planned number of questions.
        var brief = LiveInterviewPrompt.Build(_services.Model, _context, Total, "marin");
        // Not awaited yet: starting the call and opening the devices run together, and the failure
        // path below waits for both.
        var start = voice.StartAsync(brief, _lifetime.Token);
        // The devices open while the server is still reading the brief. The
        // player must exist before the first words arrive, or they are lost.
        var devices = Task.Run(() => OpenDevices(voice));
        try
        {
            await start.ConfigureAwait(true);
        }
        catch (LiveSessionException ex)
        {
            // Wait for OpenDevices before stopping the devices. Otherwise it could start them
            // after the Stop calls and leave them running.
            await devices.ConfigureAwait(true);
            _services.Microphone.Stop();
            _services.Player.Stop();
            await DropVoiceAsync().ConfigureAwait(true);
            // End closed the call while it was starting: the practice is over, not unavailable.
            if (Stage is MockStage.Scoring or MockStage.Done) return;
            Stage = MockStage.Ready;
            App.Log("live-interviewer", "unavailable: " + ex.Message);
            // A listener on Unavailable takes over reporting the failure. Only without one is the
            // message shown here as Error. Stage goes back to Ready, so Start can be pressed
            // again.
            if (Unavailable is { } handler) handler(ex.Message);
            else Error = ex.Message;
            return;
        }
        catch (OperationCanceledException) when (_lifetime.IsCancellationRequested) { }
        // Ended or disposed while the call was starting: OpenDevices may have started the devices
        // after EndAsync or DisposeAsync stopped them, so once it is done they are stopped again.
        if (Stage is MockStage.Scoring or MockStage.Done || _lifetime.IsCancellationRequested)
        {
            await devices.ConfigureAwait(true);
            _services.Microphone.Stop();
            _services.Player.Stop();
            return;
        }

        _startedAt = _time.GetUtcNow();
        _lastVoice = _startedAt;
        App.Log("live-interviewer", $"session {voice.SessionId} ready in " +
            $"{(_startedAt - _clickedAt).TotalMilliseconds:0} ms");
        // Only a session whose call actually started is marked live.
        Session.State = SessionState.Live;
        Session.StartedAt ??= _startedAt;
        Save();
        Stage = MockStage.Speaking;
        // Not awaited: it stops by itself once the microphone delivers audio.
        _ = FillUntilMicrophoneAsync(voice);
        var failure = await devices.ConfigureAwait(true);
        if (failure is not null) Error = failure;
    }

    /// Sends silence until the microphone delivers its first audio, for at
    /// most five seconds.
    private async Task FillUntilMicrophoneAsync(LiveVoiceSession voice)
    {
        // At 16-bit mono, 4800 bytes are 2400 samples. That is 100 ms only at 24 kHz. Fifty rounds
        // of 100 ms make the five-second limit.
        var silence = new byte[4800];   // 100 ms
        // _micFlowing is set by Send on the capture thread, which is why it is volatile.
        for (var i = 0; i < 50 && !_micFlowing && !_lifetime.IsCancellationRequested; i++)
        {
            voice.SendAudio(silence);
            try { await Task.Delay(TimeSpan.FromMilliseconds(100), _time, _lifetime.Token).ConfigureAwait(false); }
            catch (OperationCanceledException) { return; }
        }
    }

    private LiveVoiceSession NewVoice()
    {
        _voice = _services.NewSession();
        _voice.AudioReceived += OnAudio;
        _voice.TranscriptReceived += OnFragment;
        _voice.Ended += reason => _services.Ui.Invoke(() => OnEnded(reason));
        _voice.Diagnostic += m => App.Log("live-interviewer", m);
        return _voice;
    }

    private string? OpenDevices(LiveVoiceSession voice)
    {
        try { _services.Player.Start(); }
        catch (Exception ex) { return "Couldn't play the interviewer's voice: " + ex.Message; }
        try
        {
            _services.Microphone.Start(_services.CaptureOptions() with
            {
                Observe = (speaker, rate) => speaker == Speaker.You
                    ? new LiveAudioUplink(pcm => Send(voice, pcm), rate)
                    : null,
            });
            if (!_services.Microphone.EchoCancelled)
                App.Log("live-interviewer",
                    "no echo cancellation on this microphone: it is held while the interviewer speaks");
            return null;
        }
        catch (Exception ex) { return "Couldn't use the microphone: " + ex.Message; }
    }

    [RelayCommand]
    public async Task EndAsync()
    {
        // Scoring is set before the first await, so a second End press returns here instead of
        // closing and scoring twice.
        if (Stage is MockStage.Ready or MockStage.Scoring or MockStage.Done) return;
        _services.Microphone.Stop();
        Stage = MockStage.Scoring;          // the microphone is off, so this is true
        if (_voice is { } voice)
        {
            await voice.CloseAsync(TimeSpan.FromSeconds(10)).ConfigureAwait(true);
            App.Log("live-interviewer",
                $"session {voice.SessionId} closed after {voice.UsageSeconds:0}s billed");
        }
        _services.Player.Stop();
        // Flushes captions that a queued update has not yet shown, so the final question and
        // answer match the transcript being scored.
        UpdateCaptions();

        var turns = _transcript.Turns();
        var scorecard = "";
        // Scoring runs only when at least one answer has text. Otherwise the scorecard stays
        // empty.
        if (turns.Any(t => t.Answer.Length > 0))
        {
            try
            {
                scorecard = await Task.Run(() =>
                    _services.Scorer.ScorecardAsync(_context, turns, _lifetime.Token),
                    CancellationToken.None).ConfigureAwait(true);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Error = "Couldn't write the scorecard: " + ex.Message;
            }
        }
        // If the call never started, the record uses the end time as its start.
        var started = _startedAt == default ? _time.GetUtcNow() : _startedAt;
        MockRecord.Apply(Session, _transcript.Lines(), scorecard, started);
        Session.State = SessionState.Ended;
        Session.EndedAt = _time.GetUtcNow();
        // Live time is how long the call ran, not how long the card stayed
        // on screen.
        if (_startedAt != default)
            Session.LiveSeconds += Math.Max(0, (Session.EndedAt.Value - _startedAt).TotalSeconds);
        Save();
        Stage = MockStage.Done;
        Finished?.Invoke(Session);
    }

    // -- the conversation --

    private void Send(LiveVoiceSession voice, byte[] pcm)
    {
        _micFlowing = true;
        // With echo cancellation the microphone already removed the
        // interviewer's voice before it got here: silencing it as well would
        // cut the candidate's own interruptions. On speakers the player's
        // output still reaches the microphone, hence the emitted-audio gate.
        var muted = !_services.Microphone.EchoCancelled
            && _time.GetUtcNow() - _lastVoice < PlaybackTail && _heard;
        // A zeroed buffer of the same length is sent instead of nothing, so the uplink keeps a
        // steady stream of audio.
        voice.SendAudio(muted ? new byte[pcm.Length] : pcm);
    }

    private void OnAudio(byte[] pcm)
    {
        var now = _time.GetUtcNow();
        if (Rms(pcm) > VoiceRms)
        {
            _lastVoice = now;
            _hangover.Change(VoiceHangover, Timeout.InfiniteTimeSpan);
            if (!_heard)
            {
                _heard = true;
                App.Log("live-interviewer",
                    $"first words {(now - _clickedAt).TotalMilliseconds:0} ms after Start");
            }
        }
        _services.Player.Write(pcm);

        // Until the first words arrive, the interviewer counts as speaking. After that it counts
        // as speaking for 450 ms past the last chunk above VoiceRms.
        var speaking = now - _lastVoice < VoiceHangover || !_heard;
        if (speaking != IsSpeaking && Stage is MockStage.Speaking or MockStage.Listening)
            _services.Ui.Invoke(() =>
            {
                // The stage is checked again on the UI thread because End or a disconnect may have
                // changed it after the check above.
                if (Stage is MockStage.Speaking or MockStage.Listening)
                    Stage = speaking ? MockStage.Speaking : MockStage.Listening;
            });
    }

    private void OnFragment(LiveFragment fragment)
    {
        _transcript.Add(fragment);
        // At most one caption update waits on the UI thread at a time. The flag is cleared before
        // the update, so a fragment that arrives during it queues another.
        if (Interlocked.Exchange(ref _captionsQueued, 1) == 0)
            _services.Ui.Invoke(() => { Interlocked.Exchange(ref _captionsQueued, 0); UpdateCaptions(); });
    }

    private void UpdateCaptions()
    {
        var (question, answer) = _transcript.Current();
        Question = question;
        AnswerText = answer;
        Number = _transcript.Questions;
    }

    private void OnEnded(string reason)
    {
        // A disconnect reported after End started is expected and is ignored.
        if (Stage is MockStage.Scoring or MockStage.Done) return;
        _services.Microphone.Stop();
        _services.Player.Stop();
        Error = "The live interviewer disconnected (" + reason +
            "). Press End practice for your scorecard.";
        // Listening, not Ready or Done, keeps the End command usable so the transcript can still
        // be scored.
        Stage = MockStage.Listening;
    }

    // -- audio gate --

    /// On 16-bit audio, anything above digital silence and the usual noise
    /// floor of a room with a fan in it.
    private const double VoiceRms = 500;

    /// Root mean square of 16-bit little-endian PCM.
    internal static double Rms(byte[] pcm)
    {
        // An odd trailing byte is not a full sample and is ignored. Fewer than two bytes give 0.
        var n = pcm.Length / 2;
        if (n == 0) return 0;
        double sum = 0;
        for (var i = 0; i + 1 < pcm.Length; i += 2)
        {
            double s = (short)(pcm[i] | (pcm[i + 1] << 8));
            sum += s * s;
        }
        return Math.Sqrt(sum / n);
    }

    /// Longer than a chunk's travel from the process to the microphone and
    /// back, plus a gap that is still silence.
    private static readonly TimeSpan VoiceHangover = TimeSpan.FromMilliseconds(450);
    private static readonly TimeSpan PlaybackTail = TimeSpan.FromMilliseconds(700);

    private void Save()
    {
        try { _services.Store.Save(Session); }
        catch (IOException ex) { Error = "Couldn't save the practice: " + ex.Message; }
    }

    private async Task DropVoiceAsync()
    {
        var dropped = _voice;
        if (dropped is null) return;
        _voice = null;
        dropped.AudioReceived -= OnAudio;
        dropped.TranscriptReceived -= OnFragment;
        await dropped.DisposeAsync().ConfigureAwait(false);
    }

    public async ValueTask DisposeAsync()
    {
        _services.Microphone.Stop();
        _services.Player.Stop();
        // Cancel first, so the silence filler, the scorer and pending connects stop before the
        // session is disposed.
        await _lifetime.CancelAsync().ConfigureAwait(false);
        await DropVoiceAsync().ConfigureAwait(false);
        _hangover.Dispose();
        _lifetime.Dispose();
    }
}
