/*
 * Starts and stops the WPF desktop app. StartupOptions turns command-line flags and one
 * environment variable into an immutable record. OnStartup then uses that record to finish a
 * pending update, let the installer handle the launch, claim a per-session single instance, load
 * settings and local stores, and build and wire both windows. A named mutex and a named auto-reset
 * event let a second launch wake the first copy's dashboard instead of running itself. Quit closes
 * the windows, and OnExit disposes the view model and services in a fixed order. Three binding
 * converters at the end map audio level, enum equality and width to display values.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Threading;
using Peekaboo.Core.Library;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Settings;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;
namespace Peekaboo.Desktop;

public sealed record StartupOptions
{
    /// <summary>
    /// Starts from the PEEKABOO_SETTINGS_PATH environment variable, and --settings overrides it;
    /// null here means OnStartup falls back to SettingsStore.DefaultPath.
    /// </summary>
    public string? SettingsPath { get; init; }

    /// <summary>
    /// Filled by --smoke with the argument after it; a smoke run writes a report at idle and shuts
    /// down.
    /// </summary>
    public string? SmokeReportPath { get; init; }
    /// <summary>
    /// Skips the single-instance mutex and keeps meeting detection off; --smoke turns it on too.
    /// </summary>
    public bool AllowMultipleInstances { get; init; }
    public bool OpenOverlay { get; init; }
    /// <summary>
    /// Set only when the argument after --after-update parses as an int.
    /// </summary>
    public int? AfterUpdatePid { get; init; }

    // Set only by an explicit --settings argument, never by the configured
    // path.
    public bool SettingsFromCommandLine { get; init; }

    /// <summary>Set by --portable.</summary>
    public bool Portable { get; init; }

    /// <summary>Set by --uninstall.</summary>
    public bool Uninstall { get; init; }

    /// <summary>Set by --quiet.</summary>
    public bool Quiet { get; init; }

    /// <summary>Set by --installed; the home window then shows an install
    /// notice.
    /// </summary>
    public bool Installed { get; init; }

    /// <summary>
    /// Each recognised flag replaces the record with a modified copy; unknown arguments are
    /// ignored, and a repeated flag keeps its last value. A flag that needs a value but is last
    /// fails its when clause and is skipped. Example: ["--settings", "a.json", "--quiet"] gives
    /// SettingsPath "a.json", SettingsFromCommandLine true and Quiet true.
    /// </summary>
    public static StartupOptions Parse(IReadOnlyList<string> args)
    {
        var options = new StartupOptions { SettingsPath = Environment.GetEnvironmentVariable("PEEKABOO_SETTINGS_PATH") };
        for (var index = 0; index < args.Count; index++)
        {
            switch (args[index])
            {
                case "--settings" when index + 1 < args.Count:
                    // The pre-increment consumes the value so the loop does not read it again as a
                    // flag.
                    options = options with { SettingsPath = args[++index], SettingsFromCommandLine = true };
                    break;
                case "--portable":
                    options = options with { Portable = true };
                    break;
                case "--uninstall":
                    options = options with { Uninstall = true };
                    break;
                case "--quiet":
                    options = options with { Quiet = true };
                    break;
                case "--installed":
                    options = options with { Installed = true };
                    break;
                case "--smoke" when index + 1 < args.Count:
                    options = options with { SmokeReportPath = args[++index], AllowMultipleInstances = true };
                    break;
                case "--overlay":
                    options = options with { OpenOverlay = true };
                    break;
                case "--multi":
                    options = options with { AllowMultipleInstances = true };
                    break;
                // TryParse only peeks at the next argument, so index is advanced separately. With
                // "--after-update abc" nothing matches, and "abc" is then read and ignored as an
                // argument of its own.
                case "--after-update" when index + 1 < args.Count && int.TryParse(args[index + 1], out var pid):
                    options = options with { AfterUpdatePid = pid };
                    index++;
                    break;
            }
        }

        return options;
    }
}

public partial class App : Application
{
    /// <summary>
    /// Replaced once by OnStartup; it stays the all-default record when HostedForTests is set.
    /// </summary>
    public static StartupOptions Options { get; private set; } = new();
    /// <summary>
    /// Every client shares the one static Http instance.
    /// </summary>
    public static Func<string, OpenAiClient> ClientFactory { get; } =
        key => new OpenAiClient(Http, key);
    /// <summary>
    /// The "Local\" prefix scopes these kernel objects to the current logon session. Appending
    /// PEEKABOO_INSTANCE lets copies started with different values run side by side.
    /// </summary>
    static readonly string InstanceName = "Local\\Peekaboo.Desktop.SingleInstance" +
        Environment.GetEnvironmentVariable("PEEKABOO_INSTANCE");
    static readonly string ShowSignalName = "Local\\Peekaboo.Desktop.Show" +
        Environment.GetEnvironmentVariable("PEEKABOO_INSTANCE");
    /// <summary>
    /// Serialises appends from different threads within this process.
    /// </summary>
    static readonly object LogGate = new();

    /// <summary>Where Peekaboo keeps local files (settings, sessions, logs).
    /// Defaults to %LocalAppData%\Peekaboo; PEEKABOO_DATA_DIR redirects it.
    /// </summary>
    public static string DataFolder =>
        Environment.GetEnvironmentVariable("PEEKABOO_DATA_DIR") is { Length: > 0 } value
            ? value
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Peekaboo");

    // One HttpClient for the whole desktop app, so requests reuse the HTTPS
    // connection.
    internal static readonly HttpClient Http = new() { Timeout = TimeSpan.FromMinutes(2) };
    internal static readonly JsonSerializerOptions ReportJson = new() { WriteIndented = true };
    private Mutex? _instance;
    private EventWaitHandle? _showSignal;
    private MainViewModel? _vm;
    private HomeViewModel? _home;
    private MainWindow? _overlay;
    private HomeWindow? _homeWindow;
    private TrayIcon? _tray;
    private MeetingWatcher? _meetings;
    private AudioCaptureService? _capture;
    /// <summary>
    /// When true, OnStartup and OnExit skip all wiring and cleanup.
    /// </summary>
    internal static bool HostedForTests { get; set; }

    /// <summary>
    /// Writes one line per call with an ISO 8601 ("O") timestamp. IO and access errors are
    /// swallowed so logging cannot break its caller, but any other exception still propagates.
    /// </summary>
    public static void Log(string category, string message)
    {
        try
        {
            var folder = Path.Combine(DataFolder, "logs");
            Directory.CreateDirectory(folder);
            var line = $"{DateTimeOffset.Now:O} [{category}] {message}{Environment.NewLine}";
            lock (LogGate) File.AppendAllText(Path.Combine(folder, "peekaboo.log"), line);
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        if (HostedForTests)
            return;

        Options = StartupOptions.Parse(e.Args);
        // Hooked right after parsing, so failures in the rest of startup are logged.
        DispatcherUnhandledException += OnUnhandled;
        AppDomain.CurrentDomain.UnhandledException += (_, args) =>
            Log("crash", args.ExceptionObject.ToString() ?? "unknown");
        TaskScheduler.UnobservedTaskException += (_, args) =>
        {
            Log("task", args.Exception.ToString());
            // Marking the exception observed keeps the runtime from escalating it.
            args.SetObserved();
        };

        // Finish an update waiting on this relaunch, if there is one.
        if (Options.AfterUpdatePid is { } waitingPid && Environment.ProcessPath is { } ownPath)
            AppUpdater.FinishUpdate(ownPath, waitingPid, 15000);

        if (Environment.ProcessPath is { } processPath)
        {
            // A true result means the installer has handled this launch, and the app exits with
            // code 0 before any window exists. AnotherCopyRunning is passed in so the installer
            // can check for a running copy without claiming the mutex.
            if (AppInstaller.HandleStartup(Options, processPath, AnotherCopyRunning))
            {
                Shutdown(0);
                return;
            }
        }

        // Checked before settings or stores are loaded. A losing launch signals the running copy
        // and then exits.
        if (!Options.AllowMultipleInstances && !TakeSingleInstance())
        {
            Shutdown();
            return;
        }

        WindowShield.Install();
        var settingsStore = new SettingsStore(
            Options.SettingsPath ?? SettingsStore.DefaultPath,
            new DpapiSecretProtector());
        var settings = settingsStore.Load();
        WindowShield.Apply(settings.HideFromScreenCapture);
        var library = new LibraryStore(LibraryStore.DefaultPath(DataFolder));
        var sessions = new SessionStore(SessionStore.DefaultFolder(DataFolder));
        // Runs before the view models load sessions.
        sessions.CloseInterrupted();

        MigrateLegacyResume(settings, library);

        CreateWindows(settings, settingsStore, library, sessions);

        if (Options.OpenOverlay)
        {
            _overlay!.ShowOverlay();
        }
        else
        {
            _homeWindow!.Show();
        }

        // Returning here skips the API-key prompt, auto-listen and the update check.
        // ApplicationIdle lets the windows finish layout before the report reads them.
        if (Options.SmokeReportPath is { } smokePath)
        {
            Dispatcher.BeginInvoke(new Action(() => WriteSmokeReport(smokePath)), DispatcherPriority.ApplicationIdle);
            return;
        }

        // Opening Settings is deferred to idle so it runs after the home window has been shown.
        if (_vm!.NeedsApiKey)
        {
            Dispatcher.BeginInvoke(new Action(() =>
                _homeWindow!.ShowDashboard(HomePage.Settings)), DispatcherPriority.ApplicationIdle);
        }
        else if (settings.StartListeningOnLaunch)
        {
            _home!.QuickStartCommand.Execute(null);
        }

        if (Options.AfterUpdatePid is not null)
            _home!.ShowUpdated();

        // A per-user install opens the home window with this, once.
        if (Options.Installed)
            _home!.Notice = "Peekaboo is installed. It's in the Start menu, and Settings > Apps > Installed apps lists it with Uninstall.";
        _home!.CheckForUpdatesAsync(Http, Environment.ProcessPath, settings.CheckForUpdates);
    }

    // Builds the two view models and both windows. The overlay is created
    // but not shown; --overlay shows it instead.
    private void CreateWindows(AppSettings settings, SettingsStore settingsStore, LibraryStore library, SessionStore sessions)
    {
        // Posts work to the UI dispatcher asynchronously. The view models receive this delegate
        // rather than the Dispatcher itself.
        Action<Action> ui = action => Dispatcher.BeginInvoke(action, DispatcherPriority.Normal);

        _capture = new AudioCaptureService();
        var vm = _vm = new MainViewModel(settings, settingsStore, ClientFactory, _capture, ui, null, sessions, library, null);

        // A file that was damaged or unreadable is flagged when it is loaded
        // and shown once, when we have a window to show it in.
        var storeWarning = settingsStore.LastLoadWarning;
        // Both warnings go through the same error display, so a damaged settings file and a
        // damaged library can each show one message.
        if (storeWarning is not null) vm.ShowError(storeWarning);
        var libraryWarning = library.LoadWarning;
        if (libraryWarning is not null) vm.ShowError(libraryWarning);

        var home = _home = new HomeViewModel(vm, sessions, library, ClientFactory, ui, null);
        var overlay = _overlay = new MainWindow(vm);
        var homeWindow = _homeWindow = new HomeWindow(home);

        // Closing the home window quits the app.
        MainWindow = homeWindow;
        overlay.EnableHotkeys();
        vm.SettingsRequested += () => homeWindow.ShowDashboard(HomePage.Settings);
        vm.DashboardRequested += () => homeWindow.ShowDashboard();
        // Wrapped in BeginInvoke, so the dashboard opens on the dispatcher after the event handler
        // returns.
        vm.SessionEnded += _ => Dispatcher.BeginInvoke(new Action(() => homeWindow.ShowDashboard()));
        home.OverlayRequested += _ => overlay.ShowOverlay();
        // When the mock finishes, the home view reloads its lists, opens the resulting item and
        // brings the dashboard forward.
        home.MockRequested += session => MockLauncher.Open(session, vm, library, sessions, ui,
            done =>
            {
                home.Reload();
                home.Open(done);
                homeWindow.ShowDashboard();
            });
        // The handler reads _meetings, which is assigned a few lines below. It only runs later,
        // when settings are saved, so the field is set by then.
        home.SettingsSaved += s =>
        {
            overlay.ApplyWindowSettings(s);
            // Saved settings turn detection on or off, except with --multi, where it stays off as it
            // started.
            _meetings!.Enabled = s.DetectMeetings && !Options.AllowMultipleInstances;
        };

        // Meeting detection stays off with --multi, so a second copy can
        // share the audio device.
        _meetings = new MeetingWatcher() { Enabled = settings.DetectMeetings && !Options.AllowMultipleInstances };
        // The watcher gets a check for whether a session is already live, plus the callback that
        // starts one for a detected meeting.
        _meetings.PromptWith(() => vm.IsLive, home.StartForMeeting);
        overlay.QuitRequested += Quit;
        home.QuitRequested += Quit;
        // Created last, so its commands can reach windows and the view model that already exist.
        CreateTrayIcon();
    }

    // Runs before the first view model loads the local stores, so a Resume
    // kept in the settings is entered into the library. Best effort: a
    // failure is logged and startup carries on.
    private static void MigrateLegacyResume(AppSettings settings, LibraryStore library)
    {
        try { library.AdoptLegacyResume(settings.Resume); }
        catch (IOException ex) { Log("library", "resume migration failed: " + ex.Message); }
    }

    /// <summary>
    /// Tray callbacks run synchronously on the UI thread via Dispatcher.Invoke. Each command uses a
    /// null-conditional call on its field.
    /// </summary>
    private void CreateTrayIcon()
    {
        _tray = TrayIcon.TryCreate(action => Dispatcher.Invoke(action), new TrayCommands(
            () => _homeWindow?.ShowDashboard(),
            () => _overlay?.ToggleOverlay(),
            () => _vm?.ToggleListening(),
            Quit));
    }

    /// <summary>
    /// The overlay placement is saved before the overlay closes. Shutdown then leads to OnExit for
    /// the rest of the cleanup.
    /// </summary>
    private void Quit()
    {
        _overlay?.SavePlacement();
        _overlay?.CloseAndRelease();
        _homeWindow?.CloseAndRelease();
        Shutdown();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        if (HostedForTests)
        {
            base.OnExit(e);
            return;
        }

        // Waits at most three seconds for async disposal. Faults surface as an AggregateException
        // from Wait and are logged, and shutdown continues.
        try { _vm?.DisposeAsync().AsTask().Wait(TimeSpan.FromSeconds(3)); }
        catch (AggregateException ex)
        {
            Log("shutdown", string.Join("; ", ex.InnerExceptions.Select(inner => inner.Message)));
        }
        // These run after the view model is disposed; the single-instance handles are released
        // last.
        _capture?.Dispose();
        _tray?.Dispose();
        _meetings?.Dispose();
        WindowShield.Uninstall();
        _showSignal?.Dispose();
        _instance?.Dispose();
        base.OnExit(e);
    }

    /// <summary>
    /// Only tests whether the mutex exists and never requests ownership, so the installer can ask
    /// without becoming the running copy.
    /// </summary>
    static bool AnotherCopyRunning()
    {
        if (!Mutex.TryOpenExisting(InstanceName, out var existing)) return false;
        // The handle we just opened was never owned by us: close it, do not
        // touch it.
        existing.Dispose();
        return true;
    }

    private bool TakeSingleInstance()
    {
        // Requests initial ownership; createdNew is false when another process already created the
        // mutex.
        _instance = new Mutex(true, InstanceName, out var createdNew);
        if (!createdNew)
        {
            // A second launch simply brings the existing window forward.
            try
            {
                using var signal = EventWaitHandle.OpenExisting(ShowSignalName);
                signal.Set();
            }
            catch (WaitHandleCannotBeOpenedException) { }
            return false;
        }

        // Only the copy that won the mutex creates the event. Being AutoReset, each Set wakes the
        // waiting thread once.
        _showSignal = new EventWaitHandle(false, EventResetMode.AutoReset, ShowSignalName);
        // A background thread blocks on the event and posts ShowDashboard for each signal.
        // IsBackground keeps it from holding the process open at exit.
        new Thread(() =>
        {
            while (_showSignal.WaitOne())
                Dispatcher.BeginInvoke(new Action(() => _homeWindow?.ShowDashboard()));
        })
        { IsBackground = true, Name = "Peekaboo show signal" }.Start();
        return true;
    }

    // Writes the smoke report for the assembled windows, then shuts down.
    private void WriteSmokeReport(string path)
    {
        SmokeReport.Write(path, _homeWindow, _overlay, _vm);
        // Shutdown is queued at idle so it runs after the report has been written.
        _homeWindow!.Dispatcher.BeginInvoke(new Action(() => Shutdown(0)), DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// Handled = true keeps the app running after a UI-thread exception; the user sees its message
    /// and the full text goes to the log.
    /// </summary>
    private void OnUnhandled(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        Log("crash", e.Exception.ToString());
        _vm?.ShowError("Something went wrong: " + e.Exception.Message);
        e.Handled = true;
    }
}

/// <summary>Maps audio level (0..1) to a pill height, with a quiet minimum.</summary>
public sealed class LevelToHeight : System.Windows.Data.IValueConverter
{
    /// <summary>
    /// The parameter is "maximum[,scale]" and defaults to "16"; it is parsed with the invariant
    /// culture, so a malformed value throws. Example: level 0.5 with "16" gives 4 + 8 = 12. Level 1
    /// gives 20, which is capped at 16. Level 0 or a non-double gives the floor of 4.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        var level = value is double d ? Math.Clamp(d, 0, 1) : 0;
        var parts = (parameter as string ?? "16").Split(',');
        var maximum = double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
        var scale = parts.Length > 1 ? double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1.0;
        return Math.Max(4, Math.Min(maximum, 4 + level * maximum * scale));
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>True when the bound enum/text value equals the parameter literal.</summary>
public sealed class EnumEquals : System.Windows.Data.IValueConverter
{
    /// <summary>
    /// Compares the value's ToString to the parameter with ordinal, case-sensitive matching; a null
    /// value gives false.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        => value is not null && string.Equals(value.ToString(), parameter as string, StringComparison.Ordinal);

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Only a true value with a string parameter writes back. Unchecking returns DoNothing, so
        // the source keeps its value.
        if (value is not true || parameter is not string literal) return System.Windows.Data.Binding.DoNothing;
        // Unwraps a nullable enum target before parsing; a literal that is not a member name
        // throws.
        return Enum.Parse(Nullable.GetUnderlyingType(targetType) ?? targetType, literal);
    }
}

/// <summary>How many ~320-DIU library cards fit side by side at the current
/// width, between one column and six.
/// </summary>
public sealed class WidthToColumns : System.Windows.Data.IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // The parameter overrides the card width; text that does not parse, or a value of zero or
        // less, falls back to 320.
        var cardWidth = double.TryParse(parameter as string, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var parsed) && parsed > 0 ? parsed : 320;
        // Returns two columns before layout gives a real width.
        if (value is not double width || width <= 0) return 2;
        // Truncates, then clamps. Example with 320: width 1000 gives 3, width 200 gives 0 and so
        // 1, and width 2500 gives 7 and so 6.
        return Math.Clamp((int)(width / cardWidth), 1, 6);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        => throw new NotSupportedException();
}
