using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Library;
using Peekaboo.Core.Web;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>One row of the library list - what's on screen for a resume or document.</summary>
public sealed record LibraryRow(string Id, string Name, string Detail, string Preview);

/// <summary>
/// A page of the library - resumes or documents - over the shared <see cref="LibraryStore"/>.
///
/// The two pages are the same page ([Kind] decides which): a list of what's there, an Add menu
/// (file / blank / paste a link), and an inline editor for the selection. Opening the page
/// refreshes from the file, so edits made anywhere - including by the copilot - show up.
/// </summary>
public sealed partial class LibraryPageViewModel : ObservableObject
{
    private readonly LibraryStore _store;
    private readonly WebPageReader _pages;

    /// <summary>
    /// Without a reader the shared WebLinks.Reader is used. Reload runs here, so Items is filled
    /// before the page is shown.
    /// </summary>
    public LibraryPageViewModel(LibraryStore store, LibraryKind kind, WebPageReader? pages = null)
    {
        _store = store;
        _pages = pages ?? WebLinks.Reader;
        Kind = kind;
        Reload();
    }

    public LibraryKind Kind { get; }
    public string Heading => Kind == LibraryKind.Resume ? "Resumes" : "Documents";
    public string Blurb => Kind == LibraryKind.Resume
        ? "Answers are grounded in the resume you pick for each session. Import a PDF or Word file, or paste the text."
        : "Briefs, notes, playbooks and pricing sheets the copilot can quote from during a call. Add a file, paste text, or paste a link to a page.";
    public string Noun => Kind == LibraryKind.Resume ? "resume" : "document";

    // ---- paste a link --------------------------------------------------------------------

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddFromLinkCommand))]
    private string _linkText = "";

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddFromLinkCommand))]
    private bool _isReadingLink;

    /// <summary>Only documents come from links - a resume off a careers page is a guess.</summary>
    public bool CanAddFromLink => Kind == LibraryKind.Document;

    /// <summary>
    /// Whitespace-only text can't run the command. Whether it is a real URL is checked only once it
    /// runs.
    /// </summary>
    private bool CanReadLink() => !IsReadingLink && LinkText.Trim().Length > 0;

    [RelayCommand(CanExecute = nameof(CanReadLink))]
    private async Task AddFromLinkAsync()
    {
        if (!WebPageReader.TryParseUrl(LinkText, out var url))
        {
            Error = "That isn't a web link. Paste the full address (https://...).";
            return;
        }

        // Setting this disables the command through NotifyCanExecuteChanged, so a second click
        // can't start an overlapping read.
        IsReadingLink = true;
        Error = null;
        try
        {
            var page = await _pages.ReadAsync(url);

            // A page recognised as a job posting gives its description; an empty description falls
            // back to the whole page text.
            var text = page.Job is { Description.Length: > 0 } job
                ? job.Description
                : page.Text;
            // Under 40 characters is treated as a page that needed sign-in or script. It is thrown
            // so the same catch sets Error and the finally still clears IsReadingLink.
            if (text.Length < 40)
                throw new WebPageException(
                    $"{page.Site} showed Peekaboo almost nothing (it needs a sign-in, or builds the page with script). " +
                    "Copy the text and use Paste text instead.");

            // Titles over 80 characters are cut to 80, trimmed and given "..."; a 100-character
            // title becomes at most 83.
            var name = page.Title.Length > 80 ? page.Title[..80].TrimEnd() + "..." : page.Title;
            // The source address leads the stored text, so it travels with the document and counts
            // in its word total.
            var item = _store.Add(Kind, name, $"Source: {page.Url}\n\n{text}", page.Site);
            LinkText = "";
            Reload();
            SelectedId = item.Id;
            Status = "Added from " + page.Site;
        }
        catch (WebPageException e)
        {
            Error = e.Message;
        }
        finally
        {
            IsReadingLink = false;
        }
    }

    /// <summary>The list of items. Rebuilt by [Reload].</summary>
    public ObservableCollection<LibraryRow> Items { get; } = new();

    /// <summary>
    /// Opens a file picker and returns the chosen file's path, or null if the user backed out.
    /// Injected by HomeWindow, which owns the dialog.
    /// </summary>
    public Func<string?>? PickFile { get; set; }

    public bool HasItems => Items.Count > 0;
    public bool IsEditing => SelectedId is not null;

    /// <summary>Word count shown under the editor, so it's obvious when text is too long to send.</summary>
    public string EditWords
    {
        get
        {
            // Only spaces, tabs and line breaks split words, so "a-b" or "a,b" count as one word.
            var n = EditText.Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
            return $"{n:N0} words";
        }
    }

    public void Reload()
    {
        Items.Clear();
        foreach (var item in _store.Of(Kind))
        {
            // The first three non-empty lines are joined with spaces, then cut at 140 characters
            // with an ellipsis.
            var preview = string.Join(' ', item.Text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries).Take(3));
            if (preview.Length > 140) preview = preview[..140] + "…";
            var detail = $"{item.Words:N0} words · {item.FileName ?? "pasted"} · {item.UpdatedAt.ToLocalTime():d MMM}";
            Items.Add(new LibraryRow(item.Id, item.Name, detail, preview));
        }
        OnPropertyChanged(nameof(HasItems));

        // The selection can point at something the KB has since lost.
        if (SelectedId is not null && _store.Find(SelectedId) is null) SelectedId = null;
    }

    [RelayCommand]
    private void Select(LibraryRow row) => SelectedId = row.Id;

    /// <summary>Import a PDF / DOCX / TXT and keep its text.</summary>
    [RelayCommand]
    private void Import()
    {
        var path = PickFile?.Invoke();
        // A missing picker and a cancelled dialog both end here with nothing changed.
        if (path is null) return;

        try
        {
            var text = ResumeLoader.Load(path);
            var item = _store.Add(Kind, Path.GetFileNameWithoutExtension(path), text, Path.GetFileName(path));
            Reload();
            SelectedId = item.Id;
            Error = null;
        }
        catch (Exception e) when (e is IOException or InvalidDataException or NotSupportedException or UnauthorizedAccessException)
        {
            Error = e.Message;
        }
    }

    /// <summary>A blank item to type into - the "write my resume inline" path.</summary>
    [RelayCommand]
    private void AddBlank()
    {
        var item = _store.Add(Kind, Kind == LibraryKind.Resume ? "New resume" : "New document", "", null);
        Reload();
        SelectedId = item.Id;
    }

    // ---- editing the selection -----------------------------------------------------------

    [ObservableProperty] private string? _selectedId;
    [ObservableProperty] private string _editName = "";
    [ObservableProperty] private string _editText = "";

    partial void OnSelectedIdChanged(string? value)
    {
        var item = _store.Find(value);
        EditName = item?.Name ?? "";
        EditText = item?.Text ?? "";
        // A stale "Saved" or "Added" message would otherwise carry over to a different item.
        Status = null;
        OnPropertyChanged(nameof(IsEditing));
    }

    partial void OnEditTextChanged(string value) => OnPropertyChanged(nameof(EditWords));

    [RelayCommand]
    private void Save()
    {
        if (SelectedId is null) return;
        try
        {
            _store.Update(SelectedId, EditName, EditText);
            var id = SelectedId;
            Reload();
            // Reload can null SelectedId, which clears the editor through OnSelectedIdChanged.
            // Restoring the saved id afterwards reloads the editor from the store, so it shows
            // what was actually kept.
            SelectedId = id;
            Status = "Saved";
        }
        catch (Exception e) when (e is IOException or KeyNotFoundException or UnauthorizedAccessException)
        {
            Error = e.Message;
        }
    }

    [RelayCommand]
    private void Delete()
    {
        if (SelectedId is null) return;
        // The selection is cleared before Reload, so the editor empties and Reload never looks up
        // the removed id.
        _store.Remove(SelectedId);
        SelectedId = null;
        Reload();
    }

    [RelayCommand]
    private void Close() => SelectedId = null;

    [ObservableProperty] private string? _error;
    [ObservableProperty] private string? _status;
}
