namespace Peekaboo.Core.Interview;

/// <summary>
/// One streamed answer. <see cref="Append"/> runs on the worker thread while the UI reads
/// <see cref="Text"/>, so the text is guarded by a lock.
/// </summary>
public sealed class AnswerTurn
{
    private readonly object _gate = new();
    private readonly System.Text.StringBuilder _text = new();

    public AnswerTurn(int id, string question, DateTimeOffset startedAt, AnswerKind kind)
    {
        Id = id;
        Question = question;
        StartedAt = startedAt;
        Kind = kind;
    }

    public int Id { get; }
    public string Question { get; }
    public DateTimeOffset StartedAt { get; }
    public AnswerKind Kind { get; }

    public string Text
    {
        get { lock (_gate) { return _text.ToString(); } }
    }

    public AnswerState State { get; set; } = AnswerState.Streaming;
    public string? Error { get; set; }
    public TimeSpan? FirstTokenLatency { get; set; }

    /// <summary>-1 thumbs down, 0 none, +1 thumbs up.</summary>
    public int Feedback { get; set; }

    public void Append(string delta)
    {
        lock (_gate) { _text.Append(delta); }
    }

    /// <summary>A finished turn read back from a saved session.</summary>
    public static AnswerTurn Restore(int id, string question, DateTimeOffset at, string text, AnswerKind kind, int feedback)
    {
        var turn = new AnswerTurn(id, question, at, kind) { State = AnswerState.Done, Feedback = feedback };
        turn.Append(text);
        return turn;
    }
}
