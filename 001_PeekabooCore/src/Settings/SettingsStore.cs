/*
 * Reads and writes AppSettings as indented camel-case JSON, with enums stored as camel-case
 * strings. Load returns normalized defaults when the file is missing, deserializes to null, or
 * isn't valid JSON; invalid JSON is first copied to a ".corrupt" backup and explained in
 * LastLoadWarning. A saved key that can't be unprotected is cleared and reported. Save normalizes,
 * protects the trimmed key, and writes a ".tmp" file before moving it over the target.
 */
namespace Peekaboo.Core.Settings;

/// <summary>Reads and writes settings.json. The API key goes through the protector so it's
/// encrypted on disk and the file never holds it in the clear.</summary>
public sealed class SettingsStore
{
    private static readonly System.Text.Json.JsonSerializerOptions Json = new()
    {
        WriteIndented = true,
        PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase,
        Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter(System.Text.Json.JsonNamingPolicy.CamelCase) },
    };

    private readonly ISecretProtector protector;

    public SettingsStore(string path, ISecretProtector protector)
    {
        this.protector = protector;
        Path = path;
    }

    public string Path { get; }

    /// <summary>%AppData%\Peekaboo\settings.json</summary>
    public static string DefaultPath => System.IO.Path.Combine(
        System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Peekaboo", "settings.json");

    public string? LastLoadWarning { get; private set; }

    /// <summary>Missing or unreadable file -> fresh defaults. A stored key that can't be
    /// decrypted (moved to another machine/user) is dropped and reported, not fatal.</summary>
    public AppSettings Load()
    {
        // Cleared first so the warning describes only this load.
        LastLoadWarning = null;
        if (!System.IO.File.Exists(Path)) return Fresh();

        AppSettings settings;
        try
        {
            settings = System.Text.Json.JsonSerializer.Deserialize<AppSettings>(System.IO.File.ReadAllText(Path), Json)
                       ?? Fresh();
        }
        catch (System.Text.Json.JsonException ex)
        {
            LastLoadWarning = $"Settings file was unreadable and has been reset ({ex.Message}).";
            TryBackupCorrupt();
            return Fresh();
        }

        // ApiKey is not serialized, so after deserializing it stays empty until it is unprotected
        // here.
        if (!string.IsNullOrEmpty(settings.ApiKeyProtected))
        {
            try
            {
                settings.ApiKey = protector.Unprotect(settings.ApiKeyProtected);
            }
            catch (System.Exception)
            {
                // Clearing both fields means the next Save stores no protected key rather than
                // keeping the one that failed.
                settings.ApiKey = "";
                settings.ApiKeyProtected = null;
                LastLoadWarning = "The saved API key could not be decrypted for this Windows user. Enter it again.";
            }
        }

        settings.Normalize();
        return settings;
    }

    public void Save(AppSettings settings)
    {
        settings.Normalize();
        // A blank or whitespace key stores null, which removes any earlier protected key from the
        // file.
        settings.ApiKeyProtected = settings.HasOwnApiKey ? protector.Protect(settings.ApiKey.Trim()) : null;

        var folder = System.IO.Path.GetDirectoryName(Path);
        if (!string.IsNullOrEmpty(folder)) System.IO.Directory.CreateDirectory(folder);

        // Writing a temporary file and then moving it over the target means a failed write leaves
        // the old settings file in place.
        var temp = Path + ".tmp";
        System.IO.File.WriteAllText(temp, System.Text.Json.JsonSerializer.Serialize(settings, Json));
        System.IO.File.Move(temp, Path, overwrite: true);
    }

    private static AppSettings Fresh()
    {
        var settings = new AppSettings();
        settings.Normalize();
        return settings;
    }

    private void TryBackupCorrupt()
    {
        // IO errors during the backup are ignored, so Load still returns defaults.
        try { System.IO.File.Copy(Path, Path + ".corrupt", overwrite: true); } catch (System.IO.IOException) { }
    }
}
