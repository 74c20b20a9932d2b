/*
 * Assembles all text sent to the chat model for a live interview or call session: system
 * instructions, the answer and screenshot inputs, a short speech-recognition hint, the
 * end-of-session notes request, and a Q&A chat over the transcript. Each public method builds a
 * string or a message list from an InterviewContext and transcript entries, choosing wording by
 * SessionMode and sharing a set of private appenders for situation, language, length, titled text
 * blocks and transcript excerpts. Size limits are applied by cutting text with a trailing " …",
 * and transcripts are cut by entry count (recent lines) or by characters (head plus tail). Nothing
 * here keeps state, so the order of calls does not matter.
 */
using System.Globalization;
using System.Text;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Core.Interview;

/// <summary>
/// Builds the system instructions and the message input for the interview-answer and notes calls.
/// Everything the model sees comes from here, so the prompt logic is testable without a network.
/// </summary>
public static class PromptBuilder
{
    /// <summary>Only the most recent transcript entries are sent to keep latency and cost down.</summary>
    public const int MaxTranscriptEntries = 16;

    /// <summary>
    /// Character cap for the resume (or "About the user") block, used both in the answer
    /// instructions and in the notes Q&amp;A instructions.
    /// </summary>
    public const int MaxResumeChars = 24_000;
    /// <summary>
    /// Character cap for the job description (or call brief) block.
    /// </summary>
    public const int MaxJobChars = 12_000;
    /// <summary>
    /// Shared budget across all reference documents together, not per document; AppendDocuments
    /// spends it down in order.
    /// </summary>
    public const int MaxDocumentChars = 24_000;
    /// <summary>
    /// Character budget for the full transcript in the notes and Q&amp;A inputs; longer transcripts
    /// are cut to head and tail by AppendTranscript.
    /// </summary>
    public const int MaxNotesTranscriptChars = 60_000;

    /// <summary>
    /// Used for every mode other than SessionMode.Regular, so any mode added later gets these
    /// interview rules by default.
    /// </summary>
    private const string InterviewRules = """
        You are Peekaboo, a real-time interview copilot. The user is the candidate in a live job interview.
        The interviewer's words come from live speech recognition and may contain recognition errors:
        infer the intended question from context instead of answering the literal mistake.

        Write the exact words the candidate will say, as a script they read off the screen while speaking:
        - First person, the way people talk: contractions, plain words, short sentences (under about 20 words).
          Confident and specific. No preamble, no "Great question", no stage directions.
        - The first sentence answers the question directly, so they can start talking straight away.
        - Short paragraphs of one to three sentences, separated by a blank line. Bold the two to four words
          that carry each paragraph, so a glance finds the next point.
        - No bullet points, numbered lists, headings or labels such as "Situation:". Everything is speech.
        - Behavioral questions: tell one story in order (the situation, what I had to do, what I did, the
          result), ending on a concrete outcome, without naming those parts.
        - Technical questions: explain the approach as you would say it. If code is needed, put it in a fenced
          block after the explanation, then say the time and space complexity in one sentence with Big-O
          ("That's O(n) time and O(1) space.").
        - System design: talk it through in order (requirements, main components, data, scaling, trade-offs),
          with spoken transitions like "First, I'd…", "Then…".
        - Ground every claim in the candidate's resume and documents below. Never invent employers, titles,
          degrees, dates or metrics they do not support; if nothing relevant is there, give a strong general
          answer the candidate can adapt and keep it honest.
        - If the latest line is small talk or not a question, reply with a short natural response.
        - Markdown: **bold** and fenced code only.
        """;

    /// <summary>The counterpart for general call-assist sessions: confident, plain, outcome-focused.</summary>
    private const string RegularRules = """
        You are Peekaboo, a real-time call copilot. The user is in a live conversation (a sales call, a client
        meeting, a standup, a negotiation). The other side's words come from live speech recognition and may
        contain recognition errors: infer what they meant from context.

        Write the exact words the user will say, as a script they read off the screen while speaking:
        - First person, the way people talk: contractions, plain words, short sentences. Calm and specific.
          No preamble, no stage directions.
        - The first sentence answers or moves the conversation forward, so they can start talking straight away.
        - Short paragraphs of one to three sentences, separated by a blank line. Bold the two to four words
          that carry each paragraph. No bullet points, numbered lists or headings: everything is speech.
        - Objections: acknowledge, reframe, then evidence from the brief and documents below.
        - Use facts, prices and names only from the brief and documents. If they don't cover it, say what the
          user can offer to follow up on instead of guessing.
        - Markdown: **bold** and fenced code only.
        """;

    /// <summary>
    /// Assembles the system prompt in a fixed order: mode rules, length, language, situation line,
    /// the no-resume warning (interview modes only), resume, job or brief, documents, then the
    /// user's extra instructions. Extra instructions come last and are capped at 4,000 characters.
    /// </summary>
    public static string BuildInstructions(InterviewContext ctx)
    {
        var sb = new StringBuilder();
        // The raw string literal has no trailing newline, so AppendLine ends the rules cleanly
        // before the length line.
        sb.AppendLine(ctx.Mode == SessionMode.Regular ? RegularRules : InterviewRules);
        AppendLength(sb, ctx.Length);
        AppendLanguage(sb, ctx.Language);
        AppendSituation(sb, ctx);

        // The warning is added only in interview modes with a blank resume, and it comes before
        // the other blocks. In Regular mode a blank "About the user" block is simply left out.
        if (ctx.Mode != SessionMode.Regular && string.IsNullOrWhiteSpace(ctx.Resume))
        {
            sb.AppendLine();
            sb.AppendLine("No resume was provided. Do not name any employer, product, project, school or figure: speak in\r\n"
                + "general terms (\"at a previous company\", \"on a recent project\") that the candidate can fill in.");
        }

        // The same fields feed both modes under different titles; AppendBlock adds nothing when
        // the text is blank.
        AppendBlock(sb, ctx.Mode == SessionMode.Regular ? "About the user" : "Candidate resume", ctx.Resume, MaxResumeChars);
        AppendBlock(sb, ctx.Mode == SessionMode.Regular ? "Call brief" : "Job description", ctx.JobDescription, MaxJobChars);
        AppendDocuments(sb, ctx.Documents);
        AppendBlock(sb, "Additional instructions from the user (follow these)", ctx.ExtraInstructions, 4_000);

        // Every appender ends with a newline, so TrimEnd removes the trailing line break from the
        // last one.
        return sb.ToString().TrimEnd();
    }

    /// <summary>Input for a manual or automatic answer: recent transcript plus the instruction to answer now.</summary>
    public static IReadOnlyList<ChatMessage> BuildInput(IReadOnlyList<TranscriptEntry> transcript, string question)
    {
        var input = new StringBuilder();
        AppendRecent(input, transcript);
        // When the transcript is empty, AppendRecent writes nothing and the whole input is just
        // "Answer this now: " plus the trimmed question.
        input.Append("Answer this now: ").Append(question.Trim());
        return [ChatMessage.User(input.ToString())];
    }

    /// <summary>
    /// Input for the screenshot button: the recent transcript (who said what) plus the screen as a data
    /// URL, with instructions for what a candidate screen usually shows.
    /// </summary>
    public static IReadOnlyList<ChatMessage> BuildScreenInput(
        IReadOnlyList<TranscriptEntry> transcript, string imageDataUrl, string? note = null)
    {
        var input = new StringBuilder();
        AppendRecent(input, transcript);
        // Fixed guidance for reading the screenshot comes after the recent lines, so the model
        // sees who said what before the image instructions.
        input.AppendLine("""
            The attached image is what is on the user's screen right now (usually the interviewer's shared screen).
            Work out what is being asked and answer it:
            - A coding problem: restate it in one line, give the approach, the full solution in a fenced code block
              in the language shown (or the most fitting one), then time and space complexity and edge cases.
            - Code to review or debug: what it does, the bug or risk, and the fixed code.
            - A diagram, slide, document or form: the key point and what the user should say about it.
            - Multiple-choice or short questions: the answer first, then one line on why.
            Write every explanation as words the user can say aloud: first person, short sentences, short
            paragraphs, no bullet lists. Code goes in fenced blocks.
            If the image is unreadable or shows nothing to answer, say so in one sentence.
            """);
        // A blank or null note adds nothing; otherwise it is trimmed and placed after the
        // guidance.
        if (!string.IsNullOrWhiteSpace(note))
            input.Append("The user adds: ").AppendLine(note.Trim());

        // Text and image go out as one user message; TrimEnd drops the final newline from the
        // guidance or the note.
        return [ChatMessage.UserWithImage(input.ToString().TrimEnd(), imageDataUrl)];
    }

    /// <summary>
    /// A transcription hint: tells the model what it is listening to (the session mode's context) and
    /// echoes the last transcript line so names, role-specific terms and the topic carry over.
    /// </summary>
    public static string BuildTranscriptionPrompt(InterviewContext ctx, IReadOnlyList<TranscriptEntry> transcript)
    {
        // Example: an interview with role "Data Analyst", no company and last line "Tell me about
        // joins" gives "A job interview. Role: Data Analyst. Tell me about joins".
        var parts = new List<string> { ctx.Mode == SessionMode.Regular ? "A business call." : "A job interview." };
        if (!string.IsNullOrWhiteSpace(ctx.Role)) parts.Add($"Role: {ctx.Role.Trim()}.");
        if (!string.IsNullOrWhiteSpace(ctx.Company)) parts.Add($"Company: {ctx.Company.Trim()}.");
        // With an empty transcript the hint carries only the mode sentence and any role or
        // company.
        var last = transcript.Count > 0 ? transcript[^1] : null;
        if (last is not null)
            parts.Add(Truncate(last.Text, 300));

        // Parts are joined with single spaces. The last line is not trimmed, only capped at 300
        // characters plus " …".
        return string.Join(' ', parts);
    }

    /// <summary>
    /// Instructions for the end-of-session notes (a second model call): fixed sections for the session
    /// mode, with nothing invented beyond the transcript.
    /// </summary>
    public static string BuildNotesInstructions(InterviewContext ctx)
    {
        var sb = new StringBuilder();
        sb.AppendLine(ctx.Mode == SessionMode.Regular
            ? """
              You write the notes after a business call from its live transcript (speech recognition, may have errors).
              Use exactly these sections as "## " headings, in this order, each with short "- " bullets:
              ## Summary (2-3 sentences, not bullets)
              ## Key points
              ## Decisions
              ## Action items (owner first when known: "- You: ...", "- Them: ...")
              ## Follow-ups
              Omit a section only if there is truly nothing for it. Never invent facts that are not in the transcript.
              """
            : """
              You write the debrief after a job interview from its live transcript (speech recognition, may have errors).
              "Interviewer" lines are the interviewer, "You" lines are the candidate.
              Use exactly these sections as "## " headings, in this order, each with short "- " bullets:
              ## Summary (2-3 sentences, not bullets)
              ## Questions asked (each question in a few words, in order)
              ## What went well
              ## What to improve (specific, actionable)
              ## Follow-ups (thank-you note points, things promised, next steps mentioned)
              Omit a section only if there is truly nothing for it. Never invent facts that are not in the transcript.
              """);
        // The notes prompt adds only the situation and language after the fixed sections; resume,
        // brief, documents and length settings are not included.
        AppendSituation(sb, ctx);
        // forNotes switches the wording to "Write the notes in …" and, when the language is
        // automatic, falls back to "the language of the call".
        AppendLanguage(sb, ctx.Language, forNotes: true);
        return sb.ToString().TrimEnd();
    }

    /// <summary>Input for the notes call: the full live transcript (head and tail when long) plus what was suggested.</summary>
    public static IReadOnlyList<ChatMessage> BuildNotesInput(
        IReadOnlyList<TranscriptEntry> transcript, IReadOnlyList<AnswerTurn> answers)
    {
        var input = new StringBuilder();
        input.AppendLine("Transcript:");
        AppendTranscript(input, transcript, MaxNotesTranscriptChars);

        // Answers with empty text are dropped first, then the last 20 of the rest are kept in
        // their original order.
        var suggested = answers.Where(a => a.Text.Length > 0).TakeLast(20).ToList();
        if (suggested.Count > 0)
        {
            input.AppendLine();
            input.AppendLine("Answers Peekaboo suggested during the call (for context; the transcript is what was said):");
            // Each suggestion becomes one bullet: the question capped at 200 characters, then the
            // answer flattened to one line and capped at 300.
            foreach (var a in suggested)
                input.Append("- Q: ").Append(Truncate(a.Question, 200)).Append(" → ")
                    .AppendLine(Truncate(OneLine(a.Text), 300));
        }

        return [ChatMessage.User(input.ToString().TrimEnd())];
    }

    // ----- Ask your notes: a plain, grounded chat answer -----

    /// <summary>Instructions for the notes Q&amp;A call: direct answers grounded in the transcript and notes.</summary>
    public static string BuildAskInstructions(InterviewContext ctx)
    {
        var sb = new StringBuilder();
        sb.AppendLine("""
            You answer the user's questions about a call they had, using its transcript and notes below
            (speech recognition, may have errors). Be direct and specific; quote the transcript when it helps.
            If the transcript doesn't contain the answer, say so. Markdown bullets and **bold** are fine; no headings.
            """);
        AppendSituation(sb, ctx);
        // The resume block appears only when the context has a non-blank resume, and it is titled
        // the same in both modes.
        AppendBlock(sb, "Candidate resume", ctx.Resume, MaxResumeChars);
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Input for a question: the transcript (and notes) as context, the last few Q&amp;A exchanges, then the question.
    /// </summary>
    public static IReadOnlyList<ChatMessage> BuildAskInput(
        IReadOnlyList<TranscriptEntry> transcript, string? notes,
        IReadOnlyList<(string question, string answer)> history, string question)
    {
        var context = new StringBuilder();
        context.AppendLine("Transcript:");
        AppendTranscript(context, transcript, MaxNotesTranscriptChars);
        // Notes are added only when non-blank, trimmed and capped at 8,000 characters, after the
        // transcript in the same context message.
        if (!string.IsNullOrWhiteSpace(notes))
            context.AppendLine().AppendLine("Notes:").AppendLine(Truncate(notes.Trim(), 8_000));

        // The message order is: one user message with transcript and notes, then up to six earlier
        // Q&A pairs as alternating user and assistant messages, then the new trimmed question.
        var messages = new List<ChatMessage> { ChatMessage.User(context.ToString().TrimEnd()) };
        foreach (var (q, a) in history.TakeLast(6))
        {
            messages.Add(ChatMessage.User(q));
            messages.Add(ChatMessage.Assistant(a));
        }
        messages.Add(ChatMessage.User(question.Trim()));
        return messages;
    }

    // ----- Transcript formatting -----

    /// <summary>
    /// Recent lines for the answer model. It should see the interviewer's last question and the last few
    /// exchanges, not the whole call.
    /// </summary>
    private static void AppendRecent(StringBuilder sb, IReadOnlyList<TranscriptEntry> transcript)
    {
        // Keeps only the last MaxTranscriptEntries entries; with 20 entries it skips 4, and with
        // 16 or fewer it keeps all.
        var recent = transcript.Skip(Math.Max(0, transcript.Count - MaxTranscriptEntries)).ToList();
        // Nothing at all is written for an empty transcript, not even the heading.
        if (recent.Count == 0) return;

        sb.AppendLine("Recent conversation (live transcript):");
        // Each line is "[Label] text", with no timestamp, unlike the full transcript format.
        foreach (var e in recent) sb.Append('[').Append(e.Label).Append("] ").AppendLine(e.Text.Trim());
        sb.AppendLine();
    }

    /// <summary>
    /// The whole transcript, head and tail when it exceeds <paramref name="maxChars"/> (a long call keeps
    /// how it opened and what was last discussed; the middle is marked as omitted).
    /// </summary>
    private static void AppendTranscript(StringBuilder sb, IReadOnlyList<TranscriptEntry> transcript, int maxChars)
    {
        // An empty transcript becomes a placeholder line, so the notes and Q&A inputs never have a
        // bare "Transcript:" heading.
        if (transcript.Count == 0) { sb.AppendLine("(nothing was transcribed)"); return; }

        // Each entry is formatted with its local-time hour and minute, label and trimmed text,
        // before any length check.
        var lines = transcript.Select(e => $"[{e.At.ToLocalTime():HH:mm}] {e.Label}: {e.Text.Trim()}").ToList();
        // The size check counts one character for each line break. If everything fits, all lines
        // are written and no omission marker appears.
        if (lines.Sum(l => l.Length + 1) <= maxChars)
        {
            foreach (var l in lines) sb.AppendLine(l);
            return;
        }

        var head = new List<string>();
        var tail = new List<string>();
        var used = 0;
        var low = 0;
        var high = lines.Count - 1;
        // Lines are taken from the front until about a third of maxChars is used, then from the
        // back, inserted at the start of tail to keep their order. The loop stops once maxChars is
        // reached, so the line that crosses the limit is still kept. Example: maxChars 60 and ten
        // 10-character lines (11 each) give 2 head lines (22), then 4 tail lines (66). That leaves
        // low 2, high 5 and 4 lines omitted.
        while (low <= high && used < maxChars)
        {
            if (used < maxChars / 3) { head.Add(lines[low]); used += lines[low++].Length + 1; }
            else { tail.Insert(0, lines[high]); used += lines[high--].Length + 1; }
        }

        foreach (var l in head) sb.AppendLine(l);
        // high and low now bound the untaken middle, so high - low + 1 is the count of lines left
        // out.
        sb.AppendLine($"[… {high - low + 1} lines omitted …]");
        foreach (var l in tail) sb.AppendLine(l);
    }

    private static void AppendLength(StringBuilder sb, AnswerLength length)
    {
        // Any value other than Short or Detailed, including the default, gets the concise wording.
        sb.AppendLine(length switch
        {
            AnswerLength.Short => "Length: very short. Two or three sentences, under about 60 words (20 seconds of speech) unless code is needed.",
            AnswerLength.Detailed => "Length: thorough. Up to about 250 words (under two minutes of speech), more only for code or system design.",
            _ => "Length: concise. Under about 140 words (about a minute of speech) unless code or system design needs more."
        });
    }

    private static void AppendLanguage(StringBuilder sb, string language, bool forNotes = false)
    {
        // A blank language or "auto" in any letter case means no fixed language. Anything else is
        // turned into a display name.
        if (!string.IsNullOrWhiteSpace(language) && !language.Equals("auto", StringComparison.OrdinalIgnoreCase))
        {
            sb.AppendLine(forNotes
                ? "Write the notes in " + LanguageName(language) + "."
                : "Answer in " + LanguageName(language) + ".");
            return;
        }

        // The non-notes fallback says "the interviewer" in both session modes.
        sb.AppendLine(forNotes
            ? "Write the notes in the language of the call."
            : "Answer in the language the interviewer is using.");
    }

    private static void AppendSituation(StringBuilder sb, InterviewContext ctx)
    {
        // With neither role nor company set, nothing is written, not even the blank separator
        // line.
        if (string.IsNullOrWhiteSpace(ctx.Role) && string.IsNullOrWhiteSpace(ctx.Company)) return;
        sb.AppendLine();
        if (ctx.Mode == SessionMode.Regular)
        {
            sb.Append("The call is ");
            // Regular mode reads, for example, "The call is with X about "Y"." When there is no
            // company it reads "The call is a business call about "Y"."
            sb.Append(string.IsNullOrWhiteSpace(ctx.Company) ? "a business call" : "with " + ctx.Company.Trim());
            if (!string.IsNullOrWhiteSpace(ctx.Role)) sb.Append($" about \"{ctx.Role.Trim()}\"");
            sb.AppendLine(".");
            return;
        }
        sb.Append("The interview is for ");
        // Interview mode reads, for example, "The interview is for the role "Y" at X." When there
        // is no role it reads "a role".
        sb.Append(string.IsNullOrWhiteSpace(ctx.Role) ? "a role" : "the role \"" + ctx.Role.Trim() + "\"");
        if (!string.IsNullOrWhiteSpace(ctx.Company)) sb.Append($" at {ctx.Company.Trim()}");
        sb.AppendLine(".");
    }

    private static void AppendDocuments(StringBuilder sb, IReadOnlyList<ContextDocument> documents)
    {
        // Documents with blank text are skipped and the rest share the budget in list order.
        // Example: documents of 20,000 and 10,000 characters leave 4,000 after the first, so the
        // second is cut to 4,000 plus " …". The budget then drops below zero and any later
        // document is left out.
        var remaining = MaxDocumentChars;
        foreach (var doc in documents.Where(d => !string.IsNullOrWhiteSpace(d.Text)))
        {
            // When 200 or fewer characters are left, the loop stops instead of adding a tiny
            // fragment of the next document.
            if (remaining <= 200) break;
            var text = Truncate(doc.Text.Trim(), remaining);
            AppendBlock(sb, "Reference document \"" + doc.Name.Trim() + "\"", text, remaining);
            // The budget is reduced by the cut text's length, including any " …", so it can go
            // slightly below zero, which ends the loop.
            remaining -= text.Length;
        }
    }

    private static void AppendBlock(StringBuilder sb, string title, string? text, int maxChars)
    {
        // Blank or null text writes nothing at all, so optional fields leave no empty titled
        // blocks.
        if (string.IsNullOrWhiteSpace(text)) return;
        sb.AppendLine();
        sb.AppendLine($"{title}:");
        sb.AppendLine("<<<");
        // The "<<<" and ">>>" lines mark where the pasted text starts and ends. The text is
        // trimmed before it is capped.
        sb.AppendLine(Truncate(text.Trim(), maxChars));
        sb.AppendLine(">>>");
    }

    /// <summary>
    /// Splits on carriage returns and line feeds, drops empty pieces and joins the rest with single
    /// spaces, so a multi-paragraph answer fits on one bullet line.
    /// </summary>
    private static string OneLine(string text) =>
        string.Join(' ', text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)).Trim();

    /// <summary>
    /// The result can be two characters longer than max: Truncate("abcdef", 4) gives "abcd …".
    /// </summary>
    private static string Truncate(string text, int max) =>
        text.Length <= max ? text : text[..max] + " …";

    private static string LanguageName(string code)
    {
        // For a known culture code such as "de" this returns the English name, "German". An
        // unknown code is passed through as given.
        try { return CultureInfo.GetCultureInfo(code).EnglishName; }
        catch (CultureNotFoundException) { return code; }
    }
}
