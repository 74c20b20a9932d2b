namespace Peekaboo.Desktop.Services;

/// <summary>An audio endpoint as the settings lists show it.</summary>
public sealed record AudioDevice(string Id, string Name)
{
    public override string ToString() => Name;
}
