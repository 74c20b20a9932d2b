/*
 * Immutable records hold a fetched page's address, title, text and optional job posting details,
 * with an exception type for page failures.
 */
using System;

namespace Peekaboo.Core.Web;

public sealed record JobPostingData(
    string Title,
    string Company,
    string Location,
    string Description
);

public sealed record WebPage(
    Uri Url,
    string Title,
    string Text,
    JobPostingData? Job = null
)
{
    public string Site => Url.Host.StartsWith("www.", StringComparison.OrdinalIgnoreCase)
        ? Url.Host[4..]
        : Url.Host;
}

public sealed class WebPageException : Exception
{
    public WebPageException()
    {
    }

    public WebPageException(string message) : base(message)
    {
    }

    public WebPageException(string message, Exception inner) : base(message, inner)
    {
    }
}
