using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;

namespace Peekaboo.Core.Sessions;

/// <summary>Turns a session plus the library into the context the AI needs. Without a library
/// the resume is empty and no documents are attached.</summary>
public static class SessionContext
{
    public static InterviewContext Build(CallSession session, LibraryStore? library)
    {
        var context = new InterviewContext
        {
            Company = session.Company,
            Role = session.Role,
            Mode = session.Mode,
            JobDescription = session.JobDescription,
            ExtraInstructions = session.ExtraInstructions,
            Language = session.Language,
            Length = session.Length
        };

        // A missing library, an unknown ResumeId or an item without a match all give an empty
        // resume, never null.
        context.Resume = library?.Find(session.ResumeId)?.Text ?? "";
        context.Documents = library == null
            ? System.Array.Empty<ContextDocument>()
            : [.. session.DocumentIds.Select(library.Find).OfType<LibraryItem>()
                                   .Select(d => new ContextDocument(d.Name, d.Text))];
        return context;
    }
}

/// <summary>Uses the answer generator for work on the whole call: concise notes from the
/// transcript, and free-form questions about the call.</summary>
public sealed class CallAssistant
{
    private readonly IAnswerGenerator generator;

    public CallAssistant(IAnswerGenerator generator)
    {
        this.generator = generator;
    }

    /// <summary>Concise notes on the call; empty when nothing was transcribed.</summary>
    public async Task<string> WriteNotesAsync(CallSession session, InterviewContext context, CancellationToken ct = default)
    {
        var entries = session.Transcript.Select(l => l.ToEntry()).ToList();
        // An empty transcript returns before the generator is called, so no request is made.
        if (entries.Count == 0) return "";

        // Earlier answers go in alongside the transcript so the notes can cover what was already
        // suggested.
        var answers = session.Answers.Select(a => a.ToTurn()).ToList();
        var sb = new System.Text.StringBuilder();
        await foreach (var token in generator.StreamAsync(
            PromptBuilder.BuildNotesInstructions(context),
            PromptBuilder.BuildNotesInput(entries, answers),
            ct).ConfigureAwait(false))
        {
            sb.Append(token);
        }
        return sb.ToString().Trim();
    }

    /// <summary>Free-form Q&A grounded in the call as it stands, including notes already written.</summary>
    public async System.Collections.Generic.IAsyncEnumerable<string> AskAsync(
        CallSession session, InterviewContext context, string question,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken ct = default)
    {
        var entries = session.Transcript.Select(l => l.ToEntry()).ToList();
        // Earlier questions and answers are passed as pairs so a follow-up question can build on
        // them.
        var chat = session.Chat.Select(c => (c.Question, c.Answer)).ToList();
        await foreach (var token in generator.StreamAsync(
            PromptBuilder.BuildAskInstructions(context),
            PromptBuilder.BuildAskInput(entries, session.Notes, chat, question),
            ct).ConfigureAwait(false))
        {
            // Tokens are passed on as they arrive. EnumeratorCancellation lets a token given
            // through WithCancellation reach the generator.
            yield return token;
        }
    }
}
