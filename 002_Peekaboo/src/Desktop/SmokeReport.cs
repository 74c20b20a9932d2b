/*
 * Builds one snapshot of the home window, the overlay window, the last capture-shield state and
 * the main view model's status fields, then writes it as JSON to the given path.
 */
using System.Text.Json;
using System.Windows;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop;

/// <summary>What --smoke writes once the windows have loaded: each window's state and the view model's.</summary>
public static class SmokeReport
{
    public static void Write(string path, HomeWindow? home, MainWindow? overlay, MainViewModel? vm)
    {
        // A missing window or view model becomes a null member in the JSON rather than an error.
        var report = new
        {
            Home = Describe(home),
            Overlay = Describe(overlay),
            Shield = WindowShield.State.ToString(),
            ViewModel = vm is null ? null : new { vm.Status, vm.NeedsApiKey, vm.ErrorMessage, vm.IsListening, vm.SessionTitle },
        };
        // Replaces any file already at path; formatting comes from App.ReportJson.
        File.WriteAllText(path, JsonSerializer.Serialize(report, App.ReportJson));
    }

    /// <summary>
    /// The size comes from ActualWidth and ActualHeight, which stay 0 until the window has been
    /// laid out.
    /// </summary>
    private static object? Describe(Window? window) => window is null ? null : new
    {
        window.Title,
        window.IsLoaded,
        window.IsVisible,
        window.ActualWidth,
        window.ActualHeight,
    };
}
