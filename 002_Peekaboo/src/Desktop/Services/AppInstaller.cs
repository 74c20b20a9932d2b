using System.Diagnostics;
using System.Windows;
using Microsoft.Win32;
using Peekaboo.Desktop.Native;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// The per-user install into <see cref="InstallLayout"/>: copy Peekaboo.exe there, add a Start
/// Menu shortcut and an HKCU uninstall entry, and relaunch from there; and --uninstall, which
/// removes all three. Settings, sessions and logs in the data folder are left in place.
/// </summary>
public static class AppInstaller
{
    /// <summary>True when startup was handled here and this process should exit.</summary>
    public static bool HandleStartup(StartupOptions options, string processPath, Func<bool> anotherCopyRunning)
    {
        var layout = InstallLayout.Current;
        if (options.Uninstall)
        {
            Uninstall(layout, processPath, options.Quiet, anotherCopyRunning);
            return true;
        }

        // --portable runs where it is. A copy already in the install folder, or just relaunched by
        // an update (which keeps it where it was), has nothing to install; nor has a smoke run,
        // whose report the relaunched copy would not write. With another copy running, the exe
        // can't be replaced: startup goes on and the single-instance check brings that copy forward.
        // A build that runs from Peekaboo.dll beside the exe (dotnet run, not a single-file publish)
        // can't be installed by copying the exe alone: it runs where it is.
        if (options.Portable || options.AfterUpdatePid is not null || options.SmokeReportPath is not null
            || InFolder(processPath, layout.Folder) || File.Exists(Path.ChangeExtension(processPath, ".dll"))
            || anotherCopyRunning())
            return false;

        try
        {
            Install(layout, processPath);
            var relaunch = new ProcessStartInfo(layout.ExePath) { ArgumentList = { "--installed" } };
            if (options.SettingsFromCommandLine && options.SettingsPath is { } settings)
            {
                relaunch.ArgumentList.Add("--settings");
                relaunch.ArgumentList.Add(settings);
            }
            Process.Start(relaunch);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException
            or System.Runtime.InteropServices.COMException or System.ComponentModel.Win32Exception)
        {
            // A failed install is logged and Peekaboo runs from where it is.
            App.Log("install", ex.Message);
            return false;
        }
    }

    static void Install(InstallLayout layout, string processPath)
    {
        Directory.CreateDirectory(layout.Folder);
        File.Copy(processPath, layout.ExePath, overwrite: true);

        Directory.CreateDirectory(layout.StartMenuFolder);
        var link = (NativeMethods.IShellLinkW)new NativeMethods.ShellLink();
        link.SetPath(layout.ExePath);
        link.SetWorkingDirectory(layout.Folder);
        link.SetDescription("Peekaboo");
        ((System.Runtime.InteropServices.ComTypes.IPersistFile)link).Save(layout.ShortcutPath, true);

        using var key = Registry.CurrentUser.CreateSubKey(layout.UninstallKey);
        var exe = "\"" + layout.ExePath + "\"";
        key.SetValue("DisplayName", "Peekaboo");
        key.SetValue("DisplayVersion", UpdateChecker.CurrentVersion);
        key.SetValue("DisplayIcon", layout.ExePath);
        key.SetValue("InstallLocation", layout.Folder);
        key.SetValue("UninstallString", exe + " --uninstall");
        key.SetValue("QuietUninstallString", exe + " --uninstall --quiet");
        key.SetValue("NoModify", 1, RegistryValueKind.DWord);
        key.SetValue("NoRepair", 1, RegistryValueKind.DWord);
    }

    static void Uninstall(InstallLayout layout, string processPath, bool quiet, Func<bool> anotherCopyRunning)
    {
        if (anotherCopyRunning())
        {
            if (!quiet)
                MessageBox.Show("Peekaboo is running. Quit it from the tray icon, then uninstall again.", "Peekaboo",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }
        if (!quiet && MessageBox.Show("Remove Peekaboo from this computer? Your sessions and settings are kept.",
                "Peekaboo", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            return;

        Registry.CurrentUser.DeleteSubKeyTree(layout.UninstallKey, throwOnMissingSubKey: false);
        try
        {
            File.Delete(layout.ShortcutPath);
            if (!InFolder(processPath, layout.Folder))
            {
                if (Directory.Exists(layout.Folder)) Directory.Delete(layout.Folder, recursive: true);
                return;
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            App.Log("uninstall", ex.Message);
            return;
        }

        // The running exe can't delete its own folder: a hidden PowerShell waits for this process
        // to exit, then removes it.
        var folder = layout.Folder.Replace("'", "''");
        try
        {
            Process.Start(new ProcessStartInfo("powershell.exe")
            {
                ArgumentList =
                {
                    "-NoProfile", "-NonInteractive", "-WindowStyle", "Hidden", "-Command",
                    $"Wait-Process -Id {Environment.ProcessId} -ErrorAction SilentlyContinue; Remove-Item -LiteralPath '{folder}' -Recurse -Force",
                },
                CreateNoWindow = true,
                UseShellExecute = false,
            });
        }
        catch (System.ComponentModel.Win32Exception ex) { App.Log("uninstall", ex.Message); }
    }

    static bool InFolder(string path, string folder) =>
        string.Equals(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFullPath(folder).TrimEnd('\\', '/'),
            StringComparison.OrdinalIgnoreCase);
}
