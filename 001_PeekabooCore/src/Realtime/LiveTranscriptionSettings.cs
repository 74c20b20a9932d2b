namespace Peekaboo.Core.Realtime;

/// <summary>
/// The live session's realtime input transcription — asking the server to write down the
/// other side of the call alongside answering.
/// </summary>
public sealed record LiveTranscriptionSettings(
    string Model,
    string? Prompt = null,
    string? Language = null,
    string Delay = "low");
