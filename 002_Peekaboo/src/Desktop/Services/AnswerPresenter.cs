using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Peekaboo.Core.Interview;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Renders the latest answer into one <see cref="RichTextBox"/>, coalescing updates and
/// keeping the reader's position while the answer stays the same.
/// </summary>
public sealed class AnswerPresenter
{
    /// <summary>
    /// Pulls markdown through a 50 ms render-priority timer, so a burst of Update calls produces
    /// one render of the latest text.
    /// </summary>
    readonly RichTextBox _box;
    readonly MarkdownTheme _theme;
    readonly FlowDocument _doc = new();
    readonly DispatcherTimer _timer = new(DispatcherPriority.Render)
    {
        Interval = TimeSpan.FromMilliseconds(50),
    };
    string _markdown = "";
    string _key = "";
    /// <summary>
    /// The key of what the document currently shows; comparing it with _key decides whether the
    /// scroll position is kept.
    /// </summary>
    string _renderedKey = "";

    public AnswerPresenter(RichTextBox box, MarkdownTheme theme)
    {
        _box = box;
        _theme = theme;
        box.Document = _doc;
        _timer.Tick += (_, _) => Render();
    }

    public void Update(string markdown, string key)
    {
        // Only the latest markdown and key survive until the tick; earlier ones are dropped.
        _markdown = markdown;
        _key = key;
        if (!_timer.IsEnabled)
        {
            _timer.Start();
        }
    }

    void Render()
    {
        // Stopping a timer from its own callback is safe; the next Update starts it again.
        _timer.Stop();

        var viewer = _box.Template?.FindName("PART_ContentHost", _box) as ScrollViewer;
        // The same key means the same answer being refined, so the reader stays where they were; a
        // new key starts at the top.
        var offset = string.Equals(_renderedKey, _key, StringComparison.Ordinal)
            ? viewer?.VerticalOffset ?? 0
            : 0;

        MarkdownRenderer.Render(_doc, _markdown, _theme);
        _renderedKey = _key;
        // Rendering rebuilds the document, so the offset taken beforehand is restored afterwards.
        viewer?.ScrollToVerticalOffset(offset);
    }
}
