using System.ComponentModel;
using System.Windows;
using Microsoft.Win32;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop;

/// <summary>
/// The dashboard window: sidebar, notice, live banner and update card around one view per
/// <see cref="HomePage"/>. It hands the view models the file dialogs they wait for, applies the
/// appearance, and closing it quits the app.
/// </summary>
public partial class HomeWindow : Window
{
    private const string DocumentFilter = "Resumes and documents|*.pdf;*.docx;*.txt;*.md|All files|*.*";
    private readonly HomeViewModel _home;
    private bool _released;
    private bool _closed;

    public HomeWindow(HomeViewModel home)
    {
        InitializeComponent();
        _home = home;
        DataContext = home;

        home.PickFile = _ => PickOpen(DocumentFilter);
        home.Resumes.PickFile = () => PickOpen(DocumentFilter);
        home.Documents.PickFile = () => PickOpen(DocumentFilter);
        home.ResumeMaker.PickSavePath = name => PickSave(name, "Word document|*.docx");
        home.Headshots.PickPhoto = () => PickOpen("Pictures|*.png;*.jpg;*.jpeg;*.webp");
        home.Headshots.PickSavePath = () => PickSave("headshot.png", "PNG picture|*.png");

        AppTheme.Apply(home.Appearance);
        home.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(HomeViewModel.Appearance)) AppTheme.Apply(home.Appearance);
        };
    }

    /// <summary>Shows, restores and activates the window; the page changes only when one is given.</summary>
    public void ShowDashboard(HomePage? page = null)
    {
        if (!IsVisible) Show();
        if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
        Activate();
        if (page is { } target) _home.Page = target;
    }

    /// <summary>Closes for real, without asking the app to quit again.</summary>
    public void CloseAndRelease()
    {
        if (_released || _closed) return;
        _released = true;
        Close();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        base.OnClosing(e);
        if (_released) return;
        // Closing the dashboard quits the app. The quit closes this window itself, which can't
        // happen inside Closing, so it is queued. When the app is already shutting down the
        // cancel is ignored and the window is gone by then: nothing more to do.
        e.Cancel = true;
        Dispatcher.BeginInvoke(new Action(() =>
        {
            if (!_closed) _home.QuitCommand.Execute(null);
        }));
    }

    protected override void OnClosed(EventArgs e)
    {
        _closed = true;
        base.OnClosed(e);
    }

    private string? PickOpen(string filter)
    {
        var dialog = new OpenFileDialog { Filter = filter };
        return dialog.ShowDialog(this) == true ? dialog.FileName : null;
    }

    private string? PickSave(string fileName, string filter)
    {
        var dialog = new SaveFileDialog { FileName = fileName, Filter = filter };
        return dialog.ShowDialog(this) == true ? dialog.FileName : null;
    }
}
