using System.Text;
using Peekaboo.Core.OpenAI;

namespace Peekaboo.Core.Interview;

/// <summary>One question/answer pair of a finished practice interview (scorecard and saving).</summary>
public sealed record MockTurn(string Question, string Answer, string Feedback = "");

/// <summary>One turn of the conversational interview.</summary>
/// <param name="Feedback">A sentence or two reacting to the last answer ("" before the first question).</param>
/// <param name="Question">The next question, or the closing line when <paramref name="Finished"/>.</param>
/// <param name="Finished">True once the interview is closed.</param>
public sealed record MockReply(string Feedback, string Question, bool Finished);

/// <summary>
/// Mock interview. It picks the next question from the context, asks one at a time, and closes once
/// <see cref="Questions"/> answers have been given. The transcribed answers are its input.
/// </summary>
public sealed class MockInterviewer
{
    private IAnswerGenerator _generator;

    /// <summary>Number of questions aimed for unless set otherwise.</summary>
    public const int DefaultQuestions = 6;

    public MockInterviewer(IAnswerGenerator generator) =>
        (_generator, Questions) = (generator, DefaultQuestions);

    public int Questions { get; init; }

    /// <summary>
    /// The interviewer's next move: feedback plus the next question, or the closing line
    /// (<see cref="MockReply.Finished"/>). After <see cref="Questions"/> turns it is told to close and the
    /// reply is marked finished.
    /// </summary>
    public async Task<MockReply> NextAsync(InterviewContext ctx, IReadOnlyList<MockTurn> turns,
                                           CancellationToken ct = default)
    {
        // The count check runs before the call, so the closing request goes out on the turn after
        // the last answer, and that reply is marked finished whatever the model returns. With
        // Questions = 6, turns 0 to 5 get questions and the seventh call closes.
        var finishing = turns.Count >= Questions;
        var text = await CollectAsync(BuildInstructions(ctx, finishing), BuildInput(turns, finishing), ct)
                        .ConfigureAwait(false);
        var reply = Parse(text);
        return finishing ? reply with { Finished = true } : reply;
    }

    /// <summary>Scorecard of a (partial or full) practice interview: score, strengths, improvements.</summary>
    public async Task<string> ScorecardAsync(InterviewContext ctx, IReadOnlyList<MockTurn> turns,
                                             CancellationToken ct = default)
    {
        // With no turns there is nothing to score, and the model is not called.
        if (turns.Count == 0) return "";
        var input = new StringBuilder();
        foreach (var entry in turns.Select((t, i) => (Turn: t, Number: i + 1)))
        {
            input.Append('Q').Append(entry.Number).Append(": ").AppendLine(entry.Turn.Question);
            // Missing answers are marked explicitly so the per-question feedback still lines up
            // with Q1..Qn.
            input.Append('A').Append(entry.Number).Append(": ")
                 .AppendLine(string.IsNullOrWhiteSpace(entry.Turn.Answer) ? "(no answer)" : entry.Turn.Answer);
        }
        var instructions = $"""
            You are an experienced interviewer writing honest, useful feedback after a practice interview{Situation(ctx)}.
            The answers come from speech recognition and may contain recognition errors; judge the substance.
            Use exactly these "## " headings in this order:
            ## Score: N/10 (one integer, then one sentence on the overall impression)
            ## Strengths (2-4 bullets, specific)
            ## To improve (2-4 bullets, specific and actionable)
            ## Question by question (one bullet per question: a few words naming it, then one line of feedback)
            Be direct and kind. No preamble.
            """;
        // The whole streamed reply is collected before it is returned, and it is trimmed.
        return (await CollectAsync(instructions, [ChatMessage.User(input.ToString())], ct)
                    .ConfigureAwait(false)).Trim();
    }

    /// <summary>Splits the model's text into its feedback (about the last answer) and its next question.</summary>
    internal static MockReply Parse(string text)
    {
        var feedback = new StringBuilder();
        var question = new StringBuilder();
        StringBuilder? current = null;
        foreach (var raw in text.Replace("\r", "").Split('\n'))
        {
            var line = raw.Trim();
            if (line.StartsWith("FEEDBACK:", StringComparison.OrdinalIgnoreCase))
            {
                current = feedback; line = line["FEEDBACK:".Length..].Trim();
            }
            else if (line.StartsWith("QUESTION:", StringComparison.OrdinalIgnoreCase))
            {
                current = question; line = line["QUESTION:".Length..].Trim();
            }
            // Text before any prefix, such as a reply that ignores the format, lands in the
            // question, so the spoken question is never empty just because the prefixes are
            // missing.
            current ??= question; // text before any prefix counts as the question
            // Lines after a prefix stay in the same part until the other prefix appears; their
            // trimmed pieces are joined with single spaces, and blank lines are dropped.
            if (line.Length > 0) current.Append(current.Length > 0 ? " " : "").Append(line);
        }
        return new MockReply(feedback.ToString().Trim(), question.ToString().Trim(), false);
    }

    private static string BuildInstructions(InterviewContext ctx, bool finishing)
    {
        var sb = new StringBuilder();
        sb.AppendLine($"""
            You are a friendly but rigorous interviewer running a spoken practice interview{Situation(ctx)}.
            Your words are read aloud, so write natural speech: short sentences, no lists, no markdown, no emoji.
            The candidate's answers come from speech recognition and may contain recognition errors.
            Reply in exactly this format:
            FEEDBACK: one or two sentences reacting to the last answer (what was good, one thing to sharpen); leave empty before the first question.
            QUESTION: {(finishing ? "a warm one-sentence close thanking the candidate; ask nothing more." : "the next question, one at a time.")}
            Mix behavioral, technical and role-specific questions that fit the role and the resume. Do not repeat a question.
            """);
        // "auto" and a blank value leave the language to the model; any other value is passed on
        // as a language code.
        if (!string.IsNullOrWhiteSpace(ctx.Language) && !ctx.Language.Equals("auto", StringComparison.OrdinalIgnoreCase))
            sb.AppendLine($"Speak in the language with code \"{ctx.Language}\".");
        // Each context block is cut to a fixed number of characters (12000, 8000, 2000) to bound
        // the prompt size.
        Append(sb, "Candidate resume", ctx.Resume, 12000);
        Append(sb, "Job description", ctx.JobDescription, 8000);
        Append(sb, "Focus requested by the candidate", ctx.ExtraInstructions, 2000);
        return sb.ToString().TrimEnd();
    }

    // Past turns alternate: each question as an assistant message, each answer as a user message.
    private static IReadOnlyList<ChatMessage> BuildInput(IReadOnlyList<MockTurn> turns, bool finishing)
    {
        var messages = new List<ChatMessage>();
        foreach (var t in turns)
        {
            // The "QUESTION: " prefix on past questions mirrors the reply format, so the model
            // sees its earlier turns written the way it is asked to answer.
            messages.Add(ChatMessage.Assistant("QUESTION: " + t.Question));
            // An empty answer still gets a user message, so assistant and user messages keep
            // alternating.
            messages.Add(ChatMessage.User(string.IsNullOrWhiteSpace(t.Answer) ? "(The candidate didn't answer.)" : t.Answer));
        }
        // The final user message states what to do this turn: open with no turns, close when
        // finishing, otherwise react and ask again.
        messages.Add(ChatMessage.User(turns.Count == 0
            ? "Start the interview with your first question."
            : finishing
                ? "That was the last answer. Give feedback on it and close the interview."
                : "Give feedback on that answer and ask the next question."));
        return messages;
    }

    private static string Situation(InterviewContext ctx)
    {
        // "Quick session" is treated like an empty role and adds nothing to the prompt.
        var role = string.IsNullOrWhiteSpace(ctx.Role) || ctx.Role == "Quick session" ? "" : $" for the role \"{ctx.Role.Trim()}\"";
        var company = string.IsNullOrWhiteSpace(ctx.Company) ? "" : $" at {ctx.Company.Trim()}";
        return role + company;
    }

    private static void Append(StringBuilder sb, string title, string text, int max)
    {
        if (string.IsNullOrWhiteSpace(text)) return;
        var t = text.Trim();
        // The text sits between <<< and >>> lines so the model can tell where pasted content
        // starts and ends.
        sb.AppendLine().AppendLine($"{title}:").AppendLine("<<<")
          .AppendLine(t.Length <= max ? t : t[..max]).AppendLine(">>>");
    }

    private async Task<string> CollectAsync(string instructions, IReadOnlyList<ChatMessage> input, CancellationToken ct)
    {
        var sb = new StringBuilder();
        // Fragments are joined in stream order; cancellation comes from the token passed to the
        // generator.
        await foreach (var fragment in _generator.StreamAsync(instructions, input, ct).ConfigureAwait(false))
            sb.Append(fragment);
        return sb.ToString();
    }
}
