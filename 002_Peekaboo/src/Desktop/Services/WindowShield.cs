using System.Windows;
using System.Windows.Interop;
using Peekaboo.Desktop.Native;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Keeps the app's windows out of screen captures and shares (SetWindowDisplayAffinity). Where
/// Windows can't exclude a window it falls back to showing it black in captures.
/// </summary>
public static class WindowShield
{
    private static bool _registered;
    private static bool _installed;
    private static bool _hide;

    /// <summary>What the last shielded window got.</summary>
    public static ShieldState State { get; private set; }

    /// <summary>Every window gets the current choice once it has loaded (its handle exists then).</summary>
    public static void Install()
    {
        if (!_registered)
        {
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((sender, _) => ApplyTo((Window)sender)));
            _registered = true;
        }
        _installed = true;
    }

    /// <summary>Sets the choice and applies it to every open window.</summary>
    public static void Apply(bool hide)
    {
        _hide = hide;
        if (Application.Current is { } app)
            foreach (Window window in app.Windows) ApplyTo(window);
    }

    /// <summary>Stops shielding new windows. Safe when Install never ran.</summary>
    public static void Uninstall() => _installed = false;

    private static void ApplyTo(Window window)
    {
        var hwnd = new WindowInteropHelper(window).Handle;
        if (!_installed || hwnd == 0) return;
        if (!_hide)
        {
            NativeMethods.SetWindowDisplayAffinity(hwnd, NativeMethods.WDA_NONE);
            State = ShieldState.Off;
        }
        else if (NativeMethods.SetWindowDisplayAffinity(hwnd, NativeMethods.WDA_EXCLUDEFROMCAPTURE))
            State = ShieldState.Excluded;
        // Before Windows 10 2004 only WDA_MONITOR exists: captures show the window black.
        else if (NativeMethods.SetWindowDisplayAffinity(hwnd, NativeMethods.WDA_MONITOR))
            State = ShieldState.Blacked;
        else
            State = ShieldState.Off;
    }
}
