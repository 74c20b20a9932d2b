using System.Text.Json.Serialization;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;

namespace Peekaboo.Core.Sessions;

/// <summary>
/// One interview, remembered — the setup you made it from, and everything it contained:
/// the transcript, every answer peekaboo gave and which model wrote it, and what you typed yourself.
/// </summary>
public sealed class CallSession
{
    /// <summary>
    /// Twelve hex characters of a fresh GUID, so the id passes the store's file-name check and
    /// names its JSON file.
    /// </summary>
    public string Id { get; set; } = NewId();

    public string Company { get; set; } = "";
    public string Role { get; set; } = "";
    public SessionMode Mode { get; set; }
    public string? ResumeId { get; set; }
    public List<string> DocumentIds { get; set; } = new();
    public string JobDescription { get; set; } = "";
    public string JobPostingUrl { get; set; } = "";
    public string ExtraInstructions { get; set; } = "";
    public string Language { get; set; } = "auto";
    public AnswerLength Length { get; set; } = AnswerLength.Medium;
    public bool SaveTranscript { get; set; } = true;

    /// <summary>
    /// What a sidebar row shows as its name: the company, else the role, else "Untitled session".
    /// </summary>
    [JsonIgnore] public string Title { get => Company.Trim() is { Length: > 0 } company ? company : Role.Trim() is { Length: > 0 } role ? role : "Untitled session"; }

    /// <summary>
    /// Empty when the title already falls back to the role, so the role is never shown twice.
    /// </summary>
    [JsonIgnore]
    public string Subtitle
    {
        get => Company.Trim().Length > 0 ? Role.Trim() : "";
    }
    public DateTimeOffset CreatedAt { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>When the meeting started, if it did. Null means the session never got that far.</summary>
    public DateTimeOffset? StartedAt { get; set; }
    public DateTimeOffset? EndedAt { get; set; }

    /// <summary>How long the meeting was actually running across every period it was live.</summary>
    public double LiveSeconds { get; set; }

    /// <remarks>
    /// Sessions saved without a state read as "Ready"; <see cref="SessionRecorder.Begin"/> and
    /// <see cref="SessionRecorder.BeginQuick"/> write <see cref="SessionState.Live"/>.
    /// </remarks>
    public SessionState State { get; set; } = SessionState.Ready;

    /// <summary>
    /// Ready counts as active too: only an ended session is not.
    /// </summary>
    [JsonIgnore]
    public bool IsActive => State != SessionState.Ended;

    /// <summary>The span referred to by <see cref="LiveSeconds"/>, as a whole.</summary>
    [JsonIgnore] public TimeSpan Duration => TimeSpan.FromSeconds(LiveSeconds);

    /// <summary>When the notes were last written.</summary>
    public DateTimeOffset? NotesAt { get; set; }

    /// <summary>What was said during the meeting.</summary>
    public List<SessionLine> Transcript { get; set; } = new();

    /// <summary>Every answer written during the meeting.</summary>
    public List<SessionAnswer> Answers { get; set; } = new();

    /// <summary>What you want to be able to say back in the next round. Free text; fills the view.</summary>
    public string Notes { get; set; } = "";

    /// <summary>Every question you asked, in order, and what peekaboo said back.</summary>
    public List<SessionChat> Chat { get; set; } = new();

    /// <summary>
    /// Shares the lists with the original; callers must replace a list, never mutate it, or the
    /// original changes as well.
    /// </summary>
    internal CallSession ShallowCopy() => (CallSession)MemberwiseClone();

    /// <summary>A short random id, safe to use as a file name.</summary>
    public static string NewId() => Guid.NewGuid().ToString("N")[..12];

    /// <summary>
    /// A fresh session from the same setup: new id and creation time, no transcript, answers, notes
    /// or state, and its own copy of the document ids.
    /// </summary>
    public CallSession CopySetup() => new()
    {
        Company = Company,
        Role = Role,
        Mode = Mode,
        ResumeId = ResumeId,
        DocumentIds = DocumentIds.ToList(),
        JobDescription = JobDescription,
        JobPostingUrl = JobPostingUrl,
        ExtraInstructions = ExtraInstructions,
        Language = Language,
        Length = Length,
        SaveTranscript = SaveTranscript,
    };

    /// <summary>A short label for a length of time: hours and minutes, minutes and seconds, seconds, or a dash for none.</summary>
    public static string FormatDuration(TimeSpan d)
    {
        // Zero and negative spans both read as a dash.
        if (d <= TimeSpan.Zero) return "—";
        // Whole hours, then the minutes within the hour, so 5400 seconds reads "1h 30m".
        if (d.TotalHours >= 1) return $"{(int)d.TotalHours}h {d.Minutes:00}m";
        // Whole minutes, then the seconds within the minute, so 75 seconds reads "1m 15s".
        if (d.TotalMinutes >= 1) return $"{(int)d.TotalMinutes}m {d.Seconds:00}s";
        return $"{d.Seconds}s";
    }
}

/// <summary>
/// One line of what was said, as stored with the session.
/// </summary>
public sealed record SessionLine(Speaker Speaker, string Text, DateTimeOffset At)
{
    public TranscriptEntry ToEntry() => new(Speaker, Text, At);
    public static SessionLine From(TranscriptEntry e) => new(e.Speaker, e.Text, e.At);
}

/// <summary>One answer turn, with the model that wrote it.</summary>
public sealed class SessionAnswer
{
    public int Id { get; set; }
    public string Question { get; set; } = "";
    public string Text { get; set; } = "";
    public string Model { get; set; } = "";
    public AnswerKind Kind { get; set; }
    public DateTimeOffset At { get; set; }

    /// <summary>Milliseconds from request to first token; null when the model produced none.</summary>
    public int? FirstWordsMs { get; set; }
    /// <summary>
    /// Copied straight from the answer turn and back again.
    /// </summary>
    public int Feedback { get; set; }

    public static SessionAnswer From(AnswerTurn t, string model) => new()
    {
        Id = t.Id,
        Question = t.Question,
        Text = t.Text,
        Kind = t.Kind,
        At = t.StartedAt,
        Model = model,
        FirstWordsMs = t.FirstTokenLatency is { } l ? (int)l.TotalMilliseconds : null,
        Feedback = t.Feedback,
    };

    /// <summary>
    /// The model is not passed back; the recorder keeps it separately by answer id.
    /// </summary>
    public AnswerTurn ToTurn() => AnswerTurn.Restore(Id, Question, At, Text, Kind, Feedback);
}
