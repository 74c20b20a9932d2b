/*
 * Fills in a job's details, asks the answer generator to tailor a saved resume to that job, and
 * then lets the user keep the result. FillFromLinkAsync passes the link or pasted posting to
 * JobLinkFiller, which can set Company, Role and JobDescription. WriteAsync streams ResumeWriter
 * pieces on a worker thread and pushes the growing text to the UI through the injected dispatcher.
 * The finished Output can be saved to the library, exported as a .docx or copied, and these
 * actions do nothing while HasOutput is false.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Text;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Web;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>
/// Tailors a saved resume to a target role from the Resume studio — a
/// detached writing run, no session's transcript/context. Like the cover
/// letter it's resume-bound: one resume, this role and company. Output lands
/// in Word, in the doc area, on the clipboard, or saved back to the library
/// as a new resume version.
/// </summary>
public sealed partial class ResumeMakerViewModel(
    LibraryStore library, Func<IAnswerGenerator?> generator, Action<Action> ui,
    WebPageReader? pages = null) : ObservableObject
{
    readonly LibraryStore _library = library;
    readonly Func<IAnswerGenerator?> _generator = generator;
    readonly Action<Action> _ui = ui;

    /// <summary>
    /// The filler uses the same generator factory and the same optional page reader as this view
    /// model.
    /// </summary>
    readonly JobLinkFiller _filler = new(generator, pages);

    /// <summary>The job's page URL. Pasting one and moving on fills the rest.</summary>
    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(FillFromLinkCommand))]
    public partial string JobLink { get; set; } = "";

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(FillFromLinkCommand))]
    public partial bool IsFilling { get; set; }

    public ObservableCollection<Choice<string>> Resumes { get; } = [];
    [ObservableProperty] public partial Choice<string>? Resume { get; set; }
    [ObservableProperty] public partial string Role { get; set; } = "";
    [ObservableProperty] public partial string Company { get; set; } = "";
    [ObservableProperty] public partial string JobDescription { get; set; } = "";

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasOutput))]
    public partial string Output { get; set; } = "";

    [ObservableProperty] [NotifyCanExecuteChangedFor(nameof(WriteCommand))]
    public partial bool IsWriting { get; set; }

    [ObservableProperty] public partial string? Status { get; set; }
    [ObservableProperty] public partial string? Error { get; set; }

    /// <summary>Returns the chosen save path for a .docx. Injected so the VM stays UI-free.</summary>
    public Func<string, string?>? PickSavePath { get; set; }

    public bool HasOutput => Output.Length > 0;

    partial void OnJobLinkChanged(string oldValue, string newValue)
    {
        // Auto-fill only runs when an empty field receives a URL longer than 10 characters in one
        // change, as a paste does. Typing a URL by hand does not trigger it: the first keystroke
        // is too short, and later keystrokes have a non-empty old value.
        if (string.IsNullOrEmpty(oldValue) && newValue.Length > 10
            && WebPageReader.TryParseUrl(newValue, out _)
            && FillFromLinkCommand.CanExecute(null))
            FillFromLinkCommand.Execute(null);
    }

    bool CanFill() => !IsFilling;

    [RelayCommand(CanExecute = nameof(CanFill))]
    async Task FillFromLinkAsync()
    {
        IsFilling = true;
        Error = null;
        Status = "Reading the posting…";

        // A blank or whitespace-only link falls back to the description, so the text of a pasted
        // posting can be parsed instead.
        var text = JobLink.Trim().Length > 0 ? JobLink : JobDescription;
        var result = await _filler.FillAsync(text, SessionMode.Interview);

        // IsFilling is reset before the error check, so the fill command becomes available again
        // on either outcome.
        IsFilling = false;
        if (result.Error is { } problem)
        {
            Status = null;
            Error = problem;
            return;
        }

        var details = result.Details;
        // Only non-empty results overwrite a field, so anything the filler missed keeps what the
        // user typed.
        if (details.Company.Length > 0) Company = details.Company;
        if (details.Role.Length > 0) Role = details.Role;
        if (details.Description.Length > 0) JobDescription = details.Description;
        Status = JobLinkFiller.Describe(details, SessionMode.Interview);
    }

    /// <summary>Repopulates the resume picker, keeping the current choice.</summary>
    public void Reload()
    {
        // The id is captured before Clear, which can reset the bound selection. If that id is
        // gone, the first resume is chosen, or null when the library has none.
        var keep = Resume?.Value;
        Resumes.Clear();
        foreach (var item in _library.Of(LibraryKind.Resume))
            Resumes.Add(new Choice<string>(item.Id, item.Name));
        Resume = Resumes.FirstOrDefault(r => r.Value == keep) ?? (Resumes.Count > 0 ? Resumes[0] : null);
    }

    bool CanWrite() => !IsWriting;

    [RelayCommand(CanExecute = nameof(CanWrite))]
    async Task WriteAsync()
    {
        var resume = _library.Find(Resume?.Value)?.Text;
        // This covers both no selection and a resume whose text is blank.
        if (string.IsNullOrWhiteSpace(resume))
        {
            Error = "Pick a resume first (add one under Resumes).";
            return;
        }

        // The factory is called on each write, and a null result stops the write with a prompt to
        // add the key.
        var gen = _generator();
        if (gen is null)
        {
            Error = "Add your OpenAI API key in Settings first.";
            return;
        }

        IsWriting = true;
        Error = null;
        Status = null;
        // Clearing Output first makes HasOutput false, so save, export and copy do nothing while a
        // new version streams in.
        Output = "";
        var sb = new StringBuilder();
        try
        {
            var writer = new ResumeWriter(gen);
            await Task.Run(async () =>
            {
                await foreach (var piece in writer.WriteAsync(resume, Role, Company, JobDescription))
                {
                    sb.Append(piece);
                    // Each piece snapshots the accumulated text into a local, so the posted UI
                    // update gets a fixed string while the builder keeps growing on the worker
                    // thread.
                    var text = sb.ToString();
                    _ui(() => Output = text);
                }
            });
            // After the await, the final text is trimmed and set once, replacing the last streamed
            // value.
            Output = sb.ToString().Trim();
        }
        catch (Exception ex) when (ex is OpenAiException or HttpRequestException or TaskCanceledException)
        {
            Error = "Couldn't write the resume: " + ex.Message;
        }
        finally
        {
            // Runs after success or a caught failure, so Write is enabled again.
            IsWriting = false;
        }
    }

    [RelayCommand]
    void SaveToLibrary()
    {
        if (!HasOutput) return;
        // Name it by what it's for, so several tailored versions read well side by side.
        var name = string.Join(" - ", new[] { _library.Find(Resume?.Value)?.Name ?? "Resume", Role.Trim(), Company.Trim() }
            .Where(s => s.Length > 0));
        _library.Add(LibraryKind.Resume, name, Output);
        Status = $"Saved to Resumes as \"{name}\".";
        Reload();                                   // it joins the picker, ready for the next role
    }

    [RelayCommand]
    void ExportWord()
    {
        if (!HasOutput) return;
        // For role Engineer and company Acme, the suggested name is "Engineer Acme".
        var suggested = (Role.Length > 0 ? Role : "Resume") + (Company.Length > 0 ? " " + Company : "");
        // Splitting on invalid file-name characters and joining the pieces removes those
        // characters, so "QA/Test" becomes "QATest.docx".
        var name = string.Concat(suggested.Split(Path.GetInvalidFileNameChars())) + ".docx";
        var path = PickSavePath?.Invoke(name);
        // A missing picker also ends up here, because the null-conditional call then returns null.
        if (path is null) return;                   // cancelled

        try
        {
            DocxWriter.Write(path, Output);
            Status = "Exported " + Path.GetFileName(path);
        }
        catch (IOException ex)
        {
            Error = "Couldn't save the Word file: " + ex.Message;
        }
    }

    [RelayCommand]
    void Copy() => SessionExport.CopyText(Output);
}
