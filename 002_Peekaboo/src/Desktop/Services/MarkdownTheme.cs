using System.Windows;
using System.Windows.Media;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// The brushes, text size and font a markdown view is drawn with. One instance per surface, so a pane and
/// the note editor can carry different text sizes without touching each other.
/// </summary>
public sealed record MarkdownTheme(Brush Text, Brush Muted, Brush CodeBackground, Brush CodeText, Brush Accent, double FontSize, FontFamily? Font = null)
{
    /// <summary>The interface's own body face, falling back to Body when the resource is missing.</summary>
    public static FontFamily AppFont(string key = "LFont")
        => Application.Current?.TryFindResource(key) as FontFamily ?? Body;

    /// <summary>
    /// Comma-separated names act as a fallback chain; the first installed family is used.
    /// </summary>
    public static readonly FontFamily Body = new("Segoe UI Variable Text, Segoe UI");
    public static readonly FontFamily Code = new("Cascadia Mono, Consolas");
}
