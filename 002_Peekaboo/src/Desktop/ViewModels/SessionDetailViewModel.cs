/*
 * Presents one stored session for viewing and follow-up work. The constructor copies the session's
 * stored exchanges into Chat, and Refresh fills Notes, the merged Timeline and the Facts rows from
 * the session. WriteNotesAsync and Ask each build a CallAssistant from the generator and a context
 * from SessionContext.Build. They write their results back onto the session and save it through
 * SessionStore. Streamed answer text reaches the chat turn through the ui callback. ToMarkdown
 * reads Timeline and Notes, so it reflects the most recent Refresh.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Text;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Desktop.ViewModels;

/// Shows one stored session — its transcript and answers, how it was set up, the notes written
/// about it and the questions asked about it afterwards.
public sealed partial class SessionDetailViewModel : ObservableObject
{
    private readonly LibraryStore _library;
    private readonly SessionStore _store;
    private readonly IAnswerGenerator? _generator;
    /// <summary>
    /// Runs a given action. Ask passes each partial answer through it, because those updates happen
    /// inside Task.Run.
    /// </summary>
    private readonly Action<Action> _ui;

    /// Starts or joins this session.
    private readonly Action _start;

    /// <summary>
    /// Set to a fresh two-minute timeout source on every Ask.
    /// </summary>
    private CancellationTokenSource? _askCts;

    public SessionDetailViewModel(CallSession session, LibraryStore library, SessionStore store,
        IAnswerGenerator? generator, Action<Action> ui, Action start)
    {
        Session = session;
        _library = library;
        _store = store;
        _generator = generator;
        _ui = ui;
        _start = start;

        // Stored exchanges are already complete, so they are added with streaming turned off.
        foreach (var turn in session.Chat)
            Chat.Add(new ChatTurn(turn.Question) { Answer = turn.Answer, IsStreaming = false });

        Refresh();
        // Opens the Transcript tab when there are lines; an empty transcript opens Details
        // instead.
        Tab = session.Transcript.Count == 0 ? DetailTab.Details : DetailTab.Transcript;
    }

    public CallSession Session { get; }

    public string Title => Session.Title;

    /// <summary>
    /// Blank parts are dropped before joining. A session with an empty Subtitle and zero Duration
    /// shows only the mode and the creation time.
    /// </summary>
    public string Subtitle =>
        string.Join(" · ", new[]
        {
            Session.Subtitle,
            Session.Mode.ToString(),
            Session.CreatedAt.ToLocalTime().ToString("d MMM yyyy, HH:mm"),
            Session.Duration > TimeSpan.Zero ? CallSession.FormatDuration(Session.Duration) : null
        }.Where(s => !string.IsNullOrWhiteSpace(s)));

    public bool HasTranscript => Session.Transcript.Count > 0;
    public bool HasNotes => Notes.Length > 0;

    /// Writing notes needs a model and a transcript to read — and not while another write is running.
    public bool CanWriteNotes => _generator is not null && HasTranscript && !IsWritingNotes;

    public string NoTranscriptReason =>
        Session.SaveTranscript
            ? "Nothing was transcribed in this session yet."
            : "This session was set not to keep its transcript.";

    /// <summary>
    /// default(SessionState) is the enum's zero value. Any state other than that and Live reads
    /// "Resume session".
    /// </summary>
    public string PrimaryLabel => Session.State switch
    {
        default(SessionState) => "Start session",
        SessionState.Live => "Join session",
        _ => "Resume session"
    };

    public ObservableCollection<TimelineItem> Timeline { get; } = new();
    public ObservableCollection<ChatTurn> Chat { get; } = new();
    public ObservableCollection<FactRow> Facts { get; } = new();

    [ObservableProperty]
    private DetailTab _tab;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AskCommand))]
    private string _question = "";

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AskCommand))]
    private bool _isAsking;

    [ObservableProperty]
    private string _notes = "";

    [ObservableProperty]
    private bool _isWritingNotes;

    [ObservableProperty]
    private string? _notesError;

    /// <summary>
    /// HasNotes and CanWriteNotes are computed properties, so they need explicit change
    /// notifications.
    /// </summary>
    partial void OnNotesChanged(string value) => OnPropertyChanged(nameof(HasNotes));

    partial void OnIsWritingNotesChanged(bool value) => OnPropertyChanged(nameof(CanWriteNotes));

    [RelayCommand]
    private void SetTab(string tab)
    {
        // Names that don't parse are ignored, and the current tab is kept.
        if (Enum.TryParse<DetailTab>(tab, out var t)) Tab = t;
    }

    /// Working notes on what was asked and discussed — one round trip to the model.
    [RelayCommand]
    public async Task WriteNotesAsync()
    {
        // Repeats the CanWriteNotes checks, because this command declares no CanExecute.
        if (_generator is null || !HasTranscript || IsWritingNotes) return;

        IsWritingNotes = true;
        NotesError = null;

        try
        {
            var notes = await Task.Run(() =>
                new CallAssistant(_generator).WriteNotesAsync(Session, SessionContext.Build(Session, _library)));

            // The session is updated and saved only after the model returns, so a failed call
            // leaves the stored notes untouched.
            Session.Notes = notes;
            Session.NotesAt = DateTimeOffset.UtcNow;
            _store.Save(Session);
            Notes = notes;
        }
        catch (Exception ex) when (ex is OpenAiException or HttpRequestException or IOException or TaskCanceledException)
        {
            NotesError = "Couldn't write the notes: " + ex.Message;
        }
        finally
        {
            IsWritingNotes = false;
        }
    }

    private bool CanAsk() => !IsAsking && _generator is not null && !string.IsNullOrWhiteSpace(Question);

    /// Asks a question about this session. The exchange is added to the session and stored when
    /// the session keeps its transcript.
    [RelayCommand(CanExecute = nameof(CanAsk))]
    private async Task Ask()
    {
        // Clears the input before the request starts. Setting IsAsking also disables AskCommand
        // through NotifyCanExecuteChangedFor.
        var q = Question.Trim();
        Question = "";
        IsAsking = true;

        var turn = new ChatTurn(q);
        Chat.Add(turn);

        // When the timeout expires, the stream throws OperationCanceledException, which the catch
        // below turns into the answer text.
        _askCts = new CancellationTokenSource(TimeSpan.FromMinutes(2));

        var sb = new StringBuilder();
        try
        {
            var assistant = new CallAssistant(_generator!);
            var context = SessionContext.Build(Session, _library);

            await Task.Run(async () =>
            {
                await foreach (var chunk in assistant.AskAsync(Session, context, q, _askCts.Token))
                {
                    sb.Append(chunk);
                    // Each chunk publishes the whole answer so far. Chunks "Hel" then "lo" show
                    // "Hel", then "Hello". The local copy means the queued action sees that
                    // moment's text, not later appends.
                    var text = sb.ToString();
                    _ui(() => turn.Answer = text);
                }
            });

            turn.Answer = sb.ToString();
            // The exchange is always added to Session.Chat in memory, but it is written to disk
            // only when the session keeps its transcript.
            Session.Chat.Add(new SessionChat(q, turn.Answer, DateTimeOffset.UtcNow));
            if (Session.SaveTranscript) _store.Save(Session);
        }
        catch (Exception ex) when (ex is OpenAiException or HttpRequestException or IOException or OperationCanceledException)
        {
            // The error message replaces any partial answer, and the failed exchange is not added
            // to Session.Chat.
            turn.Answer = "Couldn't answer: " + ex.Message;
        }
        finally
        {
            turn.IsStreaming = false;
            IsAsking = false;
        }
    }

    [RelayCommand]
    private void StartOrJoin() => _start();

    /// Rebuilds the notes, the timeline and the facts from the session.
    public void Refresh()
    {
        Notes = Session.Notes;

        Timeline.Clear();
        // Merges transcript lines and answers into one time-ordered list. Answers get 1 ms added,
        // so an answer stamped at the same instant as a line sorts after it. Lines carry feedback
        // 0, and answers carry their own Feedback.
        foreach (var line in Session.Transcript.Select(l => (l.At, new TimelineItem("line",
                     l.Speaker == Speaker.Interviewer ? "Interviewer" : "You", l.Text,
                     l.At.ToLocalTime().ToString("HH:mm:ss"), l.Speaker == Speaker.Interviewer, false, 0)))
            .Concat(Session.Answers.Select(a => (a.At.AddMilliseconds(1), new TimelineItem(a.Kind.ToString(),
                     a.Kind == AnswerKind.Chat ? "Chat" : a.Kind == AnswerKind.Screenshot ? "Screenshot" : "Answer",
                     a.Text, a.At.ToLocalTime().ToString("HH:mm:ss"), false, true, a.Feedback))))
                     .OrderBy(x => x.Item1))
            Timeline.Add(line.Item2);

        Facts.Clear();
        var resume = _library.Find(Session.ResumeId);

        // Regular sessions relabel Company and Role as "With" and "About".
        Add(Session.Mode == SessionMode.Regular ? "With" : "Company", Session.Company);
        Add(Session.Mode == SessionMode.Regular ? "About" : "Role", Session.Role);
        Add("Mode", Session.Mode.ToString());
        Add("Created", Session.CreatedAt.ToLocalTime().ToString("f"));
        Add("Started", Session.StartedAt?.ToLocalTime().ToString("f"));
        Add("Ended", Session.EndedAt?.ToLocalTime().ToString("f"));
        Add("Time live", Session.Duration > TimeSpan.Zero ? CallSession.FormatDuration(Session.Duration) : null);
        // Shows "None" when no resume was chosen and "Deleted" when the id no longer resolves in
        // the library.
        Add("Resume", resume?.Name ?? (Session.ResumeId is null ? "None" : "Deleted"));
        // Documents that Find doesn't return drop out through OfType.
        Add("Documents", string.Join(", ", Session.DocumentIds.Select(_library.Find).OfType<LibraryItem>().Select(d => d.Name)));
        // Falls back to the stored language value when it isn't in the settings list.
        Add("Language", SettingsViewModel.Languages.FirstOrDefault(l => l.Value == Session.Language)?.Label ?? Session.Language);
        Add("Answer length", Session.Length.ToString());
        Add("Answers shown", Session.Answers.Count.ToString());
        // Shown only when at least one answer has positive feedback.
        Add("Rated helpful", Session.Answers.Count(a => a.Feedback > 0) is > 0 and var n ? n.ToString() : null);
        Add("Keep transcript", Session.SaveTranscript ? "Yes" : "No");
        // Long text is cut to its first 280 characters, followed by an ellipsis.
        Add(Session.Mode == SessionMode.Regular ? "Brief" : "Job description",
            Session.JobDescription.Length > 280 ? Session.JobDescription[..280] + "…" : Session.JobDescription);
        Add("Instructions", Session.ExtraInstructions);

        // These properties are computed from the session, so they are re-announced after a
        // rebuild.
        OnPropertyChanged(nameof(Title));
        OnPropertyChanged(nameof(Subtitle));
        OnPropertyChanged(nameof(HasTranscript));
        OnPropertyChanged(nameof(CanWriteNotes));
        OnPropertyChanged(nameof(PrimaryLabel));
    }

    private void Add(string label, string? value)
    {
        // Blank values add no row.
        if (!string.IsNullOrWhiteSpace(value)) Facts.Add(new FactRow(label, value));
    }

    /// The session as Markdown — the notes first, then the exchange underneath.
    public string ToMarkdown()
    {
        var sb = new StringBuilder();
        // The body comes from Timeline, so it matches the last Refresh rather than the live
        // session.
        sb.AppendLine($"# {Title}").AppendLine().AppendLine(Subtitle);
        if (HasNotes) sb.AppendLine().AppendLine(Notes);

        sb.AppendLine().AppendLine("## Transcript").AppendLine();
        foreach (var t in Timeline)
            sb.AppendLine(t.IsAnswer
                ? $"> **{t.Who}** ({t.Time}): {t.Text.Replace("\n", "\n> ")}"
                : $"- **{t.Who}** ({t.Time}): {t.Text}");

        return sb.ToString();
    }
}
