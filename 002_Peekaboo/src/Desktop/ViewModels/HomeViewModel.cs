using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Library;
using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Settings;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>The dashboard: sidebar navigation, the session list and, on demand, an editor or a
/// detail page.
///
/// The main window owns this and decides what is shown: while a session is live the window hands
/// the screen to the overlay, and this dashboard comes back when the overlay asks for it.</summary>
public sealed partial class HomeViewModel : ObservableObject
{
    private readonly MainViewModel _live;
    private readonly SessionStore _sessions;
    private readonly LibraryStore _library;
    private readonly Func<string, OpenAiClient> _clientFactory;
    private readonly Action<Action> _ui;
    private readonly TimeProvider _time;
    private List<CallSession> _all = [];

    public UpdateViewModel Updates { get; } = new();

    public HomeViewModel(MainViewModel live, SessionStore sessions, LibraryStore library,
        Func<string, OpenAiClient> clientFactory, Action<Action> ui, TimeProvider? time = null)
    {
        _live = live;
        _sessions = sessions;
        _library = library;
        _clientFactory = clientFactory;
        _ui = ui;
        _time = time ?? TimeProvider.System;
        Resumes = new LibraryPageViewModel(library, LibraryKind.Resume, null);
        Documents = new LibraryPageViewModel(library, LibraryKind.Document, null);
        ResumeMaker = new ResumeMakerViewModel(library, live.CreateGenerator, ui);
        Headshots = new HeadshotsViewModel(live.CreateClient,
            () => ModelCatalog.ImageModels(live.Models) is { Count: > 0 } image
                ? image[0].Id : ModelCatalog.DefaultImageModel);

        live.SessionStarted += _ => Reload();
        // A save only needs the rows rebuilt from memory, whereas a start reloads from disk so the
        // new live session is merged in.
        live.SessionSaved += _ => _ui(Refresh);
        live.SessionEnded += OnSessionEnded;
        library.Changed += () => _ui(() =>
        {
            OnPropertyChanged(nameof(ResumeCount));
            OnPropertyChanged(nameof(DocumentCount));
        });
        Updates.RestartRequested += () => QuitRequested?.Invoke();

        Reload();
    }

    /// <summary>Checks for a newer build, right away unless <paramref name="now"/> is false.</summary>
    public Task CheckForUpdatesAsync(HttpClient http, string exePath, bool now = true)
    {
        Updates.Configure(http, _live, exePath);
        return now ? Updates.CheckNowCommand.ExecuteAsync(null) : Task.CompletedTask;
    }

    /// <summary>Called when a check finished with nothing to install.</summary>
    public void ShowUpdated() =>
        Notice = $"Peekaboo is up to date: version {UpdateChecker.CurrentVersion}.";

    public event Action<CallSession>? OverlayRequested;
    public event Action<CallSession>? MockRequested;
    public Func<LibraryKind, string?>? PickFile { get; set; }
    public event Action? QuitRequested;

    public MainViewModel Live => _live;

    // ---- navigation -----------------------------------------------------------------------

    [ObservableProperty] public partial HomePage Page { get; set; }

    partial void OnPageChanged(HomePage value)
    {
        // Settings are edited on a clone, so changes only take effect through SaveSettingsPage.
        if (value == HomePage.Settings)
            SettingsPage = new SettingsViewModel(_live.Settings.Clone(), _clientFactory);
        if (value == HomePage.Resumes) Resumes.Reload();
        if (value == HomePage.Documents) Documents.Reload();
        if (value == HomePage.ResumeMaker) ResumeMaker.Reload();
        // Detail is dropped whenever another page is shown, so it exists only while its page is
        // showing.
        if (value != HomePage.SessionDetail) Detail = null;
    }

    public string ResumeCount => Count(LibraryKind.Resume);
    public string DocumentCount => Count(LibraryKind.Document);

    private string Count(LibraryKind kind)
    {
        var n = _library.Of(kind).Count;
        // An empty string, rather than "0", lets the sidebar hide the badge when the library holds
        // none of that kind.
        return n == 0 ? "" : n.ToString(CultureInfo.CurrentCulture);
    }

    public LibraryPageViewModel Resumes { get; }
    public LibraryPageViewModel Documents { get; }
    public ResumeMakerViewModel ResumeMaker { get; }
    public HeadshotsViewModel Headshots { get; }

    /// <summary>Collapses the sidebar down to its icons. Persisted with the other appearance
    /// settings, since it is less about a window and more about how much room the window has.</summary>
    public bool SidebarCollapsed
    {
        get => _live.Settings.SidebarCollapsed;
        set
        {
            // Equal values return early so the settings file is not rewritten and no change notice
            // is raised.
            if (_live.Settings.SidebarCollapsed == value) return;
            _live.Settings.SidebarCollapsed = value;
            _live.SaveDashboardPreference();
            OnPropertyChanged();
        }
    }

    [RelayCommand]
    private void ToggleSidebar() => SidebarCollapsed = !SidebarCollapsed;

    public AppearanceMode Appearance
    {
        get => _live.Settings.Appearance;
        set
        {
            if (_live.Settings.Appearance == value) return;
            _live.Settings.Appearance = value;
            _live.SaveDashboardPreference();
            OnPropertyChanged();
        }
    }

    // ---- sessions -------------------------------------------------------------------------

    public ObservableCollection<SessionRow> Active { get; } = [];
    public ObservableCollection<SessionRow> Past { get; } = [];

    [ObservableProperty] public partial string Search { get; set; } = "";

    /// <summary>null on “All” (the default), otherwise just the one mode.</summary>
    [ObservableProperty] public partial SessionMode? Filter { get; set; }

    [ObservableProperty] public partial bool NewestFirst { get; set; } = true;
    [ObservableProperty] public partial bool PastExpanded { get; set; } = true;
    [ObservableProperty] public partial bool ActiveExpanded { get; set; } = true;

    [ObservableProperty] public partial SessionEditorViewModel? Editor { get; set; }
    [ObservableProperty] public partial SessionDetailViewModel? Detail { get; set; }
    [ObservableProperty] public partial SettingsViewModel? SettingsPage { get; set; }
    [ObservableProperty] public partial string? Notice { get; set; }

    partial void OnSearchChanged(string value) => Refresh();
    partial void OnFilterChanged(SessionMode? value) => Refresh();
    partial void OnNewestFirstChanged(bool value) => Refresh();

    public int AllCount => _all.Count;
    public int InterviewCount => _all.Count(s => s.Mode == SessionMode.Interview);
    public int RegularCount => _all.Count(s => s.Mode == SessionMode.Regular);
    public int MockCount => _all.Count(s => s.Mode == SessionMode.Mock);
    public string CountLabel {
        get {
            // This counts the rows after filtering and searching, while AllCount counts every
            // loaded session.
            int n = Active.Count + Past.Count;
            return n == 1 ? "1 session" : $"{n} sessions";
        }
    }
    public bool HasSessions => _all.Count > 0;
    public bool HasLive => _all.Any(s => s.State == SessionState.Live);

    // ---- data -----------------------------------------------------------------------------

    public void Reload()
    {
        // Reload rebuilds the full list from disk on every call, so anything held only in memory
        // is lost here unless it is patched back in just below.
        _all = _sessions.LoadAll();
        // Sessions write to disk when they end, so the one that is running right now has to come
        // from the live object or it would be missing from its own list until it finished.
        if (_live.CurrentSession is { State: SessionState.Live } current)
        {
            int i = _all.FindIndex(s => s.Id == current.Id);
            // An unsaved live session is put at the front so that code reading _all[0] as the
            // newest session (NewSession, QuickStart) picks it up.
            if (i >= 0) _all[i] = current;
            else _all.Insert(0, current);
        }
        Refresh();
        if (_sessions.Unreadable.Count > 0)
            Notice = $"{_sessions.Unreadable.Count} saved session file(s) couldn't be read and were skipped.";
    }

    /// <summary>Re-filters the list so the rows show each session's current state.</summary>
    public void RebuildRows() => Refresh();

    private void Refresh()
    {
        IEnumerable<CallSession> filtered = _all;
        if (Filter is { } mode) filtered = filtered.Where(s => s.Mode == mode);
        // A blank or whitespace-only search matches everything, since the term is trimmed and then
        // skipped when empty.
        var term = Search.Trim();
        if (term.Length > 0)
            filtered = filtered.Where(s => s.Company.Contains(term, StringComparison.OrdinalIgnoreCase)
                                        || s.Role.Contains(term, StringComparison.OrdinalIgnoreCase));
        // Sorting happens before the split, so Active and Past both follow the same date
        // direction.
        filtered = NewestFirst ? filtered.OrderByDescending(s => s.CreatedAt) : filtered.OrderBy(s => s.CreatedAt);

        var list = filtered.ToList();
        // Live sessions sort ahead of other active ones; OrderByDescending is stable, so within
        // each group the chosen date order holds.
        Replace(Active, list.Where(s => s.IsActive).OrderByDescending(s => s.State == SessionState.Live));
        Replace(Past, list.Where(s => !s.IsActive));

        OnPropertyChanged(nameof(AllCount));
        OnPropertyChanged(nameof(InterviewCount));
        OnPropertyChanged(nameof(RegularCount));
        OnPropertyChanged(nameof(MockCount));
        OnPropertyChanged(nameof(CountLabel));
        OnPropertyChanged(nameof(HasSessions));
        OnPropertyChanged(nameof(HasLive));
    }

    private void Replace(ObservableCollection<SessionRow> target, IEnumerable<CallSession> sessions)
    {
        target.Clear();
        // The rows are rebuilt rather than updated, so a row reflects the session state and the
        // time at the moment of this refresh.
        foreach (var s in sessions) target.Add(new SessionRow(s, _time));
    }

    // ---- commands -------------------------------------------------------------------------

    [RelayCommand] private void Navigate(string page)
    {
        // Page names that don't parse are ignored, and the current page stays.
        if (Enum.TryParse(page, out HomePage target)) Page = target;
    }

    [RelayCommand] private void SetFilter(string mode) =>
        Filter = Enum.TryParse(mode, out SessionMode m) ? m : null;

    [RelayCommand] private void ToggleSort() => NewestFirst = !NewestFirst;

    [RelayCommand] private void NewSession(string mode)
    {
        // Defaults come from _all[0], which is the newest only as far as the order from LoadAll
        // and the live insert above make it so, whatever the sort toggle says.
        var last = _all.Count > 0 ? _all[0] : null;
        Editor = new SessionEditorViewModel(new CallSession
        {
            // The mode comes from whichever "New session" control was used.
            Mode = Enum.TryParse(mode, out SessionMode m) ? m : SessionMode.Interview,
            ResumeId = last?.ResumeId ?? FirstResumeId(),
            Language = last?.Language ?? _live.Settings.Language,
            Length = last?.Length ?? _live.Settings.AnswerLength,
        }, _library, isNew: true, PickFile, _live.CreateGenerator);
    }

    [RelayCommand] private void EditSession(SessionRow row) =>
        Editor = new SessionEditorViewModel(row.Session, _library, isNew: false, PickFile, _live.CreateGenerator);

    [RelayCommand] private void SaveEditor(string? start)
    {
        if (Editor is null) return;
        var session = Editor.Apply();
        _sessions.Save(session);
        Editor = null;
        Reload();
        // Only the exact string "true" starts the call; any other value just saves, and an open
        // detail page for this session is refreshed to show the edits.
        if (start == "true") Start(session);
        else if (Detail?.Session.Id == session.Id) Detail.Refresh();
    }

    [RelayCommand] private void CancelEditor() => Editor = null;

    [RelayCommand] private void Duplicate(SessionRow row)
    {
        var copy = row.Session.CopySetup();
        _sessions.Save(copy);
        Reload();
    }

    [RelayCommand] private void Delete(SessionRow row)
    {
        // A live session is ended before its file is removed, so the end of the call can't write
        // the deleted session back afterwards.
        if (row.IsLive) _live.EndSession();
        _sessions.Delete(row.Id);
        // Leaving the detail page also clears Detail through OnPageChanged, so nothing stays bound
        // to the deleted session.
        if (Detail?.Session.Id == row.Id) Page = HomePage.Sessions;
        Reload();
    }

    [RelayCommand] private void Primary(SessionRow row)
    {
        if (row.IsEnded) Open(row.Session);
        else Start(row.Session);
    }

    [RelayCommand] private void Resume(SessionRow row) => Start(row.Session);
    [RelayCommand] private void View(SessionRow row) => Open(row.Session);

    /// <summary>Starts the newest session that is still waiting to be used, leaving mock sessions
    /// out. With nothing waiting, a quick session is started instead.</summary>
    public void StartForMeeting()
    {
        // Only one call can be live at a time, so a meeting that starts during a call changes
        // nothing.
        if (_live.IsLive) return;
        var candidate = _all.Where(s => s.State == SessionState.Ready && s.Mode != SessionMode.Mock)
            .OrderByDescending(s => s.CreatedAt).FirstOrDefault();
        if (candidate is not null) Start(candidate);
        else QuickStart();
    }

    [RelayCommand] private void QuickStart()
    {
        // The resume follows the newest session, or else the first resume in the library, or none
        // when both are empty.
        var session = new CallSession { Role = "Quick session", ResumeId = (_all.Count > 0 ? _all[0].ResumeId : null) ?? FirstResumeId(),
            Language = _live.Settings.Language, Length = _live.Settings.AnswerLength };
        Start(session);
    }

    // ---- starting, opening, leaving -------------------------------------------------------

    public void Start(CallSession session)
    {
        if (session.Mode == SessionMode.Mock)
        {
            MockRequested?.Invoke(session);
            return;
        }

        // Picking up the call that is already running reuses the live object rather than a fresh copy.
        if (_live.CurrentSession?.Id == session.Id) session = _live.CurrentSession;
        _live.StartSession(session);
        Reload();
        // Reload runs before the overlay event so the row already shows as live when the dashboard
        // is brought back.
        OverlayRequested?.Invoke(session);   // the overlay is the live surface; this goes away
    }

    public void Open(CallSession session)
    {
        // Write-from-notes takes the same generator as the live overlay, so the model set in
        // Settings decides which one both use.
        var generator = _live.CreateGenerator();
        Detail = new SessionDetailViewModel(session, _library, _sessions, generator, _ui,
            start: () => Start(session));
        Page = HomePage.SessionDetail;
    }

    public void SaveSettingsPage()
    {
        if (SettingsPage is null) return;
        // Keep what the dashboard itself owns: the window it is drawn in, the sidebar.
        var saved = SettingsPage.ToSettings();
        // SettingsPage edited a clone taken when the page opened, so these fields are copied from
        // the current settings to keep changes made meanwhile from the window, sidebar or top bar.
        saved.Window = _live.Settings.Window;
        saved.SidebarCollapsed = _live.Settings.SidebarCollapsed;
        saved.Appearance = _live.Settings.Appearance;   // managed from the top bar, not this page
        _live.SaveSettings(saved);
        // A fresh clone is built after saving so later edits on the page don't reach the saved
        // settings until the next save.
        SettingsPage = new SettingsViewModel(_live.Settings.Clone(), _clientFactory);
        Notice = "Settings saved.";
        SettingsSaved?.Invoke(_live.Settings);
    }

    public event Action<Peekaboo.Core.Settings.AppSettings>? SettingsSaved;

    private void OnSessionEnded(CallSession session)
    {
        // Session events can arrive off the UI thread, so every change to the bound collections
        // and pages goes through _ui.
        _ui(() =>
        {
            Reload();
            Open(session);
            // Notes are written automatically only when there is something to write from and the
            // user has not written any; existing notes are never replaced here.
            if (session.Transcript.Count > 0 && string.IsNullOrWhiteSpace(session.Notes))
                Detail?.WriteNotesAsync();
        });
    }

    private string? FirstResumeId() =>
        _library.Of(LibraryKind.Resume) is { Count: > 0 } resumes ? resumes[0].Id : null;

    /// <summary>"Quit Peekaboo" in the sidebar: hands the request to the window, which owns the
    /// confirmation.</summary>
    [RelayCommand] private void Quit() => QuitRequested?.Invoke();

    [RelayCommand] private void DismissNotice() => Notice = null;
}   // HomeViewModel
