using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Peekaboo.Core.Settings;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop;

/// <summary>
/// The floating overlay over <see cref="MainViewModel"/>. The close box only hides it;
/// <see cref="CloseAndRelease"/> really closes it when the app quits.
/// </summary>
public partial class MainWindow : Window
{
    private readonly MainViewModel _vm;
    private readonly AnswerScroller _scroller;
    private readonly DispatcherTimer _clock = new() { Interval = TimeSpan.FromSeconds(1) };
    private HotkeyManager? _hotkeys;
    private nint _hwnd;
    private bool _releasing;
    private double? _heightBeforeExpand;

    // Light text on the overlay's dark glass.
    private static readonly MarkdownTheme AnswerTheme = new(
        Brushes.White, new SolidColorBrush(Color.FromRgb(0xAA, 0xA8, 0xA2)), new SolidColorBrush(Color.FromRgb(0x2C, 0x2C, 0x32)),
        new SolidColorBrush(Color.FromRgb(0xE6, 0xE4, 0xDF)), new SolidColorBrush(Color.FromRgb(0x5A, 0xA9, 0xFF)), 14.5,
        MarkdownTheme.AppFont());

    public MainWindow(MainViewModel vm)
    {
        InitializeComponent();
        _vm = vm;
        DataContext = vm;

        vm.CaptureScreen = CaptureScreen;
        vm.ChatFocusRequested += () => Dispatcher.BeginInvoke(() => ChatBox.Focus(), DispatcherPriority.Input);
        vm.PropertyChanged += OnViewModelChanged;
        _scroller = new AnswerScroller(AnswerBox, AnswerTheme, vm);
        _clock.Tick += (_, _) => vm.Tick();
        _clock.Start();

        ApplyWindowSettings(vm.Settings);
    }

    /// <summary>Quit from the overlay's menu; the app saves and closes everything.</summary>
    public event Action? QuitRequested;

    public void ShowOverlay()
    {
        Show();
        if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
        Activate();
    }

    public void ToggleOverlay()
    {
        if (IsVisible) Hide();
        else ShowOverlay();
    }

    /// <summary>
    /// Registers the global shortcuts. Runs before the first Show, so the window handle is made
    /// here; combinations another app holds are reported in the error bar.
    /// </summary>
    public void EnableHotkeys()
    {
        _hwnd = new WindowInteropHelper(this).EnsureHandle();
        _hotkeys = new HotkeyManager(HwndSource.FromHwnd(_hwnd));
        var shift = ModifierKeys.Control | ModifierKeys.Shift;
        var table = new (Hotkey Key, Action Action)[]
        {
            (new Hotkey("Show or hide the overlay", shift, Key.H), ToggleOverlay),
            (new Hotkey("Answer now", shift, Key.Enter), () => Run(_vm.AnswerNowCommand)),
            (new Hotkey("Screenshot", shift, Key.S), () => Run(_vm.ScreenshotCommand)),
            (new Hotkey("Start or stop listening", shift, Key.L), () => Run(_vm.ToggleListeningCommand)),
            (new Hotkey("Previous answer", shift, Key.Left), () => Run(_vm.PreviousAnswerCommand)),
            (new Hotkey("Next answer", shift, Key.Right), () => Run(_vm.NextAnswerCommand)),
            (new Hotkey("Scroll the answer up", shift, Key.Up), () => _scroller.Nudge(-1)),
            (new Hotkey("Scroll the answer down", shift, Key.Down), () => _scroller.Nudge(1)),
        };
        foreach (var (key, action) in table) _hotkeys.Register(key, action);
        if (_hotkeys.Conflicts.Count > 0)
            _vm.ShowError("Another app already uses " + string.Join(", ", _hotkeys.Conflicts) + ", so those shortcuts are off.");
    }

    private static void Run(ICommand command)
    {
        if (command.CanExecute(null)) command.Execute(null);
    }

    public void ApplyWindowSettings(AppSettings settings)
    {
        Topmost = settings.AlwaysOnTop;
        ShowInTaskbar = !settings.HideFromTaskbar;
        Opacity = settings.Opacity;
        WindowShield.Apply(settings.HideFromScreenCapture);

        // The saved place is taken once, before the first show; later saves keep where the user
        // has moved the window since.
        if (!double.IsNaN(Left)) return;
        var area = SystemParameters.WorkArea;
        // A saved place is used only while it still lies on the desktop (a monitor may be gone).
        if (settings.Window is { } p && p.Width > 0 && p.Height > 0 &&
            new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight)
                .IntersectsWith(new Rect(p.Left, p.Top, p.Width, p.Height)))
        {
            Left = p.Left;
            Top = p.Top;
            Width = p.Width;
            Height = p.Height;
        }
        else
        {
            Left = area.Right - Width - 24;
            Top = area.Top + 24;
        }
    }

    public void SavePlacement()
    {
        if (double.IsNaN(Left)) return;
        _vm.Settings.Window = new WindowPlacement(Left, Top, ActualWidth > 0 ? ActualWidth : Width,
            _heightBeforeExpand ?? (ActualHeight > 0 ? ActualHeight : Height));
        _vm.SaveDashboardPreference();
    }

    /// <summary>Really closes the window, for quitting.</summary>
    public void CloseAndRelease()
    {
        _releasing = true;
        _clock.Stop();
        _hotkeys?.Dispose();
        _hotkeys = null;
        Close();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        // The close box hides; only CloseAndRelease closes.
        if (!_releasing)
        {
            e.Cancel = true;
            Hide();
        }
        base.OnClosing(e);
    }

    private void OnViewModelChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(MainViewModel.AnswerText):
            case nameof(MainViewModel.AnswerPosition):
                // The key stays the same while one answer streams, so the reader keeps their place.
                _scroller.Show(_vm.AnswerText, $"{_vm.AnswerPosition}|{_vm.AnswerTime}|{_vm.AnswerQuestion}");
                break;
            case nameof(MainViewModel.IsExpanded):
                if (_vm.IsExpanded)
                {
                    _heightBeforeExpand = Height;
                    Height = Math.Min(SystemParameters.WorkArea.Height, Height * 1.6);
                }
                else if (_heightBeforeExpand is { } height)
                {
                    Height = height;
                    _heightBeforeExpand = null;
                }
                break;
        }
    }

    /// <summary>
    /// The display the overlay is on as a PNG data URL. Called off the UI thread, so it uses only
    /// the window handle taken when the hotkeys were set up.
    /// </summary>
    private string CaptureScreen()
    {
        var bounds = System.Windows.Forms.Screen.FromHandle(_hwnd).Bounds;
        using var bitmap = new System.Drawing.Bitmap(bounds.Width, bounds.Height);
        using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            graphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bounds.Size);
        using var png = new MemoryStream();
        bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
        return "data:image/png;base64," + Convert.ToBase64String(png.ToArray());
    }

    private void OnDragArea(object sender, MouseButtonEventArgs e)
    {
        if (e.ButtonState == MouseButtonState.Pressed) DragMove();
    }

    private void OnHide(object sender, RoutedEventArgs e) => Hide();

    private void OnQuit(object sender, RoutedEventArgs e) => QuitRequested?.Invoke();

    private void OnSaveTranscript(object sender, RoutedEventArgs e)
    {
        try { _vm.Status = "Transcript saved to " + _vm.SaveSession(); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            _vm.ShowError("Couldn't save the transcript: " + ex.Message);
        }
    }

    private void OnOpenUpdate(object sender, RoutedEventArgs e)
    {
        if (_vm.UpdateUrl is { } url) SessionExport.OpenHttps(url);
    }
}
