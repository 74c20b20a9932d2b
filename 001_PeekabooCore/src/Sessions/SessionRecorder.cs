using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;

namespace Peekaboo.Core.Sessions;

/// <summary>
/// The interview the UI is running, bound to a session record. The engine produces the
/// transcript and answers; this class writes both into the session the user chose to start
/// and keeps the session's live clock.
///
/// A meeting with no setup at all — "Quick session" — is <see cref="BeginQuick"/>.
/// </summary>
public sealed class SessionRecorder
{
    private InterviewSession _engine;
    private SessionStore? _store;
    private LibraryStore? _library;
    private readonly TimeProvider _time;
    /// <summary>
    /// Answer id to the model that wrote it; answers with no entry take the fallback model when
    /// captured.
    /// </summary>
    private readonly Dictionary<int, string> _models = new();
    /// <summary>
    /// Start of the stretch running now; null while the clock is stopped.
    /// </summary>
    private DateTimeOffset? _liveSince;

    public SessionRecorder(InterviewSession engine, SessionStore? store, LibraryStore? library, TimeProvider? time = null)
    {
        _engine = engine;
        _store = store;
        _library = library;
        _time = time ?? TimeProvider.System;
    }

    public CallSession? Current { get; private set; }
    public InterviewContext? Context { get; private set; }

    /// <summary><see langword="true"/> while the current session is live.</summary>
    /// <remarks>
    /// The state answers this for sessions started through both <see cref="Begin"/> and
    /// <see cref="BeginQuick"/>.
    /// </remarks>
    public bool IsLive => Current?.State == SessionState.Live;

    public bool CanSave => _store is not null;

    /// <summary>
    /// The clock as the transcript reads it: the banked live time plus the stretch running now.
    /// </summary>
    public TimeSpan Elapsed
    {
        get
        {
            var banked = Current?.LiveSeconds ?? 0;
            // Clamped at zero so a clock that moved backwards never shows negative time.
            return TimeSpan.FromSeconds(Math.Max(0,
                banked + (_liveSince is { } since ? (_time.GetUtcNow() - since).TotalSeconds : 0)));
        }
    }

    public void Begin(CallSession session)
    {
        Context = SessionContext.Build(session, _library);

        // Reloads a saved session into the engine so resuming continues its transcript and
        // answers.
        _engine.Restore(
            session.Transcript.Select(l => l.ToEntry()),
            session.Answers.Select(a => a.ToTurn()));

        // Models from another session must not leak into this one's answers.
        _models.Clear();
        foreach (var a in session.Answers) _models[a.Id] = a.Model;

        // The first start is kept; the live clock runs from now.
        session.State = SessionState.Live;
        // Runs on a resumed session too: the first start is kept, EndedAt is cleared and only the
        // new stretch is timed.
        session.StartedAt ??= _time.GetUtcNow();
        session.EndedAt = null;
        _liveSince = _time.GetUtcNow();
        Current = session;
    }

    /// <summary>
    /// Start a meeting with nothing prepared: the most recent session's resume when there is one,
    /// else the first resume in the library.
    /// </summary>
    public CallSession BeginQuick(string language, AnswerLength length)
    {
        // LoadAll returns newest first, so the first entry is the most recent session.
        var previous = _store?.LoadAll() is { Count: > 0 } runs ? runs[0] : null;
        var resumes = _library?.Of(LibraryKind.Resume) ?? [];

        var session = new CallSession
        {
            Role = "Quick session",
            ResumeId = previous?.ResumeId ?? (resumes.Count > 0 ? resumes[0].Id : null),
            Language = language,
            Length = length,
        };

        Context = SessionContext.Build(session, _library);
        // A quick session starts empty: nothing of the last call carries over.
        _engine.Restore([], []);
        _models.Clear();

        session.State = SessionState.Live;
        session.StartedAt = _time.GetUtcNow();
        // Uses the same instant as StartedAt so the clock and the start agree.
        _liveSince = session.StartedAt;
        Current = session;
        return session;
    }

    /// <summary>Close out the live session and stop the clock. Returns null when nothing was live.</summary>
    public CallSession? End(string fallbackModel)
    {
        if (Current is not { } session) return null;

        // Banks the running stretch before the state changes; a negative span adds nothing.
        if (_liveSince is { } since)
            session.LiveSeconds += Math.Max(0, (_time.GetUtcNow() - since).TotalSeconds);
        _liveSince = null;

        session.State = SessionState.Ended;
        session.EndedAt = _time.GetUtcNow();

        // Captured after Ended is set, so a later Save will not overwrite the captured transcript
        // with the engine's.
        Capture(session, fallbackModel);
        return session;
    }

    /// <summary>Set how the next answer is shaped.</summary>
    public void SetLength(AnswerLength length)
    {
        if (Current is not CallSession session) return;
        session.Length = length;
        // Kept in step so the next answer uses the new length.
        if (Context is not null) Context = Context with { Length = length };
    }

    /// <summary>Remember which model wrote an answer.</summary>
    public void NoteModel(int answerId, string model) => _models[answerId] = model;
    public string ModelFor(int answerId, string fallback) =>
        _models.GetValueOrDefault(answerId, fallback);

    /// <summary>
    /// Write the session to disk. While the session is live, transcript and answers are
    /// refreshed from this run first.
    /// </summary>
    public void Save(string fallbackModel)
    {
        // Does nothing when there is no session or the recorder was built without a store.
        if (Current is not { } session || _store is null) return;

        if (session.State == SessionState.Live) Capture(session, fallbackModel);

        _store.Save(session);
    }

    private void Capture(CallSession session, string fallbackModel)
    {
        // Replaces the lists rather than mutating them, which keeps shallow copies from seeing
        // changes.
        session.Transcript = _engine.Transcript.Select(SessionLine.From).ToList();
        // Answers with no text yet are left out of the record.
        session.Answers = _engine.Answers
            .Where(a => a.Text.Length > 0)
            .Select(a => SessionAnswer.From(a, ModelFor(a.Id, fallbackModel)))
            .ToList();
    }
}
