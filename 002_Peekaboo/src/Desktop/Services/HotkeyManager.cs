/*
 * Registers system-wide hotkeys against one window handle and runs their actions. Register gives
 * each hotkey a fresh id from 0xB000 upward, turns its modifiers into Win32 flags, and records the
 * id with its hotkey and action only when the operating system accepts it. A rejected hotkey
 * instead adds its display text to Conflicts and its error code to Errors. The hook added in the
 * constructor runs an action when WM_HOTKEY arrives carrying a recorded id, and Dispose
 * unregisters every recorded id before removing that hook.
 */
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;
using Peekaboo.Desktop.Native;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Registers global hotkeys and routes WM_HOTKEY to the action that owns each one. Dispose unregisters.
/// </summary>
public sealed class HotkeyManager : IDisposable
{
    private readonly HwndSource _source;
    private readonly Dictionary<int, (Hotkey Key, Action Action)> _registered = new();
    private int _nextId = 0xB000;

    public HotkeyManager(HwndSource source)
    {
        _source = source;
        _source.AddHook(Hook);
    }

    public List<string> Conflicts { get; } = new();
    public List<int> Errors { get; } = new(); // Win32 GetLastError()

    public bool Register(Hotkey hotkey, Action action)
    {
        // The id is used up even when registration fails, so ids are never reused.
        var id = _nextId++;
        uint mods = 0x4000; // MOD_NOREPEAT — holding the key doesn't fire repeatedly
        if (hotkey.Modifiers.HasFlag(ModifierKeys.Control)) mods |= 0x0002;
        if (hotkey.Modifiers.HasFlag(ModifierKeys.Alt)) mods |= 0x0001;
        if (hotkey.Modifiers.HasFlag(ModifierKeys.Shift)) mods |= 0x0004;

        var vk = (uint)KeyInterop.VirtualKeyFromKey(hotkey.Key);
        if (!NativeMethods.RegisterHotKey(_source.Handle, id, mods, vk))
        {
            Conflicts.Add(hotkey.Display);
            Errors.Add(Marshal.GetLastPInvokeError());
            return false;
        }
        _registered[id] = (hotkey, action);
        return true;
    }

    public void Dispose()
    {
        foreach (var id in _registered.Keys)
            NativeMethods.UnregisterHotKey(_source.Handle, id);
        _registered.Clear();
        _source.RemoveHook(Hook);
    }

    private nint Hook(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
    {
        // Unrecorded ids, including rejected ones, are left unhandled for other hooks.
        if (msg == 0x0312 /* WM_HOTKEY */ && _registered.TryGetValue((int)wParam, out var entry))
        {
            entry.Action();
            handled = true;
        }
        return nint.Zero;
    }
}
