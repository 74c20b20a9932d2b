using System.Security.Cryptography;
using System.Text;
using Peekaboo.Core.Settings;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Keeps the API key readable only by the current Windows user (DPAPI), stored as Base64.
/// Failures throw; the settings store catches them and warns.
/// </summary>
public sealed class DpapiSecretProtector : ISecretProtector
{
    public string Protect(string plain)
        => Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(plain), null, DataProtectionScope.CurrentUser));

    public string Unprotect(string protectedValue)
        => Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedValue), null, DataProtectionScope.CurrentUser));
}
