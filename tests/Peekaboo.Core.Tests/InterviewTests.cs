/*
 * Tests InterviewSession and its helpers. A queued speech segment is transcribed by a fake,
 * recorded in the transcript and answered through a fake generator. Echo and noise lines must be
 * filtered out, QuestionDetector must separate questions from acknowledgements, and PromptBuilder
 * must trim the resume and the documents to its limits.
 */
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class InterviewTests
{
    [Fact]
    public async Task Speech_segment_becomes_transcript_question_and_streamed_answer()
    {
        await using var session = new InterviewSession(() => new InterviewContext { Role = "Engineer" });
        var generator = new FakeGenerator("I led ", "the billing rewrite.");
        session.Configure(new FakeTranscriber("Can you tell me about a project you led?"), generator);
        // The TaskCompletionSource lets the test await the AnswerFinished event, and TrySetResult
        // ignores any later firing.
        var finished = new TaskCompletionSource<AnswerTurn>();
        session.AnswerFinished += t => finished.TrySetResult(t);

        // One second of silence at 16 kHz is enough, since the fake transcriber returns its text
        // whatever the audio holds.
        session.Enqueue(new SpeechSegment(new float[16000], 16000, TimeSpan.Zero, false), Speaker.Interviewer);
        var turn = await finished.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal("Can you tell me about a project you led?", Assert.Single(session.Transcript).Text);
        Assert.Equal((AnswerState.Done, AnswerKind.Auto, "I led the billing rewrite."), (turn.State, turn.Kind, turn.Text));
        Assert.Contains("Answer this now: Can you tell me about a project you led?", generator.Calls[0].Input[^1].Content);
        Assert.Contains("the role \"Engineer\"", generator.Calls[0].Instructions);
    }

    [Fact]
    public void Own_echo_of_the_interviewer_and_decoder_noise_are_not_transcribed()
    {
        // AutoAnswer is off, so adding lines needs no transcriber or generator.
        var session = new InterviewSession(() => new InterviewContext()) { AutoAnswer = false };
        session.AddTranscript(Speaker.Interviewer, "We mostly build payment systems in Go");
        // A line from You that repeats the interviewer's words is treated as echo and returns
        // null.
        Assert.Null(session.AddTranscript(Speaker.You, "we mostly build payment systems"));
        Assert.Null(session.AddTranscript(Speaker.Interviewer, "Thank you!"));
        Assert.NotNull(session.AddTranscript(Speaker.You, "I have built payment systems before"));
        Assert.NotNull(session.AddTranscript(Speaker.Interviewer, "Расскажите о своём проекте"));
        // Echo matching also works in Cyrillic, regardless of case.
        Assert.Null(session.AddTranscript(Speaker.You, "расскажите о своём проекте"));
        Assert.NotNull(session.AddTranscript(Speaker.You, "自己紹介をお願いします"));
        // The four kept lines are the ones added at 571, 574, 575 and 577.
        Assert.Equal(4, session.Transcript.Count);
    }

    [Theory]
    [InlineData("So what would you do differently", true)]
    [InlineData("That's great, thanks. Can you tell me about a time you failed", true)]
    [InlineData("Does that make sense?", false)]
    [InlineData("Why?", false)]
    [InlineData("I worked there for three years.", false)]
    public void QuestionDetector_tells_questions_from_acknowledgements(string line, bool expected) =>
        Assert.Equal(expected, QuestionDetector.LooksLikeQuestion(line));

    [Fact]
    public void PromptBuilder_cuts_resume_and_shares_one_budget_among_documents()
    {
        // The resume is 50 characters over its limit; A and B are 20000 characters each, and C is
        // a single character.
        var ctx = new InterviewContext
        {
            Resume = new string('r', PromptBuilder.MaxResumeChars + 50),
            Length = AnswerLength.Short,
            Documents = [new("A", new string('a', 20_000)), new("B", new string('b', 20_000)), new("C", "c")],
        };
        var text = PromptBuilder.BuildInstructions(ctx);

        Assert.Contains(new string('r', PromptBuilder.MaxResumeChars) + " …", text, StringComparison.Ordinal);
        Assert.DoesNotContain(new string('r', PromptBuilder.MaxResumeChars + 1), text, StringComparison.Ordinal);
        // A uses 20000 characters of the shared budget, B is cut to what remains and gets the
        // ellipsis, and C is left out entirely.
        Assert.Contains("\n" + new string('b', PromptBuilder.MaxDocumentChars - 20_000) + " …", text, StringComparison.Ordinal);
        Assert.DoesNotContain("\"C\"", text);
        // Short length is expected to appear as "very short" in the instructions.
        Assert.Contains("Length: very short.", text);
    }
}
