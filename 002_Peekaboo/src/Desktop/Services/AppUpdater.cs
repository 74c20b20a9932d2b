using System.Diagnostics;
using System.Security.Cryptography;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Replaces the running Peekaboo.exe with a downloaded release: download beside it as .new,
/// swap (exe → .old, .new → exe), start the new copy with --after-update, which tidies up.
/// </summary>
public sealed class AppUpdater(HttpClient http, string exePath)
{
    string NewPath => exePath + ".new";
    static string OldPath(string exe) => exe + ".old";

    /// <summary>Only an https download of an .exe can replace this one in place; anything else is
    /// left to the browser.</summary>
    public bool CanUpdate(ClientRelease release) =>
        Uri.TryCreate(release.DownloadUrl, UriKind.Absolute, out var uri)
        && uri.Scheme == Uri.UriSchemeHttps
        && uri.AbsolutePath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase);

    /// <summary>Downloads the release to the .new file, reporting 0..1, and checks its size and hash.</summary>
    public async Task DownloadAsync(ClientRelease release, IProgress<double> progress)
    {
        try
        {
            // Headers first, so the shared client's timeout covers the request, not the whole body.
            using var response = await http.GetAsync(release.DownloadUrl, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            var total = response.Content.Headers.ContentLength ?? release.Size ?? 0;
            using var hash = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);
            long received = 0;
            await using (var source = await response.Content.ReadAsStreamAsync())
            await using (var target = File.Create(NewPath))
            {
                var buffer = new byte[81920];
                int read;
                while ((read = await source.ReadAsync(buffer)) > 0)
                {
                    await target.WriteAsync(buffer.AsMemory(0, read));
                    hash.AppendData(buffer, 0, read);
                    received += read;
                    if (total > 0) progress.Report(Math.Min(1, (double)received / total));
                }
            }
            progress.Report(1);
            if ((release.Size is { } size && size != received)
                || (!string.IsNullOrEmpty(release.Sha256)
                    && !Convert.ToHexString(hash.GetHashAndReset()).Equals(release.Sha256, StringComparison.OrdinalIgnoreCase)))
            {
                File.Delete(NewPath);
                throw new UpdateException("The download was damaged. Try again later.");
            }
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            throw new UpdateException("Couldn't download the update. Check your connection and try again.", ex);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            throw new UpdateException("Couldn't save the update next to Peekaboo: " + ex.Message, ex);
        }
    }

    /// <summary>Moves the running exe aside and the download into its place. A running exe can be
    /// renamed, though not overwritten.</summary>
    public void Swap()
    {
        try
        {
            File.Move(exePath, OldPath(exePath), overwrite: true);
            try { File.Move(NewPath, exePath); }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // Put the old copy back, so Peekaboo still starts next time.
                File.Move(OldPath(exePath), exePath);
                throw;
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            throw new UpdateException("Couldn't replace Peekaboo.exe: " + ex.Message, ex);
        }
    }

    /// <summary>Starts the swapped-in exe, telling it which process to wait for. Throws
    /// Win32Exception when it cannot start.</summary>
    public void StartNewCopy() =>
        Process.Start(new ProcessStartInfo(exePath) { ArgumentList = { "--after-update", Environment.ProcessId.ToString() } });

    /// <summary>Run by the new copy: waits for the old process to exit, then deletes the old exe.</summary>
    public static void FinishUpdate(string exePath, int waitingPid, int timeoutMs)
    {
        try
        {
            using var old = Process.GetProcessById(waitingPid);
            old.WaitForExit(timeoutMs);
        }
        // Already gone.
        catch (ArgumentException) { }
        try { File.Delete(OldPath(exePath)); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            App.Log("update", "old copy not removed: " + ex.Message);
        }
    }
}
