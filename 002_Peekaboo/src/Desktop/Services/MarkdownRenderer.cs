using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Draws the markdown subset the prompts ask for into a <see cref="FlowDocument"/>: paragraphs,
/// # to ### headings, "- " bullets, **bold**, `inline code`, ``` fences and [links](https://…).
/// Every call rebuilds the whole document.
/// </summary>
public static partial class MarkdownRenderer
{
    public static void Render(FlowDocument doc, string markdown, MarkdownTheme theme)
    {
        doc.Blocks.Clear();
        doc.FontFamily = theme.Font ?? MarkdownTheme.Body;
        doc.FontSize = theme.FontSize;
        doc.Foreground = theme.Text;
        doc.PagePadding = new Thickness(0);

        var lines = markdown.Replace("\r\n", "\n").Split('\n');
        var paragraph = new List<string>();
        List? bullets = null;

        void EndParagraph()
        {
            if (paragraph.Count > 0) doc.Blocks.Add(Para(string.Join(" ", paragraph), theme));
            paragraph.Clear();
        }

        for (int i = 0; i < lines.Length; i++)
        {
            var line = lines[i].TrimEnd();
            var trimmed = line.TrimStart();
            if (trimmed.StartsWith("```"))
            {
                EndParagraph();
                bullets = null;
                // The fence runs to the closing ``` or the end of the text (still streaming).
                var code = new List<string>();
                while (++i < lines.Length && !lines[i].TrimStart().StartsWith("```")) code.Add(lines[i]);
                doc.Blocks.Add(new Paragraph(new Run(string.Join("\n", code)))
                {
                    FontFamily = MarkdownTheme.Code,
                    Background = theme.CodeBackground,
                    Foreground = theme.CodeText,
                    Padding = new Thickness(8, 6, 8, 6),
                });
            }
            else if (trimmed.Length == 0)
            {
                EndParagraph();
                bullets = null;
            }
            else if (trimmed.StartsWith('#'))
            {
                EndParagraph();
                bullets = null;
                var level = trimmed.TakeWhile(c => c == '#').Count();
                var heading = Para(trimmed[level..].Trim(), theme);
                heading.FontWeight = FontWeights.SemiBold;
                heading.FontSize = theme.FontSize * (level == 1 ? 1.3 : level == 2 ? 1.15 : 1.05);
                heading.Margin = new Thickness(0, 6, 0, 2);
                doc.Blocks.Add(heading);
            }
            else if (trimmed.StartsWith("- ") || trimmed.StartsWith("* "))
            {
                EndParagraph();
                if (bullets is null)
                {
                    bullets = new List { MarkerStyle = TextMarkerStyle.Disc, Margin = new Thickness(0, 0, 0, 6), Padding = new Thickness(18, 0, 0, 0) };
                    doc.Blocks.Add(bullets);
                }
                var item = Para(trimmed[2..].Trim(), theme);
                item.Margin = new Thickness(0);
                bullets.ListItems.Add(new ListItem(item));
            }
            else
            {
                bullets = null;
                paragraph.Add(trimmed);
            }
        }
        EndParagraph();
    }

    static Paragraph Para(string text, MarkdownTheme theme)
    {
        var paragraph = new Paragraph { Margin = new Thickness(0, 0, 0, 8) };
        paragraph.Inlines.AddRange(Inlines(text, theme));
        return paragraph;
    }

    [GeneratedRegex(@"\*\*(.+?)\*\*|`([^`]+)`|\[([^\]]+)\]\((https://[^)\s]+)\)")]
    private static partial Regex InlinePattern();

    static IEnumerable<Inline> Inlines(string text, MarkdownTheme theme)
    {
        int at = 0;
        foreach (Match m in InlinePattern().Matches(text))
        {
            if (m.Index > at) yield return new Run(text[at..m.Index]);
            if (m.Groups[1].Success)
                yield return new Bold(new Run(m.Groups[1].Value));
            else if (m.Groups[2].Success)
                yield return new Run(m.Groups[2].Value) { FontFamily = MarkdownTheme.Code, Background = theme.CodeBackground, Foreground = theme.CodeText };
            else if (!Uri.TryCreate(m.Groups[4].Value, UriKind.Absolute, out var uri))
                yield return new Run(m.Groups[3].Value);
            else
            {
                var link = new Hyperlink(new Run(m.Groups[3].Value)) { NavigateUri = uri, Foreground = theme.Accent };
                link.RequestNavigate += (_, e) => SessionExport.OpenHttps(e.Uri.AbsoluteUri);
                yield return link;
            }
            at = m.Index + m.Length;
        }
        if (at < text.Length) yield return new Run(text[at..]);
    }
}
