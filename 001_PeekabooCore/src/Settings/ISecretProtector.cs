namespace Peekaboo.Core.Settings;

/// <summary>Light, dark or track the OS.</summary>
public enum AppearanceMode
{
    System,
    Light,
    Dark
}

/// <summary>
/// Encrypts a small secret for storage. The concrete implementation needs Windows; tests substitute
/// a reversible stub and still exercise the real store logic.
/// </summary>
public interface ISecretProtector
{
    /// <summary>
    /// Unprotect must reverse Protect, giving back the original plain text.
    /// </summary>
    string Protect(string plain);
    string Unprotect(string protectedValue);
}
