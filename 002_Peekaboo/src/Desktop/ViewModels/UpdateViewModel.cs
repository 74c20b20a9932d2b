using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Peekaboo.Desktop.Services;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>
/// The card that says a new Peekaboo is available, and fetches and installs it.
/// </summary>
public sealed partial class UpdateViewModel : ObservableObject
{
    /// <summary>
    /// Set only by Offer; a null release leaves UpdateAsync with nothing to do.
    /// </summary>
    ClientRelease? release;
    /// <summary>
    /// Kept only when it says it can update this release, so CanUpdateInPlace and the button
    /// caption follow it.
    /// </summary>
    AppUpdater? updater;

    [ObservableProperty]
    bool isAvailable;

    [ObservableProperty]
    bool isRequired;

    /// <summary>
    /// A running update disables the button and blocks dismissing the card.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(UpdateCommand))]
    bool isBusy;

    [ObservableProperty]
    string title = "";

    [ObservableProperty]
    string status = "";

    [ObservableProperty]
    string checkStatus = "Peekaboo checks for updates when it starts.";

    HttpClient? http;
    MainViewModel? overlay;
    string? exePath;

    /// <summary>Wires the view model to the things it acts on.</summary>
    public void Configure(HttpClient http, MainViewModel overlay, string? exePath)
    {
        this.http = http;
        this.overlay = overlay;
        this.exePath = exePath;
    }

    /// <summary>Raised when the client needs to restart to finish an update.</summary>
    public event Action? RestartRequested;

    /// <summary>
    /// Not an observable property, so Offer raises its change notice by hand.
    /// </summary>
    public bool CanUpdateInPlace => updater is not null;

    /// <summary>The button's caption.</summary>
    public string ActionLabel => CanUpdateInPlace ? "Update now" : "Download";

    /// <summary>Checks the update service and reports the result.</summary>
    public async Task CheckAsync(HttpClient http, MainViewModel overlay, string? exePath)
    {
        // Stores the arguments first, so a later CheckNow from the UI works with the same client
        // and overlay.
        Configure(http, overlay, exePath);
        await CheckNowAsync();
    }

    [RelayCommand]
    async Task CheckNowAsync()
    {
        // Before Configure has run there is nothing to check with, so the command quietly does
        // nothing.
        if (http is null || overlay is null)
        {
            return;
        }
        CheckStatus = "Checking for updates…";
        try
        {
            // The ten-second limit surfaces as OperationCanceledException, which the catch below
            // reports as unreachable.
            using var request = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var result = await new UpdateChecker(http, UpdateChecker.ResolveApiBase()).CheckAsync(
                UpdateChecker.CurrentVersion, request.Token);
            // A null result is treated the same as being up to date.
            if (result is null || !result.UpdateAvailable)
            {
                CheckStatus = "Peekaboo is up to date.";
                return;
            }
            overlay.UpdateMessage = result.Required
                ? $"Peekaboo {result.Release.Version} is required. Please update."
                : $"Peekaboo {result.Release.Version} is available.";
            overlay.UpdateUrl = result.Release.DownloadUrl;
            // Without an exe path there is no file to replace, so the card falls back to the
            // download link.
            Offer(result.Release, result.Required, exePath is null ? null : new AppUpdater(http, exePath));
            CheckStatus = $"Peekaboo {result.Release.Version} is ready. Update from the card at the foot of the sidebar.";
        }
        catch (Exception ex) when (ex is HttpRequestException
            or OperationCanceledException or System.Text.Json.JsonException or NotSupportedException)
        {
            App.Log("update", ex.Message);
            CheckStatus = "Couldn't reach the update service. Check your connection and try again.";
        }
    }

    /// <summary>Shows the card for an update the caller already knows about.</summary>
    public void Offer(ClientRelease release, bool required, AppUpdater? updater)
    {
        ArgumentNullException.ThrowIfNull(release);
        this.release = release;
        // An updater that cannot handle this release is dropped, which turns the action into
        // "Download".
        this.updater = updater?.CanUpdate(release) == true ? updater : null;

        IsRequired = required;
        Title = required
            ? "Peekaboo " + release.Version + " is required"
            : "Peekaboo " + release.Version + " is ready";
        Status = CanUpdateInPlace
            ? "Update now downloads it and restarts Peekaboo. Your sessions stay as they are."
            : "Download it from the website and replace Peekaboo.exe.";
        // Both derived properties depend on updater, which just changed.
        base.OnPropertyChanged(nameof(CanUpdateInPlace));
        base.OnPropertyChanged(nameof(ActionLabel));
        // Set last so the card appears with its title, status and caption already filled in.
        IsAvailable = true;
    }

    [RelayCommand(CanExecute = nameof(CanStart))]
    async Task UpdateAsync()
    {
        if (release is null)
        {
            return;
        }
        // Without the in-process copy there is nothing to swap in, and the website is
        // the place to fetch the new version from.
        if (updater is null)
        {
            OpenLink(release.DownloadUrl);
            return;
        }
        IsBusy = true;
        Status = "Downloading… 0%";
        try
        {
            // Progress reports arrive through the captured context and can land after the download
            // ends; this flag keeps them from overwriting "Restarting…".
            var downloading = true;

            // The bar should describe the download, and stop claiming to be doing
            // things once it has ended one way or the other.
            var progress = new Progress<double>(p =>
            {
                if (downloading)
                {
                    Status = $"Downloading… {p:P0}";
                }
            });

            await updater.DownloadAsync(release, progress);
            downloading = false;
            Status = "Restarting…";
            // Swap comes before StartNewCopy so the restarted process runs the new files.
            updater.Swap();
            StartNewCopy(updater);
            // Raised only after the new copy has started; a failed start lands in the
            // Win32Exception handler instead.
            RestartRequested?.Invoke();
        }
        catch (UpdateException ex)
        {
            Status = ex.Message;
            IsBusy = false;
        }
        catch (Win32Exception ex)
        {
            // By this point Swap has already run, so the files are new and only the restart is
            // left to the user.
            Status = "The new version is in place but didn't start: " + ex.Message + " Start Peekaboo again.";
            IsBusy = false;
        }
    }

    bool CanStart() => !IsBusy;

    /// <summary>Waves the card away, unless the update is required or under way.</summary>
    [RelayCommand]
    void Dismiss()
    {
        // A required update cannot be waved away, and one under way must stay visible.
        if (IsRequired || IsBusy)
        {
            return;
        }
        IsAvailable = false;
    }

    public Action<string> OpenLink { get; set; } = SessionExport.OpenHttps;

    /// <summary>Starts a fresh copy of the updated program. Replaceable in tests.</summary>
    public Action<AppUpdater> StartNewCopy { get; set; } = u => u.StartNewCopy();
}
