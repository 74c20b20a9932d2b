using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.Controls;

/// <summary>
/// Read-only rich-text view that renders Peekaboo's markdown subset (notes,
/// ask-AI answers) with selection and copy intact. A RichTextBox strips its
/// own chrome through a template override, so the bubble behind it stays the
/// single visible surface while text, links, and selection keep working.
/// </summary>
public sealed class MarkdownView : RichTextBox
{
    /// <summary>
    /// Any change to the markdown source re-renders the whole document; there is no incremental
    /// update.
    /// </summary>
    public static readonly DependencyProperty MarkdownProperty =
        DependencyProperty.Register(nameof(Markdown), typeof(string), typeof(MarkdownView),
            new PropertyMetadata("", (d, _) => ((MarkdownView)d).Render()));

    /// <summary>
    /// Changing the size also re-renders, since the size is applied through the palette rather than
    /// by setting the document's own font size.
    /// </summary>
    public static readonly DependencyProperty TextSizeProperty =
        DependencyProperty.Register(nameof(TextSize), typeof(double), typeof(MarkdownView),
            new PropertyMetadata(14.5, (d, _) => ((MarkdownView)d).Render()));

    public string Markdown
    {
        get => (string)GetValue(MarkdownProperty);
        set => SetValue(MarkdownProperty, value);
    }

    public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }

    // Baseline palette. Per-surface tints (for example warm-ink in the
    // drafting studio) flow through the enclosing scope's resource values,
    // so a tinted studio re-renders its own bubbles without this control
    // knowing the theme details.
    private static readonly MarkdownTheme Fallback = new(
        Brush("#FF141311"), Brush("#FF76716A"), Brush("#FFF3F1EC"),
        Brush("#FF2A2824"), Brush("#FF141311"), 14.5, null);

    public MarkdownView()
    {
        IsReadOnly = true;
        IsDocumentEnabled = true;
        BorderThickness = new Thickness(0);
        Background = System.Windows.Media.Brushes.Transparent;
        Padding = new Thickness(0);
        CaretBrush = System.Windows.Media.Brushes.Transparent;
        VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        Focusable = true;
        Template = BuildTemplate();
        Document = new FlowDocument();
        // Renders once at construction so the view has content before it is loaded; resource
        // lookups may still miss here and use the fallback brushes.
        Render();

        // Follow the app theme live. Markdown views live inside many app
        // surfaces, so theme changes re-render the document to repaint
        // links, code, muted text, and document palette brushes.
        Loaded += (_, _) =>
        {
            AppTheme.Changed += OnThemeChanged;
            Render();
        };
        Unloaded += (_, _) => AppTheme.Changed -= OnThemeChanged;
    }

    private void OnThemeChanged(object? sender, EventArgs e) => Render();

    private void Render()
    {
        MarkdownRenderer.Render(
            Document,
            Markdown ?? "",
            Palette() with { FontSize = TextSize, Font = MarkdownTheme.AppFont("LFont") });
    }

    private MarkdownTheme Palette()
    {
        Brush Find(string key, Brush fallback) =>
            TryFindResource(key) is Brush brush ? brush : fallback;

        return Fallback with
        {
            Text = Find("LInk", Fallback.Text),
            Muted = Find("LMuted", Fallback.Muted),
            CodeBackground = Find("LCode", Fallback.CodeBackground),
            CodeText = Find("LCodeText", Fallback.CodeText),
            Accent = Find("LInk", Fallback.Accent),
        };
    }

    private static ControlTemplate BuildTemplate()
    {
        var template = new ControlTemplate(typeof(RichTextBox));
        // The template must name its host "PART_ContentHost" for the RichTextBox to place its
        // document inside it.
        var host = new FrameworkElementFactory(typeof(ScrollViewer), "PART_ContentHost");
        host.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
        host.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
        host.SetValue(Control.BackgroundProperty, System.Windows.Media.Brushes.Transparent);
        // The inner host is not focusable so focus and selection stay on the control itself.
        host.SetValue(UIElement.FocusableProperty, false);
        template.VisualTree = host;
        return template;
    }

    private static System.Windows.Media.SolidColorBrush Brush(string hex)
    {
        var brush = new System.Windows.Media.SolidColorBrush(
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hex));
        // Frozen brushes can be shared by every instance through the static fallback palette.
        brush.Freeze();
        return brush;
    }
}
