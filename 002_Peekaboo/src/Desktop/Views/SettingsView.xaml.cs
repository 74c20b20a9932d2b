/*
 * Code-behind for the settings page. Save hands off to the home view model. Each import button
 * asks the home window's file picker for a path and passes it to the settings view model, and read
 * or access failures are shown in a message box.
 */
using System.Windows;
using System.Windows.Controls;
using Peekaboo.Core.Library;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop.Views;

public partial class SettingsView : UserControl
{
    public SettingsView() => InitializeComponent();

    /// <summary>
    /// Read from the hosting window, because this control's own DataContext holds the
    /// SettingsViewModel; it is null until the view sits in a window bound to a HomeViewModel.
    /// </summary>
    private HomeViewModel? Home => Window.GetWindow(this)?.DataContext as HomeViewModel;

    private void Save(object sender, RoutedEventArgs e) => Home?.SaveSettingsPage();

    private void ImportResume(object sender, RoutedEventArgs e) =>
        Import(LibraryKind.Resume, (settings, path) => settings.ImportResume(path));

    private void ImportJobDescription(object sender, RoutedEventArgs e) =>
        Import(LibraryKind.Document, (settings, path) => settings.ImportJobDescription(path));

    // Uses the file picker the home window gave the home view model.
    private void Import(LibraryKind kind, Action<SettingsViewModel, string> load)
    {
        // Returns quietly when there is no settings context, no home view model or picker, or the
        // picker gives back null.
        if (DataContext is not SettingsViewModel settings || Home?.PickFile?.Invoke(kind) is not { } path) return;
        try
        {
            load(settings, path);
        }
        catch (Exception ex) when (ex is IOException or InvalidDataException or NotSupportedException or UnauthorizedAccessException)
        {
            // Only the four exception types above are caught; any other one leaves the click
            // handler.
            MessageBox.Show(Window.GetWindow(this), ex.Message, "Peekaboo");
        }
    }
}
