using System.Net.Http.Json;

namespace Peekaboo.Desktop.Services;

/// <summary>A Peekaboo build the update service offers.</summary>
/// <param name="DownloadUrl">Where the new Peekaboo.exe (or its download page) is.</param>
/// <param name="Sha256">Hex SHA-256 of the download; checked before the swap when given.</param>
/// <param name="Size">Length of the download in bytes; checked when given.</param>
public sealed record ClientRelease(string Version, string DownloadUrl, string? Sha256 = null, long? Size = null);

/// <summary>The update service's answer for the running version.</summary>
public sealed record UpdateCheckResult(bool UpdateAvailable, bool Required, ClientRelease Release);

/// <summary>An update step that failed; the message is shown to the user as it is.</summary>
public sealed class UpdateException(string message, Exception? inner = null) : Exception(message, inner);

/// <summary>
/// Asks the maker's update service whether a newer Peekaboo exists.
/// </summary>
/// <remarks>
/// The service's address is not built in: it comes from PEEKABOO_UPDATE_URL. Without it there is
/// nothing to ask and the check reports up to date. The route (<c>client/update?version=</c>) and
/// the JSON shape (<see cref="UpdateCheckResult"/>, camelCase) are what this client expects of it.
/// </remarks>
public sealed class UpdateChecker(HttpClient http, Uri? apiBase)
{
    /// <summary>The running build's version, major.minor.build.</summary>
    public static string CurrentVersion { get; } =
        typeof(UpdateChecker).Assembly.GetName().Version?.ToString(3) ?? "0.0.0";

    /// <summary>The update service's base address from PEEKABOO_UPDATE_URL, or null when unset or not
    /// an absolute URL.</summary>
    public static Uri? ResolveApiBase() =>
        Uri.TryCreate(Environment.GetEnvironmentVariable("PEEKABOO_UPDATE_URL"), UriKind.Absolute, out var uri)
            ? uri
            : null;

    /// <summary>Null when there is no service to ask, which callers read as up to date.</summary>
    public async Task<UpdateCheckResult?> CheckAsync(string version, CancellationToken cancellationToken)
    {
        if (apiBase is null) return null;
        var address = new Uri(apiBase.AbsoluteUri.TrimEnd('/') + "/client/update?version=" + Uri.EscapeDataString(version));
        return await http.GetFromJsonAsync<UpdateCheckResult>(address, cancellationToken);
    }
}
