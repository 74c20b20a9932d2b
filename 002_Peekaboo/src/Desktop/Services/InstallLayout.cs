namespace Peekaboo.Desktop.Services;

/// <summary>
/// Where Peekaboo installs itself.
/// </summary>
/// <remarks>
/// Points at %LocalAppData%\Programs\Peekaboo and an HKCU uninstall entry, so no
/// administrator rights are needed.
/// </remarks>
/// <param name="Folder">Where <c>Peekaboo.exe</c> and its files go.</param>
/// <param name="StartMenuFolder">The folder holding the Start Menu shortcut.</param>
/// <param name="UninstallKey">
/// The uninstall subkey, under <see cref="UninstallRoot"/>. Named after the leaf of a test
/// root, so concurrent runs cannot edit or delete each other's uninstall entry.
/// </param>
public sealed record InstallLayout(string Folder, string StartMenuFolder, string UninstallKey)
{
    /// <summary>
    /// Where Windows finds the uninstall entry.
    /// </summary>
    public const string UninstallRoot = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";

    public string ExePath => Path.Combine(Folder, "Peekaboo.exe");
    public string ShortcutPath => Path.Combine(StartMenuFolder, "Peekaboo.lnk");

    /// <summary>The real user's layout, or a rooted test layout under PEEKABOO_INSTALL_ROOT.</summary>
    public static InstallLayout Current
    {
        get
        {
            var root = Environment.GetEnvironmentVariable("PEEKABOO_INSTALL_ROOT");
            // An empty variable counts as unset, so the real layout is used.
            if (!string.IsNullOrEmpty(root))
            {
                // One distinct key per test root.
                var leaf = Path.GetFileName(root.TrimEnd('\\', '/'));
                // Everything sits under the test root, so a test never touches the real install
                // folder or Start Menu.
                return new InstallLayout(
                    Path.Combine(root, "Programs", "Peekaboo"),
                    Path.Combine(root, "Start Menu"),
                    UninstallRoot + "Peekaboo.Test." + leaf);
            }
            var folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Programs", "Peekaboo");
            var programs = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
            // Uses the per-user Programs folder, so the shortcut needs no administrator rights.
            return new InstallLayout(folder, programs, UninstallRoot + "Peekaboo");
        }
    }
}
