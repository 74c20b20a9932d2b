/*
 * Streams a resume rewritten for a target job from the injected answer generator: WriteAsync
 * rejects a blank resume, builds the instructions from role and company and the user message from
 * the resume and job text, and yields each text delta as the generator produces it.
 */
using Peekaboo.Core.OpenAI;

namespace Peekaboo.Core.Interview;

/// <summary>Generates a job-tailored resume from an existing one with the configured language model.</summary>
public sealed class ResumeWriter(IAnswerGenerator generator)
{
    /// <summary>Character limits applied before the material is sent — a very long resume or job posting
    /// would otherwise dominate the request cost.</summary>
    public const int MaxResumeChars = 24_000;
    public const int MaxJobChars = 12_000;

    public async IAsyncEnumerable<string> WriteAsync(
        string resume, string role, string company, string jobDescription,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken ct = default)
    {
        // Because this is an async iterator, the check runs when enumeration starts, not when
        // WriteAsync is called.
        ArgumentException.ThrowIfNullOrWhiteSpace(resume);
        await foreach (var delta in generator.StreamAsync(Instructions(role, company), Input(resume, jobDescription), ct).ConfigureAwait(false))
            yield return delta;
    }

    internal static string Instructions(string role, string company)
    {
        // A blank role gives the generic target, and the company is named only together with a
        // role; e.g. role " Data analyst " with a blank company gives the role "Data analyst".
        var target = string.IsNullOrWhiteSpace(role)
            ? "the job below"
            : $"the role \"{role.Trim()}\"" + (string.IsNullOrWhiteSpace(company) ? "" : $" at {company.Trim()}");
        return $"""
            You are an expert resume writer. Rewrite the candidate's resume for {target}.
            Rules:
            - Use only facts that are in the resume. Never invent employers, titles, dates, degrees, certifications,
              tools or numbers. You may reorder, merge, cut, and rephrase, and lead with what matters most for this job.
            - Mirror the job's language where the resume genuinely supports it, so applicant tracking systems match it.
            - Strong verbs, outcomes first, one line per bullet where possible, at most five bullets per role.
            - Keep the candidate's own name and contact details exactly as given.
            Output Markdown only, in this shape:
            # Full name
            contact line (as in the resume)
            ## Summary
            two or three sentences aimed at this job
            ## Experience
            ### Title, Company (dates)
            - bullets
            ## Skills
            ## Education
            (plus Certifications or Projects only if the resume has them)
            No commentary before or after the resume.
            """;
    }

    internal static IReadOnlyList<ChatMessage> Input(string resume, string jobDescription)
    {
        // A null job description becomes empty, so only the resume block is sent.
        var r = resume.Trim(); var j = (jobDescription ?? "").Trim();
        // Each text is trimmed, cut to its limit and wrapped in <<< >>> markers; e.g. a
        // 30,000-character resume keeps its first 24,000 characters.
        var body = "Resume:\n<<<\n" + (r.Length > MaxResumeChars ? r[..MaxResumeChars] : r) + "\n>>>";
        if (j.Length > 0) body += "\n\nJob description:\n<<<\n" + (j.Length > MaxJobChars ? j[..MaxJobChars] : j) + "\n>>>";
        return [ChatMessage.User(body)];
    }
}
