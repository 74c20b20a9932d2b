/*
 * Two positional records with value equality hold speaker, text and flag data.
 */
namespace Peekaboo.Desktop.ViewModels;

public sealed record TranscriptLine(string Speaker, string Text, string Time, bool IsInterviewer);

/// <summary>
/// IsPartial is false unless a caller passes it.
/// </summary>
public sealed record LiveChip(string Text, bool IsYou, bool IsPartial = false);
