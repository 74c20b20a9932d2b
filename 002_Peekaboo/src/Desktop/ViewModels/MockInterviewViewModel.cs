using System.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Desktop.ViewModels;

/// One spoken practice interview taken in turns: the interviewer asks a
/// question aloud, the candidate answers through the microphone and presses
/// Finish answer, and the next question reacts to what was heard.
public sealed partial class MockInterviewViewModel : ObservableObject, IPracticeRoom, IAsyncDisposable
{
    public CallSession Session { get; }

    private readonly InterviewContext _context;
    private readonly MockServices _services;
    private readonly System.TimeProvider _time;
    private readonly CancellationTokenSource _lifetime = new();
    // Cancelled by End: stops the question being fetched or spoken.
    private readonly CancellationTokenSource _asking;
    private readonly List<MockTurn> _turns = [];
    private readonly object _gate = new();
    private Task _transcribing = Task.CompletedTask;
    private string _heard = "";
    private bool _open;
    private DateTimeOffset _startedAt;

    public MockInterviewViewModel(CallSession session, InterviewContext context, MockServices services)
    {
        Session = session;
        _context = context;
        _services = services;
        _time = services.Time ?? System.TimeProvider.System;
        _asking = CancellationTokenSource.CreateLinkedTokenSource(_lifetime.Token);
        Total = services.Interviewer.Questions;
        services.Microphone.SegmentReady += (segment, _) => Transcribe(segment);
        services.Microphone.LevelChanged += (_, db) =>
            services.Ui.Invoke(() => Level = Math.Clamp((db + 60) / 60.0, 0, 1));
        services.Microphone.Failed += m => services.Ui.Invoke(() => Error = m);
    }

    public int Total { get; }
    public string Title => string.Join(" · ", new[]
    {
        "Mock interview", Session.Role, Session.Company,
    }.Where(s => !string.IsNullOrWhiteSpace(s) && s != "Quick session"));
    public string ModeLabel => "Question by question";
    public bool ShowTurnButtons => true;
    public string Progress => Number == 0
        ? $"About {Total} questions"
        : $"Question {Math.Min(Number, Total)} of {Total}";
    public bool IsListening => Stage == MockStage.Listening;
    public bool IsSpeaking => Stage == MockStage.Speaking;
    public bool CanFinishAnswer => Stage == MockStage.Listening;

    public string StageText => Stage switch
    {
        MockStage.Ready => "Press Start when you're ready. Each question is read out; answer out loud, then press Finish answer.",
        MockStage.Thinking => "The interviewer is thinking…",
        MockStage.Speaking => "The interviewer is speaking…",
        MockStage.Listening => "Your turn. Answer out loud, then press Finish answer.",
        MockStage.Scoring => "Writing your scorecard…",
        _ => "Practice complete. Your scorecard is in the session's notes.",
    };

    [ObservableProperty, NotifyPropertyChangedFor(nameof(StageText), nameof(IsListening),
        nameof(IsSpeaking), nameof(CanFinishAnswer))]
    [NotifyCanExecuteChangedFor(nameof(FinishAnswerCommand), nameof(RepeatCommand))]
    private MockStage _stage = MockStage.Ready;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(Progress))]
    private int _number;
    [ObservableProperty] private string _question = "";
    [ObservableProperty] private string _feedback = "";
    [ObservableProperty] private string _answerText = "";
    [ObservableProperty] private double _level;
    [ObservableProperty] private string? _error;

    public event Action<CallSession>? Finished;

    [RelayCommand]
    public async Task StartAsync()
    {
        if (Stage != MockStage.Ready) return;
        Error = null;
        await NextTurnAsync().ConfigureAwait(true);
    }

    /// Asks for the interviewer's next move, speaks it and opens the microphone,
    /// or scores the interview once the interviewer has closed it.
    private async Task NextTurnAsync()
    {
        var ct = _asking.Token;
        if (ct.IsCancellationRequested) return;
        Stage = MockStage.Thinking;
        MockReply reply;
        try
        {
            var turns = _turns.ToList();
            reply = await Task.Run(() => _services.Interviewer.NextAsync(_context, turns, ct), CancellationToken.None)
                .ConfigureAwait(true);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested) { return; }
        catch (Exception ex)
        {
            // Before the first question Start can simply be pressed again; later the answers so
            // far can still be scored.
            if (_turns.Count == 0)
            {
                Stage = MockStage.Ready;
                Error = "Couldn't reach the interviewer: " + ex.Message;
            }
            else Error = "Couldn't reach the interviewer: " + ex.Message + ". Press End practice for your scorecard.";
            return;
        }
        if (ct.IsCancellationRequested) return;

        if (_startedAt == default)
        {
            // Only a practice whose first question arrived is marked live.
            _startedAt = _time.GetUtcNow();
            Session.State = SessionState.Live;
            Session.StartedAt ??= _startedAt;
            Save();
        }
        // The feedback reacts to the answer just given, so it belongs to that turn.
        if (_turns.Count > 0) _turns[^1] = _turns[^1] with { Feedback = reply.Feedback };
        Feedback = reply.Feedback;
        Question = reply.Question;
        AnswerText = "";
        lock (_gate) _heard = "";
        _open = !reply.Finished;
        if (_open) Number = _turns.Count + 1;

        if (!await SpeakAsync((reply.Feedback + " " + reply.Question).Trim(), ct).ConfigureAwait(true)) return;
        if (reply.Finished) await EndAsync().ConfigureAwait(true);
        else Listen();
    }

    /// False when End stopped the speech.
    private async Task<bool> SpeakAsync(string text, CancellationToken ct)
    {
        Stage = MockStage.Speaking;
        try { await _services.Voice.SpeakAsync(text, ct).ConfigureAwait(true); }
        catch (OperationCanceledException) when (ct.IsCancellationRequested) { return false; }
        // The words are on screen as well, so the interview can go on without sound.
        catch (Exception ex) { Error = "Couldn't play the interviewer's voice: " + ex.Message; }
        return !ct.IsCancellationRequested;
    }

    // The microphone is open only while the candidate answers, so it never
    // hears the interviewer's voice.
    private void Listen()
    {
        Stage = MockStage.Listening;
        try { _services.Microphone.Start(_services.CaptureOptions()); }
        catch (Exception ex) { Error = "Couldn't use the microphone: " + ex.Message; }
    }

    [RelayCommand(CanExecute = nameof(CanFinishAnswer))]
    private async Task FinishAnswerAsync()
    {
        if (Stage != MockStage.Listening) return;
        Stage = MockStage.Thinking;
        var answer = await StopListeningAsync().ConfigureAwait(true);
        // End pressed meanwhile records the answer itself.
        if (_asking.IsCancellationRequested) return;
        _turns.Add(new MockTurn(Question, answer));
        _open = false;
        await NextTurnAsync().ConfigureAwait(true);
    }

    [RelayCommand(CanExecute = nameof(CanFinishAnswer))]
    private async Task RepeatAsync()
    {
        if (Stage != MockStage.Listening) return;
        // What was already said stays part of the answer.
        _services.Microphone.Stop();
        if (await SpeakAsync(Question, _asking.Token).ConfigureAwait(true)) Listen();
    }

    /// Closes the microphone and waits for the words still being transcribed.
    private async Task<string> StopListeningAsync()
    {
        _services.Microphone.Stop();
        Task pending;
        lock (_gate) pending = _transcribing;
        await pending.ConfigureAwait(true);
        lock (_gate) return _heard;
    }

    // -- transcription: segments arrive on the capture thread and are transcribed in order --

    private void Transcribe(SpeechSegment segment)
    {
        var prompt = PromptBuilder.BuildTranscriptionPrompt(_context,
            [new TranscriptEntry(Speaker.Interviewer, Question, _time.GetUtcNow())]);
        lock (_gate) _transcribing = TranscribeAfterAsync(_transcribing, segment, prompt);
    }

    private async Task TranscribeAfterAsync(Task previous, SpeechSegment segment, string prompt)
    {
        await previous.ConfigureAwait(false);
        try
        {
            var text = (await _services.Transcriber.TranscribeAsync(segment, prompt, _lifetime.Token)
                .ConfigureAwait(false)).Trim();
            if (text.Length == 0) return;
            string answer;
            lock (_gate) answer = _heard = _heard.Length == 0 ? text : _heard + " " + text;
            _services.Ui(() => AnswerText = answer);
        }
        catch (OperationCanceledException) { }
        catch (Exception ex) { _services.Ui(() => Error = "Couldn't transcribe your answer: " + ex.Message); }
    }

    [RelayCommand]
    public async Task EndAsync()
    {
        // Scoring is set before the first await, so a second End press returns here.
        if (Stage is MockStage.Ready or MockStage.Scoring or MockStage.Done) return;
        Stage = MockStage.Scoring;
        await _asking.CancelAsync().ConfigureAwait(true);
        var answer = await StopListeningAsync().ConfigureAwait(true);
        // The question on screen counts, answered or not.
        if (_open) _turns.Add(new MockTurn(Question, answer));
        _open = false;

        var scorecard = "";
        if (_turns.Any(t => t.Answer.Length > 0))
        {
            try
            {
                scorecard = await Task.Run(() =>
                    _services.Interviewer.ScorecardAsync(_context, _turns, _lifetime.Token),
                    CancellationToken.None).ConfigureAwait(true);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                Error = "Couldn't write the scorecard: " + ex.Message;
            }
        }
        var started = _startedAt == default ? _time.GetUtcNow() : _startedAt;
        MockRecord.Apply(Session, _turns, scorecard, started);
        Session.State = SessionState.Ended;
        Session.EndedAt = _time.GetUtcNow();
        if (_startedAt != default)
            Session.LiveSeconds += Math.Max(0, (Session.EndedAt.Value - _startedAt).TotalSeconds);
        Save();
        Stage = MockStage.Done;
        Finished?.Invoke(Session);
    }

    private void Save()
    {
        try { _services.Store.Save(Session); }
        catch (IOException ex) { Error = "Couldn't save the practice: " + ex.Message; }
    }

    public async ValueTask DisposeAsync()
    {
        _services.Microphone.Stop();
        await _lifetime.CancelAsync().ConfigureAwait(false);
        _asking.Dispose();
        _lifetime.Dispose();
    }
}
