/*
 * Backs the form that creates or edits a call session. The constructor copies the session's fields
 * into observable properties and builds the resume and document lists from the library. Apply
 * writes those properties back into the same session object and returns it. Filling from a link
 * goes through JobLinkFiller asynchronously, and IsFilling gates the command while a fill runs.
 * Importing a file adds it to the library and rebuilds both lists without losing current
 * selections, and a change of mode re-raises every mode-dependent label.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Web;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

public sealed partial class SessionEditorViewModel : ObservableObject
{
    private readonly CallSession _session;
    private readonly LibraryStore _library;
    private readonly Func<LibraryKind, string?> _pickFile;
    private readonly JobLinkFiller _filler;

    public ObservableCollection<Choice<string>> Resumes { get; } = new();
    public ObservableCollection<DocumentChoice> DocumentChoices { get; } = new();

    public SessionEditorViewModel(CallSession session, LibraryStore library, bool isNew,
        Func<LibraryKind, string?> pickFile, Func<IAnswerGenerator?>? generator = null, WebPageReader? pages = null)
    {
        _session = session;
        _library = library;
        _pickFile = pickFile;
        _filler = new JobLinkFiller(generator, pages);
        IsNew = isNew;

        Company = session.Company;
        Role = session.Role;
        Mode = session.Mode;
        // Assigns the backing field rather than the property, so OnJobLinkChanged does not run and
        // an existing link does not start an automatic fill when the editor opens.
        _jobLink = session.JobPostingUrl;
        JobDescription = session.JobDescription;
        ExtraInstructions = session.ExtraInstructions;
        // Falls back to the first listed language when the session's stored value matches none of
        // the choices.
        Language = SettingsViewModel.Languages.FirstOrDefault(l => l.Value == session.Language)
            ?? SettingsViewModel.Languages[0];
        Length = session.Length;
        SaveTranscript = session.SaveTranscript;
        LoadLibrary(session.ResumeId, session.DocumentIds);
    }

    public bool IsNew { get; }
    public string Heading => IsNew ? "Create session" : "Edit session";
    /// <summary>
    /// Every mode except Regular gets the job-interview wording; OnModeChanged raises change
    /// notifications for all of these computed labels.
    /// </summary>
    public string CompanyLabel => Mode != SessionMode.Regular ? "Company" : "Who is the call with?";
    public string RoleLabel => Mode != SessionMode.Regular ? "Role" : "What is it about?";
    public string RolePlaceholder => Mode != SessionMode.Regular ? "Software Developer" : "Q3 renewal, discovery call…";
    public string BriefLabel => Mode != SessionMode.Regular ? "Job description" : "Call brief";
    public bool IsMock => Mode == SessionMode.Mock;
    public string LinkLabel => Mode != SessionMode.Regular ? "Job posting" : "Brief or company page";

    public string LinkPlaceholder => Mode != SessionMode.Regular
        ? "Paste or drop a link to the job posting"
        : "Paste or drop a link to a brief or the company's site";

    [ObservableProperty] private string _company = "";

    [ObservableProperty] private string _role = "";

    [ObservableProperty]
    private SessionMode _mode;

    [ObservableProperty] private Choice<string>? _resume;
    [ObservableProperty] private string _jobDescription = "";
    [ObservableProperty] private string _extraInstructions = "";
    [ObservableProperty] private Choice<string>? _language;
    [ObservableProperty] private AnswerLength _length;
    [ObservableProperty] private bool _saveTranscript;
    [ObservableProperty] private string? _error;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(FillFromLinkCommand))]
    private string _jobLink = "";

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(FillFromLinkCommand))]
    private bool _isFilling;

    [ObservableProperty] private string? _fillStatus;

    /// <summary>
    /// Only IsFilling blocks the command; the NotifyCanExecuteChangedFor attributes re-evaluate it
    /// whenever IsFilling or JobLink changes.
    /// </summary>
    private bool CanFill() => !IsFilling;

    [RelayCommand(CanExecute = nameof(CanFill))]
    private async Task FillFromLinkAsync()
    {
        // When the link box is blank, the job description text is handed to the filler instead; a
        // non-blank link is passed untrimmed.
        var link = JobLink.Trim().Length > 0 ? JobLink : JobDescription;
        IsFilling = true;
        Error = null;
        FillStatus = Mode == SessionMode.Regular ? "Reading the brief…" : "Reading the posting…";
        var result = await _filler.FillAsync(link, Mode);
        // Cleared before the result is checked, so the command is enabled again on both the error
        // and the success path.
        IsFilling = false;

        if (result.Error is { } error)
        {
            FillStatus = null;
            Error = error;
            return;
        }

        // A result without an Error is expected to carry Details.
        var d = result.Details!;
        // Only non-empty extracted values overwrite the form, so text the user already typed
        // survives a partial extraction.
        if (d.Company.Length > 0) Company = d.Company;
        if (d.Role.Length > 0) Role = d.Role;
        if (d.Description.Length > 0) JobDescription = d.Description;
        FillStatus = JobLinkFiller.Describe(d, Mode);
    }

    [RelayCommand]
    private void SetMode(string? mode)
    {
        if (Enum.TryParse<SessionMode>(mode, out var value)) Mode = value;
    }

    [RelayCommand]
    private void SetLength(string? value)
    {
        if (Enum.TryParse<AnswerLength>(value, out var length)) Length = length;
    }

    [RelayCommand] private void ImportResume() => Import(LibraryKind.Resume);
    [RelayCommand] private void ImportDocument() => Import(LibraryKind.Document);

    private void Import(LibraryKind kind)
    {
        // A null path means the picker was cancelled or no picker was supplied, and nothing
        // changes.
        var path = _pickFile?.Invoke(kind);
        if (path is null) return;
        try
        {
            var text = ResumeLoader.Load(path);
            var item = _library.Add(kind, Path.GetFileNameWithoutExtension(path), text, Path.GetFileName(path));
            // Selections must be read before LoadLibrary clears the rows, or every ticked document
            // would come back unticked; a newly imported document is added as ticked.
            var selected = DocumentChoices.Where(d => d.IsSelected).Select(d => d.Id).ToList();
            if (kind == LibraryKind.Document) selected.Add(item.Id);
            // A newly imported resume becomes the selected one; otherwise the current resume
            // choice is kept.
            LoadLibrary(kind == LibraryKind.Resume ? item.Id : Resume?.Value, selected);
            Error = null;
        }
        catch (Exception ex) when (ex is IOException or InvalidDataException or NotSupportedException or UnauthorizedAccessException)
        {
            Error = ex.Message;
        }
    }

    private void LoadLibrary(string? resumeId, IReadOnlyCollection<string> documentIds)
    {
        Resumes.Clear();
        // The null-valued "No resume" entry sits at index 0, so it is the fallback when the id is
        // null or no longer in the library.
        Resumes.Add(new Choice<string>(null, "No resume"));
        foreach (var r in _library.Of(LibraryKind.Resume)) Resumes.Add(new Choice<string>(r.Id, r.Name));
        Resume = Resumes.FirstOrDefault(r => r.Value == resumeId) ?? Resumes[0];

        DocumentChoices.Clear();
        foreach (var d in _library.Of(LibraryKind.Document))
            DocumentChoices.Add(new DocumentChoice(d.Id, d.Name, $"{d.Words:N0} words")
            {
                IsSelected = documentIds.Contains(d.Id)
            });
    }

    /// <summary>Writes the form back and returns what was edited.</summary>
    public CallSession Apply()
    {
        _session.Company = Company.Trim();
        _session.Role = Role.Trim();
        _session.Mode = Mode;
        _session.ResumeId = Resume?.Value;
        _session.DocumentIds = DocumentChoices.Where(d => d.IsSelected).Select(d => d.Id).ToList();
        _session.JobDescription = JobDescription.Trim();
        // The link is stored in the form returned by TryParseUrl; text that does not parse is
        // saved as an empty string.
        _session.JobPostingUrl = WebPageReader.TryParseUrl(JobLink, out var url) ? url.ToString() : "";
        _session.ExtraInstructions = ExtraInstructions.Trim();
        // The constructor always assigns a language, so this is non-null unless the view sets the
        // property to null.
        _session.Language = Language!.Value;
        _session.Length = Length;
        _session.SaveTranscript = SaveTranscript;
        return _session;
    }

    partial void OnJobLinkChanged(string oldValue, string newValue)
    {
        // Fires only when the field goes from empty to a parseable URL longer than 10 characters
        // in one change, as when a link is pasted into a blank box. Typing one character at a time
        // fails the length check first, and later edits have a non-empty old value. The CanExecute
        // check stops a second fill from starting while one is running.
        if (string.IsNullOrEmpty(oldValue) && newValue.Length > 10
            && WebPageReader.TryParseUrl(newValue, out _)
            && FillFromLinkCommand.CanExecute(null))
            FillFromLinkCommand.Execute(null);
    }

    partial void OnModeChanged(SessionMode value)
    {
        OnPropertyChanged(nameof(CompanyLabel));
        OnPropertyChanged(nameof(RoleLabel));
        OnPropertyChanged(nameof(RolePlaceholder));
        OnPropertyChanged(nameof(BriefLabel));
        OnPropertyChanged(nameof(IsMock));
        OnPropertyChanged(nameof(LinkLabel));
        OnPropertyChanged(nameof(LinkPlaceholder));
    }
}

/// <summary>A selectable row in the document list.</summary>
public sealed partial class DocumentChoice(string id, string name, string detail) : ObservableObject
{
    public string Id { get; } = id;
    public string Name { get; } = name;
    public string Detail { get; } = detail;
    /// <summary>
    /// The only mutable state on a row; Import and Apply both read it to build the list of selected
    /// document ids.
    /// </summary>
    [ObservableProperty] private bool _isSelected;
}
