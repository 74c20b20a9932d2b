/*
 * These tests drive the session editor and session detail view models against a library and
 * session store in a per-test folder, with FakeGenerator standing in for the model. Saves are
 * checked by reloading through a fresh SessionStore, so they prove the data reached disk rather
 * than staying in memory.
 */
using Peekaboo.Core.Audio;
using Peekaboo.Core.Library;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Tests;
using Peekaboo.Desktop.ViewModels;
using Xunit;

namespace Peekaboo.Desktop.Tests;

public sealed class SessionPageTests
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets its own folder from
    /// Temp.Folder().
    /// </summary>
    private readonly string _folder = Temp.Folder();
    /// <summary>
    /// Each read makes a new LibraryStore, but all of them use the same library.json in this test's
    /// folder.
    /// </summary>
    private LibraryStore Library => new(Path.Combine(_folder, "library.json"));

    [Fact]
    public void The_editor_saves_a_new_session_with_its_fields()
    {
        var library = Library;
        // The resume is added as well so the test can show that only the Document entry is offered
        // as a document choice.
        var resume = library.Add(LibraryKind.Resume, "CV", "Ten years of C#.");
        var brief = library.Add(LibraryKind.Document, "Brief", "Pricing notes.");
        var editor = new SessionEditorViewModel(new CallSession(), library, isNew: true, _ => null);
        editor.SetModeCommand.Execute("Mock");
        // The padding shows that the company is trimmed to "Acme" on save.
        editor.Company = " Acme ";
        editor.Role = "Engineer";
        editor.Resume = editor.Resumes.Single(r => r.Value == resume.Id);
        // Single() passes only because the résumé is not listed among the document choices.
        editor.DocumentChoices.Single().IsSelected = true;
        editor.Language = SettingsViewModel.Languages.Single(l => l.Value == "de");

        // As the dashboard's Save does.
        new SessionStore(_folder).Save(editor.Apply());

        // A new store reads the file back, which proves the session was written to disk.
        var saved = Assert.Single(new SessionStore(_folder).LoadAll());
        Assert.Equal((SessionMode.Mock, "Acme", "Engineer", resume.Id, "de"),
            (saved.Mode, saved.Company, saved.Role, saved.ResumeId, saved.Language));
        Assert.Equal([brief.Id], saved.DocumentIds);
    }

    [Fact]
    public async Task A_pasted_posting_fills_the_editor()
    {
        // The fake returns this JSON as the generator's reply, and the editor copies its company,
        // role and description into the fields.
        var editor = new SessionEditorViewModel(new CallSession(), Library, isNew: true, _ => null,
            () => new FakeGenerator("""{"company":"Acme","role":"Platform engineer","description":"- Run the build farm"}"""));
        // The job description holds the pasted posting, and the command reads it from there.
        editor.JobDescription = "Acme is hiring a platform engineer to run its build farm in London.";

        await editor.FillFromLinkCommand.ExecuteAsync(null);

        Assert.Null(editor.Error);
        Assert.Equal(("Acme", "Platform engineer", "- Run the build farm"), (editor.Company, editor.Role, editor.JobDescription));
        Assert.Equal("Filled the company, role and job description from the text. Check them before you save.", editor.FillStatus);
    }

    [Fact]
    public async Task Writing_notes_on_a_stored_session_saves_them()
    {
        var store = new SessionStore(_folder);
        var session = Transcribed();
        // The two streamed chunks join to "Asked about pricing. ", and the stored notes are the
        // trimmed "Asked about pricing.". The a => a() argument runs each passed action at once,
        // so updates happen before the await returns.
        var detail = new SessionDetailViewModel(session, Library, store, new FakeGenerator("Asked about ", "pricing. "),
            a => a(), () => { });

        await detail.WriteNotesAsync();

        Assert.Null(detail.NotesError);
        Assert.Equal("Asked about pricing.", detail.Notes);
        Assert.Equal("Asked about pricing.", Assert.Single(new SessionStore(_folder).LoadAll()).Notes);
    }

    [Fact]
    public async Task A_question_about_a_stored_session_is_answered_and_kept()
    {
        var store = new SessionStore(_folder);
        var detail = new SessionDetailViewModel(Transcribed(), Library, store, new FakeGenerator("They asked ", "about pricing."),
            a => a(), () => { });
        detail.Question = "What did they ask?";

        await detail.AskCommand.ExecuteAsync(null);

        var turn = Assert.Single(detail.Chat);
        // After the stream ends, the turn holds the joined chunks and is no longer marked as
        // streaming.
        Assert.Equal(("They asked about pricing.", false), (turn.Answer, turn.IsStreaming));
        var chat = Assert.Single(Assert.Single(new SessionStore(_folder).LoadAll()).Chat);
        Assert.Equal(("What did they ask?", "They asked about pricing."), (chat.Question, chat.Answer));
    }

    [Fact]
    public void Session_detail_labels_facts_as_the_editor_does_for_each_mode()
    {
        // Returns the labels of the three known facts, joined with "/", for a session in the given
        // mode.
        string Labels(SessionMode mode)
        {
            var session = new CallSession { Mode = mode, Company = "Acme", Role = "Renewal", JobDescription = "Notes." };
            var detail = new SessionDetailViewModel(session, Library, new SessionStore(_folder), new FakeGenerator(), a => a(), () => { });
            // The filter keeps only the facts whose values were set here, so other facts the
            // detail lists do not change the result.
            return string.Join("/", detail.Facts.Where(f => f.Value is "Acme" or "Renewal" or "Notes.").Select(f => f.Label));
        }

        Assert.Equal("Company/Role/Job description", Labels(SessionMode.Interview));
        Assert.Equal("With/About/Brief", Labels(SessionMode.Regular));
    }

    /// <summary>
    /// Builds an ended session with one interviewer line, so the notes and the question have a
    /// transcript to work from.
    /// </summary>
    private static CallSession Transcribed() => new()
    {
        Company = "Acme",
        State = SessionState.Ended,
        Transcript = [new SessionLine(Speaker.Interviewer, "What would this cost us?", DateTimeOffset.UtcNow)],
    };
}
