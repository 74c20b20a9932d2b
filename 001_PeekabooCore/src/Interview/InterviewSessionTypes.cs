using Peekaboo.Core.OpenAI;

namespace Peekaboo.Core.Interview;

/// <summary>What prompted a generated answer.</summary>
public enum AnswerKind
{
    Auto,
    Manual,
    Chat,
    Screenshot,
}

/// <summary>Requested depth of an answer. Picked per-ask so it can change mid-interview.</summary>
public enum AnswerLength
{
    /// <summary>
    /// Ordered from the shortest answer to the most detailed.
    /// </summary>
    Short,
    Medium,
    Detailed,
}

/// <summary>
/// Runs the interview buffer through a model and streams the answer back piece by piece.
/// </summary>
public interface IAnswerGenerator
{
    /// <summary>
    /// Yields the answer in successive text pieces. Cancelling ct stops the stream.
    /// </summary>
    IAsyncEnumerable<string> StreamAsync(
        string instructions,
        IReadOnlyList<ChatMessage> input,
        CancellationToken ct);
}

/// <summary>
/// Turns a captured stretch of speech into text. Separate from IAnswerGenerator because detection runs
/// continuously on every turn.
/// </summary>
public interface ISpeechTranscriber
{
    /// <summary>
    /// The prompt travels with every segment, separately from the audio.
    /// </summary>
    Task<string> TranscribeAsync(Audio.SpeechSegment segment, string prompt, CancellationToken ct);
}

/// <summary>Lifecycle of one answer, which the UI binds for Regenerate/StopWriting/Save.</summary>
public enum AnswerState
{
    Streaming,
    Done,
    Cancelled,
    Failed
}
