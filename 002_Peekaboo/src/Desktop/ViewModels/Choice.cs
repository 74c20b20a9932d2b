/*
 * Pairs a value with its display label, which ToString returns.
 */
namespace Peekaboo.Desktop.ViewModels;

public sealed record Choice<T>(T Value, string Label)
{
    public override string ToString() => Label;
}
