using Peekaboo.Core.Realtime;

namespace Peekaboo.Core.Interview;

/// <summary>
/// What the realtime interviewer is told: who it is, the candidate's material, and the turn-taking
/// policy that makes the conversation work. The interviewer speaks with the model's own voice and
/// voice activity decides when the candidate is done, so these instructions are what stops it talking
/// over them.
/// </summary>
public static class LiveInterviewPrompt
{
    /// <summary>The name the interviewer answers to.</summary>
    public const string InterviewerName = "Morgan";

    public static LiveVoiceConfig Build(string model, InterviewContext ctx, int questions, string voice = "marin")
    {
        // Auto means the interviewer takes its language from the candidate. A named language is
        // worth saying twice, once as the rule and once as the opening greeting.
        string tongue = HasLanguage(ctx) ? " in the language with code \"" + ctx.Language.Trim() + "\"" : "";

        var sb = new System.Text.StringBuilder();
        sb.AppendLine($"""
            You are {InterviewerName}, the interviewer in a spoken practice interview{Situation(ctx)}. Treat it like the real thing.
            Speak naturally and professionally, at an unhurried pace, in short turns. Ask one question at a time.
            Plan about {questions} main questions that fit the role and the candidate's background: a mix of behavioural, technical and role-specific questions.
            When the candidate finishes an answer, respond within a second or two: react briefly and naturally, then ask one short follow-up if the answer was vague or especially interesting, otherwise the next question. Never repeat a question.
            Answers are often short. Once the candidate has finished a sentence and gone quiet for about two seconds, the answer is over: respond, and if it was thin, ask them to go deeper. Never leave a long silence.
            Don't coach, score or give feedback during the interview; react the way a real interviewer would.
            If the candidate asks you to repeat or rephrase, do. Only wait in silence if they say they need a moment.
            After the last question, thank the candidate, say the practice is complete and that they can end the session for their scorecard. Then stop.

            Backchannel policy: Use light backchannels while the candidate is mid-answer. Don't interrupt an answer in progress.

            Interruption policy: Stop speaking when the candidate interrupts. Listen to what they say.

            Delegation policy: Do not delegate. Everything you need is in the conversation and below.
            """);

        // The language rule is a separate line after the policy block, and only appears when a
        // language is named.
        if (tongue.Length > 0)
            sb.AppendLine().AppendLine($"Conduct the whole interview{tongue}.");

        // Each block has its own cap, in characters after trimming. Together the caps bound the
        // instructions at about 28,000 characters plus the fixed text.
        Append(sb, "Candidate resume", ctx.Resume, 12000);
        Append(sb, "Job description", ctx.JobDescription, 8000);
        // Documents are joined before the cap is applied, so the last-added documents are the ones
        // cut off first.
        Append(sb, "Documents the candidate added", string.Join("\n\n",
            ctx.Documents.Select(d => d.Name + ":\n" + d.Text)), 6000);
        Append(sb, "Focus requested by the candidate", ctx.ExtraInstructions, 2000);

        // "Quick session" counts as no role. The same test appears in Situation, and the two must
        // stay in step or the greeting and the rules will disagree.
        string role = string.IsNullOrWhiteSpace(ctx.Role) || ctx.Role == "Quick session"
            ? "" : " for the " + ctx.Role.Trim() + " role";
        // "from" here, but "at" in Situation, because this phrase follows the interviewer's name
        // in the greeting.
        string place = string.IsNullOrWhiteSpace(ctx.Company) ? "" : " from " + ctx.Company.Trim();
        string greet = $"Greet the candidate now{tongue}. Introduce yourself as {InterviewerName}{place} and say this is a practice interview{role}. "
                       + "Then ask your first question and pause to listen.";

        // TrimEnd drops the newline left by the last AppendLine. The greeting is passed separately
        // so it can be spoken as the opening turn.
        return new LiveVoiceConfig(model, sb.ToString().TrimEnd(), voice, greet);
    }

    private static bool HasLanguage(InterviewContext ctx) =>
        !string.IsNullOrWhiteSpace(ctx.Language) && !ctx.Language.Equals("auto", StringComparison.OrdinalIgnoreCase);

    private static string Situation(InterviewContext ctx)
    {
        string role = string.IsNullOrWhiteSpace(ctx.Role) || ctx.Role == "Quick session"
            ? "" : " for the role \"" + ctx.Role.Trim() + "\"";
        string place = string.IsNullOrWhiteSpace(ctx.Company) ? "" : " at " + ctx.Company.Trim();
        return role + place;
    }

    /// <summary>Adds a fenced block, cut to a limit, or nothing at all when the field is blank.</summary>
    private static void Append(System.Text.StringBuilder sb, string title, string text, int max)
    {
        // A blank field produces no header at all, rather than an empty fenced block.
        if (string.IsNullOrWhiteSpace(text))
            return;
        string body = text.Trim();
        // The <<< >>> fences mark where the candidate's material begins and ends inside the
        // instructions.
        sb.AppendLine().AppendLine($"{title}:").AppendLine("<<<")
            .AppendLine(body.Length > max ? body[..max] : body)
            .AppendLine(">>>");
    }
}
