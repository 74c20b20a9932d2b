using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Peekaboo.Core.Interview;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Moves the answer at a pace someone can read it at, and waits for them either way.
/// </summary>
/// <remarks>
/// The full answer is already on screen; this does not feed it in word by word. What
/// scrolling does here is follow the reader, slowly enough to be read.
///
/// It stops for the hover before anything else, and it starts again from wherever the
/// reader left it.
/// </remarks>
public sealed class AnswerScroller
{
    /// <summary>
    /// The microphone level at or above which the user counts as speaking.
    /// </summary>
    public const double SpeechLevel = 0.45;

    /// <summary>
    /// Speech keeps counting for 800 ms after the level drops, so short pauses between words do not
    /// stall the pace.
    /// </summary>
    static readonly TimeSpan Hangover = TimeSpan.FromMilliseconds(800);
    static readonly Brush Fade = MakeFade();

    readonly RichTextBox _box;
    readonly MainViewModel _vm;
    readonly Teleprompter _prompter = new(150);
    readonly AnswerPresenter _presenter;
    readonly TimeProvider _time;
    readonly DispatcherTimer _timer = new(DispatcherPriority.Render)
    {
        Interval = TimeSpan.FromMilliseconds(33),
    };
    DateTimeOffset _lastTick;
    /// <summary>
    /// MinValue means no voice has been heard yet, so voice starts out false.
    /// </summary>
    DateTimeOffset _lastVoice = DateTimeOffset.MinValue;
    int _words;
    string _key = "";

    // Set once the reader scrolls, and cleared once the text under them has changed or
    // they move on.
    bool _userMoved;
    ScrollViewer? _hooked;
    /// <summary>
    /// An offset this class asked for that the layout may not have applied yet; see Current.
    /// </summary>
    double? _requested;

    public AnswerScroller(RichTextBox box, MarkdownTheme theme, MainViewModel vm,
        TimeProvider? time = null)
    {
        _box = box;
        _vm = vm;
        _presenter = new AnswerPresenter(box, theme);
        _time = time ?? TimeProvider.System;
        _lastTick = _time.GetUtcNow();
        _timer.Tick += (_, _) => Tick();

        // The viewer only exists once the box's template has been applied, which is
        // not at construction time.
        box.LayoutUpdated += (_, _) =>
        {
            if (_hooked is null)
            {
                // Reading the property is enough, since its getter attaches to the viewer once the
                // template exists.
                _ = Viewer;
            }
        };

        // Leaving the box resumes whatever scrolling the reader put an end to, rather
        // than leaving them to hunt for where it had got to without them.
        box.MouseLeave += (_, _) => OnPointerLeft();
        box.IsVisibleChanged += (_, _) => UpdateTimer();
    }

    /// <summary>The scrolling position, exposed for the tests that pin it down.</summary>
    internal Teleprompter Prompter => _prompter;

    ScrollViewer? Viewer
    {
        get
        {
            var viewer = _box.Template?.FindName("PART_ContentHost", _box)
                as ScrollViewer;
            // A re-applied template gives a new viewer, which needs its own ScrollChanged handler.
            if (viewer is not null && viewer != _hooked)
            {
                Attach(viewer);
            }
            return viewer;
        }
    }

    public void Show(string markdown, string key)
    {
        _presenter.Update(markdown, key);
        // The count is refreshed on every Show, since the same answer can grow while its key stays
        // the same.
        _words = Teleprompter.CountWords(markdown);
        // A new key means a new answer, so the pace, the reader's scroll and any pending target
        // all start over.
        if (!string.Equals(key, _key, StringComparison.Ordinal))
        {
            _key = key;
            _prompter.Reset();
            _userMoved = false;
            _requested = null;
        }
        UpdateTimer();
    }

    /// <summary>Moves the reader by part of a screen.</summary>
    public void Nudge(int direction)
    {
        var viewer = Viewer;
        if (viewer is null)
        {
            return;
        }
        // Forty percent of the viewport, never less than 48; a 300-high viewport steps 120.
        var step = Math.Max(48, viewer.ViewportHeight * 0.4);
        var target = Math.Clamp(Current(viewer) + Math.Sign(direction) * step, 0, viewer.ScrollableHeight);
        ScrollTo(viewer, target);
        // Brings the pace to the new position so the next tick carries on from there rather than
        // pulling back.
        _prompter.SyncTo(target, _words, viewer.ExtentHeight, viewer.ViewportHeight);
    }

    /// <summary>
    /// One frame on the clock. Public so a test can take it as many times as the
    /// pacing maths is written for.
    /// </summary>
    public void Tick()
    {
        var now = _time.GetUtcNow();
        // _lastTick is reset when the timer starts, so the first delta after a pause is not the
        // whole pause.
        var delta = now - _lastTick;
        _lastTick = now;
        if (delta > TimeSpan.FromMilliseconds(250))
        {
            // A backgrounded window or a debugger pause is one long frame, and catching
            // up in a single jump is the one movement the eye loses.
            delta = TimeSpan.FromMilliseconds(250);
        }

        var viewer = Viewer;
        if (viewer is null || !_vm.HasAnswer || _vm.IsTranscriptOpen)
        {
            return;
        }

        // Listening with the microphone on and hearing speech are handed to Advance separately.
        var heard = _vm.IsListening && _vm.MicrophoneEnabled;
        if (_vm.YouLevel >= SpeechLevel)
        {
            _lastVoice = now;
        }
        var voice = now - _lastVoice < Hangover;

        // Read every tick so a settings change takes effect without restarting.
        _prompter.WordsPerMinute = _vm.Settings.SpeakingWordsPerMinute;
        // Hovering pauses the pace itself, since Advance is never reached; the reader resumes
        // where the pace stopped.
        if (!_vm.Settings.AutoScrollAnswers || _box.IsMouseOver)
        {
            return;
        }

        _prompter.Advance(delta, heard, voice);
        var target = _prompter.TargetOffset(_words, viewer.ExtentHeight, viewer.ViewportHeight);
        var current = Current(viewer);
        // The scroller only moves forward; a target at or behind the position is left alone,
        // within half a unit.
        if (target <= current + 0.5)
        {
            return;
        }

        // Ease part of the way towards the target rather than snapping there, so the
        // position does not travel in discrete jumps while the target is still moving
        // underneath it.
        ScrollTo(viewer, current + Math.Max(0.6, (target - current) * 0.18));
    }

    /// <summary>Scrolls without counting it as the reader having scrolled.</summary>
    void ScrollTo(ScrollViewer viewer, double offset)
    {
        _requested = offset;
        viewer.ScrollToVerticalOffset(offset);
    }

    /// <summary>The offset we asked for while a layout has yet to apply it, else the viewer's own.</summary>
    double Current(ScrollViewer viewer)
    {
        if (_requested is { } requested)
        {
            // Within half a unit the layout has caught up, so the pending request is cleared.
            if (Math.Abs(viewer.VerticalOffset - requested) > 0.5)
            {
                return requested; // The layout has not caught up, so ours still stands.
            }
            _requested = null;
        }
        return viewer.VerticalOffset;
    }

    void Attach(ScrollViewer viewer)
    {
        _hooked = viewer;
        viewer.ScrollChanged += (_, e) =>
        {
            // Only a change made under the pointer counts as the reader's. Our own
            // scrolling has to be able to carry on.
            if (e.VerticalChange != 0 && _box.IsMouseOver)
            {
                _userMoved = true;
                _requested = null;
            }
            // The fade at the bottom hints at more below and goes once the end is within one unit.
            var more = viewer.ScrollableHeight > 1 && viewer.VerticalOffset < viewer.ScrollableHeight - 1;
            _box.OpacityMask = more ? Fade : null;
        };
    }

    void OnPointerLeft()
    {
        // Resume wherever they left it, so the pace starts again from there rather
        // than from wherever it had got to before they scrolled.
        if (!_userMoved || Viewer is not { } viewer)
        {
            return;
        }
        _userMoved = false;
        // The pace restarts from the reader's position and not from where it was before they
        // scrolled.
        _prompter.SyncTo(viewer.VerticalOffset, _words, viewer.ExtentHeight, viewer.ViewportHeight);
    }

    /// <summary>
    /// Runs only while the box is visible and has words in it.
    /// </summary>
    void UpdateTimer()
    {
        // Zero words leaves nothing to scroll, so the timer stays off.
        var wanted = _box.IsVisible && _words > 0;
        if (wanted && !_timer.IsEnabled)
        {
            // Stops the time spent stopped from counting as one long frame on the first tick.
            _lastTick = _time.GetUtcNow();
            _timer.Start();
        }
        else if (!wanted && _timer.IsEnabled)
        {
            _timer.Stop();
        }
    }

    static LinearGradientBrush MakeFade()
    {
        var brush = new LinearGradientBrush();
        brush.StartPoint = new Point(0, 0);
        brush.EndPoint = new Point(0, 1);
        // Fully opaque to 86% of the height, then fading to alpha 48 of 255 at the bottom edge.
        brush.GradientStops.Add(new GradientStop(Colors.Black, 0));
        brush.GradientStops.Add(new GradientStop(Colors.Black, 0.86));
        brush.GradientStops.Add(new GradientStop(Color.FromArgb(48, 0, 0, 0), 1));
        // Frozen because the brush is static and shared by every instance.
        brush.Freeze();
        return brush;
    }
}
