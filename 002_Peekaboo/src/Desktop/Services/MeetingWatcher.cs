using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Peekaboo.Core.Interview;
using Peekaboo.Desktop.Native;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// While enabled, looks at the top-level windows every few seconds and, when a meeting window
/// appears and no call is live, asks whether to start Peekaboo. Each meeting window is asked
/// about once. Create it on the UI thread: polling, the question and the start all run there.
/// </summary>
public sealed class MeetingWatcher : IDisposable
{
    readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromSeconds(3) };
    // Meeting windows already seen; a window drops out only once it is closed.
    readonly HashSet<nint> _seen = [];
    Func<bool> _isLive = () => false;
    Action _start = () => { };
    bool _asking;

    public MeetingWatcher() => _timer.Tick += (_, _) => Poll();

    public bool Enabled
    {
        get => _timer.IsEnabled;
        set => _timer.IsEnabled = value;
    }

    /// <summary>What the question depends on: whether a call is live, and how to start one.</summary>
    public void PromptWith(Func<bool> isLive, Action start)
    {
        _isLive = isLive;
        _start = start;
    }

    void Poll()
    {
        // The question box runs a nested message loop, in which the timer keeps ticking.
        if (_asking) return;
        _seen.RemoveWhere(handle => !NativeMethods.IsWindow(handle));
        string? meeting = null;
        Dictionary<uint, string>? names = null;
        foreach (var (handle, title) in NativeMethods.TitledWindows())
        {
            if (_seen.Contains(handle)) continue;
            NativeMethods.GetWindowThreadProcessId(handle, out var pid);
            // One process snapshot per pass; reading names one by one would take one each.
            names ??= ProcessNames();
            if (MeetingRules.Match(names.GetValueOrDefault(pid, ""), title) is not { } service) continue;
            // All new meeting windows are marked in this pass, so one meeting with several windows
            // is asked about once.
            _seen.Add(handle);
            meeting ??= service;
        }
        if (meeting is null || _isLive()) return;
        _asking = true;
        try
        {
            // DefaultDesktopOnly brings the question to the front, over the meeting window.
            var answer = MessageBox.Show($"{meeting} meeting detected. Start Peekaboo?", "Peekaboo",
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.DefaultDesktopOnly);
            if (answer == MessageBoxResult.Yes) _start();
        }
        finally { _asking = false; }
    }

    static Dictionary<uint, string> ProcessNames()
    {
        var names = new Dictionary<uint, string>();
        foreach (var process in Process.GetProcesses())
        {
            names[(uint)process.Id] = process.ProcessName;
            process.Dispose();
        }
        return names;
    }

    public void Dispose() => _timer.Stop();
}
