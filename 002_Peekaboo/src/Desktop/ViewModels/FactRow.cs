namespace Peekaboo.Desktop.ViewModels;

/// <summary>One fact row: a labelled value.</summary>
public sealed record FactRow(string Label, string Value);
