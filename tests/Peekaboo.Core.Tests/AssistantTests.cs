/*
 * Tests CallAssistant and ResumeWriter against a FakeGenerator that streams fixed tokens and
 * records each instructions-and-input pair it receives. Each test checks the streamed or trimmed
 * result and inspects the recorded prompt to confirm what the session, its context or the resume
 * text contributed. Call builds the small session shared by the first two tests.
 */
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class AssistantTests
{
    /// <summary>
    /// Builds a session holding one transcript line per speaker, one suggested answer and one chat
    /// exchange, all stamped with the Unix epoch so no test depends on the clock.
    /// </summary>
    private static CallSession Call()
    {
        var at = DateTimeOffset.UnixEpoch;
        var session = new CallSession { Company = "Acme", Notes = "They use Go." };
        session.Transcript.Add(new SessionLine(Speaker.Interviewer, "Why Acme?", at));
        session.Transcript.Add(new SessionLine(Speaker.You, "For the team.", at));
        session.Answers.Add(new SessionAnswer { Id = 1, Question = "Why Acme?", Text = "Mention the team.", At = at });
        session.Chat.Add(new SessionChat("What stack?", "Go.", at));
        return session;
    }

    [Fact]
    public async Task Notes_are_written_from_the_transcript_and_suggestions_and_skipped_when_nothing_was_said()
    {
        // The tokens carry a leading space and trailing whitespace, so the expected notes show
        // that the joined output is trimmed at both ends.
        var generator = new FakeGenerator(" ## Summary\n", "A good call. ");
        var assistant = new CallAssistant(generator);
        var session = Call();

        var notes = await assistant.WriteNotesAsync(session, SessionContext.Build(session, null));

        Assert.Equal("## Summary\nA good call.", notes);
        var (instructions, input) = Assert.Single(generator.Calls);
        Assert.Contains("## Questions asked", instructions);
        Assert.Contains("Interviewer: Why Acme?", input[0].Content);
        Assert.Contains("You: For the team.", input[0].Content);
        Assert.Contains("- Q: Why Acme? → Mention the team.", input[0].Content);
        // An empty session yields an empty string without calling the model, which is why the call
        // count is still one.
        Assert.Equal("", await assistant.WriteNotesAsync(new CallSession(), new InterviewContext()));
        Assert.Single(generator.Calls);
    }

    [Fact]
    public async Task A_question_about_the_call_carries_transcript_notes_and_earlier_exchanges()
    {
        var generator = new FakeGenerator("They ", "use Go.");
        var session = Call();

        // The question is padded with spaces, and the final input message expects it trimmed.
        var answer = string.Concat(await new CallAssistant(generator)
            .AskAsync(session, SessionContext.Build(session, null), " And the team size? ").ToListAsync());

        Assert.Equal("They use Go.", answer);
        var input = generator.Calls[0].Input;
        Assert.Contains("They use Go.", input[0].Content);
        // After the context message, earlier chat appears as a user and assistant pair, followed
        // by the new question.
        Assert.Equal([ChatMessage.User("What stack?"), ChatMessage.Assistant("Go."), ChatMessage.User("And the team size?")], input.Skip(1));
    }

    [Fact]
    public async Task Resume_is_rewritten_for_the_role_from_resume_and_posting()
    {
        var generator = new FakeGenerator("# Ann\n", "## Summary");

        var resume = string.Concat(await new ResumeWriter(generator)
            .WriteAsync(" Ann. Ten years of Go. ", "Backend Engineer", "Acme", "Build APIs.").ToListAsync());

        Assert.Equal("# Ann\n## Summary", resume);
        var (instructions, input) = Assert.Single(generator.Calls);
        Assert.Contains("Rewrite the candidate's resume for the role \"Backend Engineer\" at Acme.", instructions);
        // The resume is trimmed and is sent together with the posting as one message, each wrapped
        // between <<< and >>> markers.
        Assert.Equal("Resume:\n<<<\nAnn. Ten years of Go.\n>>>\n\nJob description:\n<<<\nBuild APIs.\n>>>", Assert.Single(input).Content);
    }
}
