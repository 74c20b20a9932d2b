using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Web;

namespace Peekaboo.Desktop.Services;
using WebReader = Peekaboo.Core.Web.WebPageReader;

/// <summary>
/// What happened when the fields asked OpenAI to fill themselves: the details it could read, or a plain
/// sentence about why it could not. Never both.
/// </summary>
public sealed record FillResult(JobDetails? Details, string? Error);

/// <summary>
/// Fills the interview fields from a link or pasted text. The generator is supplied by the caller as a
/// delegate, so the one in use at the time of the fill is taken.
/// </summary>
public sealed class JobLinkFiller
{
    private readonly Func<IAnswerGenerator?> generator;
    private readonly WebReader? pages;

    public JobLinkFiller(Func<IAnswerGenerator?> generator, WebReader? pages = null)
    {
        this.generator = generator;
        this.pages = pages;
    }

    /// <summary>
    /// What the sentence beside the button should say after a fill: which of the three details OpenAI could
    /// find, told back in the words the mode uses, and where they came from — so the point of pressing it is
    /// visible at a glance.
    /// </summary>
    public static string Describe(JobDetails details, SessionMode mode)
    {
        ArgumentNullException.ThrowIfNull(details);
        var found = new List<string>();
        if (details.Company.Length > 0)
            found.Add("company");
        if (details.Role.Length > 0)
            found.Add(mode == SessionMode.Regular ? "topic" : "role");
        if (details.Description.Length > 0)
            found.Add(mode == SessionMode.Regular ? "brief" : "job description");

        // Lists read naturally: one item alone, two as "a and b", three as "a, b and c".
        var listed = found.Count switch
        {
            0 => "nothing",
            1 => found[0],
            _ => string.Join(", ", found.Take(found.Count - 1)) + " and " + found[^1],
        };
        // An empty Source means the details came from pasted text, not a link.
        var source = details.Source.Length > 0 ? details.Source : "the text";
        return $"Filled the {listed} from {source}. Check them before you save.";
    }

    /// <param name="source">A link or pasted text. Blank is caught here with the mode's own wording.</param>
    public async Task<FillResult> FillAsync(string source, SessionMode mode, CancellationToken ct = default)
    {
        var trimmed = (source ?? "").Trim();
        if (trimmed.Length == 0)
        {
            return new FillResult(null, mode == SessionMode.Regular
                ? "Paste a link to a brief or the company's site, or paste the brief's text below."
                : "Paste a link to the job posting, or paste its text into Job description.");
        }

        try
        {
            // The generator delegate is called now, so a change of generator after construction is
            // used; a null delegate passes null to the reader.
            var details = await new JobPostingReader(pages ?? WebLinks.Reader, generator?.Invoke()).ReadAsync(trimmed, mode, ct);
            return new FillResult(details, null);
        }
        catch (Exception exception) when (exception is JobPostingException or WebPageException)
        {
            return new FillResult(null, exception.Message);
        }
        catch (OpenAiException exception)
        {
            return new FillResult(null, "OpenAI couldn't read it: " + exception.Message);
        }
        catch (HttpRequestException exception)
        {
            return new FillResult(null, "Couldn't reach OpenAI: " + exception.Message);
        }
        catch (TaskCanceledException) when (!ct.IsCancellationRequested)
        {
            return new FillResult(null, "That took too long. Try again.");
        }
    }
}
