/*
 * Checks that settings keep the API key only in protected, trimmed form. A stored key that cannot
 * be unprotected is dropped with a load warning, while the other settings survive.
 */
using System.Text.Json.Nodes;
using Peekaboo.Core.Settings;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class SettingsTests
{
    /// <summary>Stand-in for Windows DPAPI: reversible, and refuses what it did not write.</summary>
    private sealed class ReversingProtector : ISecretProtector
    {
        /// <summary>
        /// Protect adds "enc:" and reverses the text. Unprotect refuses any value without that
        /// prefix, throwing as a key written elsewhere would.
        /// </summary>
        public string Protect(string plain) => "enc:" + new string(plain.Reverse().ToArray());
        public string Unprotect(string value) => value.StartsWith("enc:")
            ? new string(value[4..].Reverse().ToArray())
            : throw new System.Security.Cryptography.CryptographicException("not ours");
    }

    [Fact]
    public void Key_is_stored_protected_and_an_undecryptable_key_is_dropped_with_a_warning()
    {
        var path = Path.Combine(Temp.Folder(), "settings.json");
        var store = new SettingsStore(path, new ReversingProtector());
        // The spaces around the key are trimmed, as the reload shows.
        store.Save(new AppSettings { ApiKey = " sk-secret ", Company = "Acme" });

        Assert.DoesNotContain("sk-secret", File.ReadAllText(path));
        var loaded = store.Load();
        Assert.Equal(("sk-secret", "Acme", null), (loaded.ApiKey, loaded.Company, store.LastLoadWarning));

        var json = JsonNode.Parse(File.ReadAllText(path))!;
        // The stored value is swapped for one the protector never wrote, so Unprotect throws on
        // the next load.
        json["apiKeyProtected"] = "from-another-machine";
        File.WriteAllText(path, json.ToJsonString());
        var moved = store.Load();

        Assert.Equal(("", null, "Acme"), (moved.ApiKey, moved.ApiKeyProtected, moved.Company));
        Assert.NotNull(store.LastLoadWarning);
    }
}
