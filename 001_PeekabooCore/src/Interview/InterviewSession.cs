using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using Peekaboo.Core.Audio;
using Peekaboo.Core.OpenAI;

namespace Peekaboo.Core.Interview;

/// <summary>
/// Transcript line. <see cref="Speaker"/> decides which bubble it lands in:
/// Interviewer is the call audio, You is the mic.
/// </summary>
public sealed record TranscriptEntry(Speaker Speaker, string Text, DateTimeOffset At)
{
    public string Label => Speaker == Speaker.Interviewer ? "Interviewer" : "You";
}

/// <summary>
/// The live interview: segment → transcript → question detection → answer.
/// One worker drains an unbounded queue in order, so segments are transcribed one at a time.
/// </summary>
public sealed partial class InterviewSession : IAsyncDisposable
{
    // Interviewer fragments kept while waiting for them to add up to a question.
    public const int MaxPendingFragments = 4;

    public bool AutoAnswer { get; set; } = true;

    /// <summary>Interviewers ask in 2-3 fragments. A detected question this soon after the
    /// previous auto-answer is treated as a follow-up of the same thought, not a new one.</summary>
    public TimeSpan FollowUpWindow { get; set; } = TimeSpan.FromSeconds(8);

    private readonly Func<InterviewContext> _context;

    // TimeProvider, not the wall clock, so tests and replays are deterministic.
    private readonly TimeProvider _time;
    private readonly Task _worker;

    // Guarded by _gate. The gate protects whatever's in the lists, not the stream.
    private readonly object _gate = new();
    private readonly List<TranscriptEntry> _transcript = [];
    private readonly List<string> _pending = [];
    private readonly List<AnswerTurn> _answers = [];
    private readonly Channel<(SpeechSegment Segment, Speaker Speaker)> _queue =
        Channel.CreateUnbounded<(SpeechSegment, Speaker)>(new() { SingleReader = true });
    private readonly CancellationTokenSource _lifetime = new();

    // Busy = segments waiting or transcribing. Zero means quiet.
    private int _busy;

    private ISpeechTranscriber? _transcriber;
    private IAnswerGenerator? _generator;
    private CancellationTokenSource? _answerCts;
    /// <summary>
    /// Ids count up from one per session; Restore resets the count to the highest restored id.
    /// </summary>
    private int _nextAnswerId;
    private string? _lastAutoQuestion;
    private DateTimeOffset _lastAutoAt;
    private Task _answerTask = Task.CompletedTask;

    /// <param name="context">Evaluated per request, so editing your profile mid-call takes effect immediately.</param>
    public InterviewSession(Func<InterviewContext> context, TimeProvider? time = null)
    {
        _context = context;
        _time = time ?? TimeProvider.System;
        // Started in the constructor, so the queue is drained from the moment the session exists.
        _worker = Task.Run(WorkAsync);
    }

    public bool IsConfigured => _transcriber is not null && _generator is not null;

    public event Action<TranscriptEntry>? TranscriptAdded;
    public event Action<AnswerTurn>? AnswerStarted;
    public event Action<AnswerTurn, string>? AnswerDelta;
    public event Action<AnswerTurn>? AnswerFinished;
    public event Action<string>? ErrorOccurred;

    /// <summary>Segments waiting or transcribing (0 = idle).</summary>
    public event Action<int>? BacklogChanged;

    public IReadOnlyList<TranscriptEntry> Transcript
    {
        get { lock (_gate) { return [.. _transcript]; } }
    }

    public IReadOnlyList<AnswerTurn> Answers
    {
        get { lock (_gate) { return [.. _answers]; } }
    }

    public string PendingQuestion
    {
        get { lock (_gate) { return string.Join(' ', _pending); } }
    }

    /// <summary>
    /// The OpenAI client may arrive after the session is created; <see cref="InterviewSession"/>
    /// looks both up per request, so wiring them afterwards is all it takes.
    /// </summary>
    public void Configure(ISpeechTranscriber transcriber, IAnswerGenerator generator)
    {
        _transcriber = transcriber;
        _generator = generator;
    }

    public void Enqueue(SpeechSegment segment, Speaker speaker)
    {
        // Counted and reported before the write, so the worker can never report a segment done
        // ahead of it.
        BacklogChanged?.Invoke(Interlocked.Increment(ref _busy));
        // Unbounded by design.
        if (!_queue.Writer.TryWrite((segment, speaker)))
        {
            // After DisposeAsync completes the writer, segments are silently ignored and the
            // count taken back.
            BacklogChanged?.Invoke(Interlocked.Decrement(ref _busy));
        }
    }

    /// <summary>
    /// Transcribes one segment, appends it, and answers automatically once a question
    /// has been seen. Exposed separately from the queue for deterministic testing.
    /// </summary>
    public async Task<TranscriptEntry?> ProcessSegmentAsync(
        SpeechSegment segment, Speaker speaker, CancellationToken ct = default)
    {
        var transcriber = _transcriber
            ?? throw new InvalidOperationException("Add your OpenAI API key in Settings first.");

        // Read in the same order as appended, so the tail is the immediately preceding context.
        var rollingPrompt = PromptBuilder.BuildTranscriptionPrompt(_context(), Transcript);
        string text;
        try
        {
            text = await transcriber.TranscribeAsync(segment, rollingPrompt, ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            throw;
        }
        catch (Exception e)
        {
            ErrorOccurred?.Invoke($"Transcription failed: {e.Message}");
            return null;
        }

        return AddTranscript(speaker, text);
    }

    public TranscriptEntry? AddTranscript(Speaker speaker, string text)
    {
        // Trimmed before the noise test and before storing, so whitespace-only text counts as
        // noise.
        text = (text ?? "").Trim();
        if (IsNoise(text))
        {
            return null;
        }

        var entry = new TranscriptEntry(speaker, text, _time.GetUtcNow());
        string? questionToAnswer = null;

        lock (_gate)
        {
            // The mic catches the speakers too, and a sentence straight off the
            // call gets heard twice. If this already arrived from the other side, it's the echo.
            if (speaker == Speaker.You && IsEcho(entry))
            {
                return null;
            }

            _transcript.Add(entry);

            if (speaker == Speaker.Interviewer)
            {
                _pending.Add(text);
                // Keeps only the newest fragments, so an interviewer's long monologue can't grow
                // the combined question without limit.
                while (_pending.Count > MaxPendingFragments)
                {
                    _pending.RemoveAt(0);
                }

                var combined = string.Join(' ', _pending);
                if (AutoAnswer && QuestionDetector.LooksLikeQuestion(combined))
                {
                    // A question right after an auto-answered one is part of the same thought.
                    questionToAnswer = _lastAutoQuestion is not null
                        && entry.At - _lastAutoAt <= FollowUpWindow
                        ? _lastAutoQuestion + " " + combined
                        : combined;
                    _lastAutoQuestion = questionToAnswer;
                    _lastAutoAt = entry.At;
                    // Cleared so the next question starts from fresh fragments instead of
                    // re-detecting this one.
                    _pending.Clear();
                }
            }
            else if (WordCount(text) >= 4)
            {
                // You speaking substantially means the interviewer's turn is over.
                _pending.Clear();
                _lastAutoQuestion = null;
            }
        }

        TranscriptAdded?.Invoke(entry);

        if (questionToAnswer is not null)
        {
            // Fire-and-forget; the answer runs outside the lock and reports failures through
            // ErrorOccurred.
            _ = AnswerAsync(questionToAnswer, AnswerKind.Auto);
        }

        return entry;
    }

    /// <param name="question">Explicit question, or null to answer whatever is pending.</param>
    public Task AnswerAsync(string? question = null, AnswerKind kind = AnswerKind.Manual)
        => StartAnswer(question, kind, null);

    /// <summary>
    /// Answers what's on screen. The image rides along as one user turn at the end;
    /// the transcript before it is unchanged, so the model still knows what call this is.
    /// </summary>
    public Task AnswerScreenAsync(string imageDataUrl, string? note = null)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(imageDataUrl);
        // The default wording is only the turn's label; the note itself, possibly null, goes to
        // BuildScreenInput.
        var ask = string.IsNullOrWhiteSpace(note) ? "What's on my screen?" : note.Trim();
        return StartAnswer(ask, AnswerKind.Screenshot,
            transcript => PromptBuilder.BuildScreenInput(transcript, imageDataUrl, note));
    }

    private Task StartAnswer(string? question, AnswerKind kind,
        Func<IReadOnlyList<TranscriptEntry>, IReadOnlyList<ChatMessage>>? input)
    {
        var generator = _generator;
        if (generator is null)
        {
            ErrorOccurred?.Invoke("Add your OpenAI API key in Settings first.");
            return Task.CompletedTask;
        }

        List<TranscriptEntry> transcript;
        AnswerTurn? turn;
        CancellationTokenSource cts, previous;

        lock (_gate)
        {
            // Taking the pending fragments consumes them, so a later auto-detection won't answer
            // the same text again.
            if (string.IsNullOrWhiteSpace(question))
            {
                // No explicit question → answer what's pending, else the last interviewer line.
                question = _pending.Count > 0
                    ? string.Join(' ', _pending)
                    : _transcript.LastOrDefault(e => e.Speaker == Speaker.Interviewer)?.Text
                        ?? _transcript.LastOrDefault()?.Text;
                _pending.Clear();
            }

            if (string.IsNullOrWhiteSpace(question))
            {
                transcript = [];
                turn = null;
                // Never read, because turn is null on this path and the method returns before
                // using them.
                cts = null!; previous = null!;
            }
            else
            {
                transcript = [.. _transcript];
                // Captured and swapped under the lock so that two answers started together each
                // cancel exactly one predecessor.
                previous = _answerCts!;
                // Linked to lifetime, so disposing the session stops a stream still resolving.
                cts = CancellationTokenSource.CreateLinkedTokenSource(_lifetime.Token);
                _answerCts = cts;
                turn = new AnswerTurn(++_nextAnswerId, question.Trim(), _time.GetUtcNow(), kind);
                _answers.Add(turn);
            }
        }

        if (turn is null)
        {
            ErrorOccurred?.Invoke("Nothing to answer yet: no question has been heard.");
            return Task.CompletedTask;
        }

        // Cancelled outside the lock; only one answer streams at a time, and starting a new one
        // ends the old.
        SafeCancel(previous);
        var task = RunAnswerAsync(generator, turn, transcript, cts, input);
        // Recorded so DisposeAsync can await the latest answer stream.
        lock (_gate)
        {
            _answerTask = task;
        }

        return task;
    }

    public void CancelAnswer()
    {
        CancellationTokenSource? cts;
        lock (_gate)
        {
            cts = _answerCts;
        }
        SafeCancel(cts);
    }

    private static void SafeCancel(CancellationTokenSource? cts)
    {
        try
        {
            cts?.Cancel();
        }
        catch (ObjectDisposedException)
        {
            // A stream that just finished can race its own cleanup by an instant.
        }
    }

    /// <summary>Replaces transcript and answers wholesale, e.g. to resume a saved call.</summary>
    public void Restore(IEnumerable<TranscriptEntry> transcript, IEnumerable<AnswerTurn> answers)
    {
        CancelAnswer();
        lock (_gate)
        {
            _transcript.Clear();
            _transcript.AddRange(transcript);
            _answers.Clear();
            _answers.AddRange(answers);
            // Continues numbering after the highest restored id so new turns never reuse an id.
            _nextAnswerId = _answers.Count == 0 ? 0 : _answers.Max(a => a.Id);
            _pending.Clear();
            _lastAutoQuestion = null;
        }
    }

    public void Clear()
    {
        CancelAnswer();

        lock (_gate)
        {
            _transcript.Clear();
            _pending.Clear();
            _lastAutoQuestion = null;
            _answers.Clear();
        }
    }

    public async ValueTask DisposeAsync()
    {
        // Stops new segments first, then cancels, so the worker exits instead of waiting on an
        // open queue.
        _queue.Writer.TryComplete();
        await _lifetime.CancelAsync().ConfigureAwait(false);

        try
        {
            await _worker.ConfigureAwait(false);
            // Waited on too, so no answer stream outlives the session.
            Task inFlight;
            lock (_gate)
            {
                inFlight = _answerTask;
            }

            await inFlight.ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is expected on shutdown.
        }

        // Disposed last, after the worker and the answer task have stopped using the token.
        _lifetime.Dispose();
    }

    private async Task RunAnswerAsync(IAnswerGenerator generator, AnswerTurn turn,
        List<TranscriptEntry> transcript, CancellationTokenSource cts,
        Func<IReadOnlyList<TranscriptEntry>, IReadOnlyList<ChatMessage>>? buildInput)
    {
        var ct = cts.Token;
        var clock = Stopwatch.StartNew();
        AnswerStarted?.Invoke(turn);

        try
        {
            var instructions = PromptBuilder.BuildInstructions(_context());
            // The screenshot path supplies its own input: an image is a user turn, not text.
            var input = buildInput?.Invoke(transcript)
                ?? PromptBuilder.BuildInput(transcript, turn.Question);

            var tokens = generator.StreamAsync(instructions, input, ct).ConfigureAwait(false).GetAsyncEnumerator();
            Exception? streamError = null;
            try
            {
                // The enumerator is driven by hand rather than with await foreach so a stream
                // error can be held until disposal has finished.
                while (await tokens.MoveNextAsync())
                {
                    // Checked per token too, in case the generator ignores the token while
                    // yielding.
                    ct.ThrowIfCancellationRequested();
                    var token = tokens.Current;

                    // Set only on the first token; later tokens leave the measured latency
                    // unchanged.
                    turn.FirstTokenLatency ??= clock.Elapsed;
                    turn.Append(token);
                    AnswerDelta?.Invoke(turn, token);
                }
            }
            catch (Exception e)
            {
                streamError = e;
            }

            await tokens.DisposeAsync();

            // Rethrown here rather than at the loop, so disposal actually ran first.
            if (streamError is not null)
            {
                ExceptionDispatchInfo.Capture(streamError).Throw();
            }

            turn.State = AnswerState.Done;
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            turn.State = AnswerState.Cancelled;
        }
        catch (Exception e)
        {
            turn.State = AnswerState.Failed;
            turn.Error = e.Message;
            ErrorOccurred?.Invoke($"Answer failed: {e.Message}");
        }
        finally
        {
            lock (_gate)
            {
                // A newer answer may already own _answerCts; only clear it if it is still ours.
                if (ReferenceEquals(_answerCts, cts))
                {
                    _answerCts = null;
                }
            }

            cts.Dispose();
        }

        // Raised after the finally block, so the turn is in its final state and the source is
        // disposed before listeners run.
        AnswerFinished?.Invoke(turn);
    }

    private async Task WorkAsync()
    {
        var ct = _lifetime.Token;
        try
        {
            await foreach (var item in _queue.Reader.ReadAllAsync(ct).ConfigureAwait(false))
            {
                try
                {
                    // Segments that arrive before Configure are dropped with an error rather than
                    // kept for later.
                    if (_transcriber is null)
                    {
                        ErrorOccurred?.Invoke("Add your OpenAI API key in Settings first.");
                        continue;
                    }

                    await ProcessSegmentAsync(item.Segment, item.Speaker, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception e)
                {
                    ErrorOccurred?.Invoke(e.Message);
                }
                finally
                {
                    // Runs for every dequeued segment, including skipped and failed ones, so the
                    // count reaches zero once the queue drains.
                    BacklogChanged?.Invoke(Interlocked.Decrement(ref _busy));
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Disposed while the queue was still draining: not an error.
        }
    }

    /// <summary>
    /// Empty lines and the stock phrases a transcriber produces on near-silence,
    /// compared after lower-casing and stripping punctuation.
    /// </summary>
    internal static bool IsNoise(string text)
    {
        // Punctuation becomes spaces before collapsing, so "Thank you!" and "thank   you." both
        // normalize to "thank you". A line of only punctuation normalizes to the empty entry and
        // is dropped.
        var normalized = Spaces().Replace(NonWord().Replace(text.ToLowerInvariant(), " "), " ").Trim();
        return NoisePhrases.Contains(normalized);
    }

    private static readonly TimeSpan EchoWindow = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Exact decoder hallucinations on near-silence. Real speech never matches these,
    /// which is what separates this from the content-overlap echo test below.
    /// </summary>
    private static readonly HashSet<string> NoisePhrases = new(StringComparer.OrdinalIgnoreCase)
    {
        "", "you", "thank you", "thanks", "thank you very much", "thanks for watching",
        "thank you for watching", "bye", "bye bye", "please subscribe",
        "subtitles by the amara org community", "music", "applause", "silence", "blank audio",
    };

    /// <summary>
    /// At least 70% (and at least three) of a You line's words appearing in an Interviewer
    /// line within the echo window before it.
    /// </summary>
    private bool IsEcho(TranscriptEntry mine)
    {
        var words = WordSet(mine.Text);
        if (words.Count < 3)
        {
            return false;
        }

        // Walks newest to oldest so it can stop at the first entry older than the echo window;
        // assumes the transcript is appended in time order.
        for (var i = _transcript.Count - 1; i >= 0; i--)
        {
            var other = _transcript[i];
            if (mine.At - other.At > EchoWindow)
            {
                break;
            }

            if (other.Speaker != Speaker.Interviewer)
            {
                continue;
            }

            var theirs = WordSet(other.Text);
            var shared = words.Count(theirs.Contains);
            // Needs at least 70% of this line's distinct words, rounded up, and never fewer than
            // three. A 10-word line needs 7 shared words, a 4-word line needs 3.
            if (shared >= Math.Max(3, (int)Math.Ceiling(words.Count * 0.7)))
            {
                return true;
            }
        }

        return false;
    }

    private static HashSet<string> WordSet(string text)
        => NonWord().Replace(text.ToLowerInvariant(), " ")
            .Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .ToHashSet();

    private static int WordCount(string text)
        => text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;

    /// <summary>
    /// Keeps letters, marks and digits of every script, so speech in any language survives. The
    /// apostrophe is kept so contractions stay one word.
    /// </summary>
    [GeneratedRegex(@"[^\p{L}\p{M}\p{N}' ]+")]
    private static partial Regex NonWord();
    [GeneratedRegex(@"\s+")]
    private static partial Regex Spaces();
}
