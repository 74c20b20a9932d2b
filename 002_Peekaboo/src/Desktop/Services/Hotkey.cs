using System.Windows.Input;

namespace Peekaboo.Desktop.Services;

/// <summary>One global shortcut: a name shown and the modifier + key pressed.</summary>
public sealed record Hotkey(string Name, ModifierKeys Modifiers, Key Key)
{
    /// <summary>
    /// Parts join in the fixed order Ctrl, Alt, Shift, key, with absent modifiers dropped, so
    /// Ctrl+Shift+F shows as "Ctrl+Shift+F".
    /// </summary>
    public string Display => string.Join("+", new[]
    {
        Modifiers.HasFlag(ModifierKeys.Control) ? "Ctrl" : null,
        Modifiers.HasFlag(ModifierKeys.Alt) ? "Alt" : null,
        Modifiers.HasFlag(ModifierKeys.Shift) ? "Shift" : null,
        Key == Key.Enter ? "Enter" : Key.ToString()
    }.Where(s => s is not null));
}
