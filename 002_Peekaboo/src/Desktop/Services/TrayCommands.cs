namespace Peekaboo.Desktop.Services;

/// <summary>What the tray menu can ask the app to do.</summary>
public sealed record TrayCommands(Action ShowDashboard, Action ToggleOverlay, Action ToggleListening, Action Quit);
