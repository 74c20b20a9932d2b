using System.ComponentModel;
using System.Runtime.InteropServices;
using Forms = System.Windows.Forms;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// The notification-area icon: double-click opens the dashboard; its menu opens the dashboard,
/// shows or hides the overlay, starts or stops listening, and quits.
/// </summary>
public sealed class TrayIcon : IDisposable
{
    readonly Forms.NotifyIcon _icon;
    readonly Forms.ContextMenuStrip _menu;
    readonly System.Drawing.Icon _image;

    TrayIcon(Action<Action> invoke, TrayCommands commands)
    {
        using var stream = typeof(TrayIcon).Assembly.GetManifestResourceStream("Peekaboo.Desktop.Assets.Peekaboo.ico")!;
        _image = new System.Drawing.Icon(stream);
        _menu = new Forms.ContextMenuStrip();
        // Every command runs through invoke, so it reaches the windows on the UI thread.
        _menu.Items.Add("Open Peekaboo", null, (_, _) => invoke(commands.ShowDashboard));
        _menu.Items.Add("Show/hide overlay", null, (_, _) => invoke(commands.ToggleOverlay));
        _menu.Items.Add("Start/stop listening", null, (_, _) => invoke(commands.ToggleListening));
        _menu.Items.Add(new Forms.ToolStripSeparator());
        _menu.Items.Add("Quit", null, (_, _) => invoke(commands.Quit));
        _icon = new Forms.NotifyIcon { Icon = _image, Text = "Peekaboo", ContextMenuStrip = _menu };
        _icon.DoubleClick += (_, _) => invoke(commands.ShowDashboard);
        _icon.Visible = true;
    }

    /// <summary>The tray icon, or null when the shell refuses one; the app then runs without it.</summary>
    public static TrayIcon? TryCreate(Action<Action> invoke, TrayCommands commands)
    {
        try { return new TrayIcon(invoke, commands); }
        catch (Exception ex) when (ex is Win32Exception or ExternalException or InvalidOperationException)
        {
            App.Log("tray", "no tray icon: " + ex.Message);
            return null;
        }
    }

    public void Dispose()
    {
        // Hidden first, so no stale icon stays in the notification area.
        _icon.Visible = false;
        _icon.Dispose();
        _menu.Dispose();
        _image.Dispose();
    }
}
