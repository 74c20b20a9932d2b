using System.Windows;

namespace Peekaboo.Desktop.Controls;

/// <summary>
/// Attached properties for navigation rail items. Badge is the count or
/// label shown on the small round marker at the corner of the icon tile;
/// empty and whitespace values hide the marker entirely.
/// </summary>
public static class Nav
{
    /// <summary>
    /// The default is an empty string, so an item with no badge set hides its marker.
    /// </summary>
    public static readonly DependencyProperty BadgeProperty =
        DependencyProperty.RegisterAttached(
            "Badge",
            typeof(string),
            typeof(Nav),
            new PropertyMetadata(string.Empty));

    public static string GetBadge(DependencyObject element)
    {
        ArgumentNullException.ThrowIfNull(element);
        return (string)element.GetValue(BadgeProperty);
    }

    /// <summary>
    /// Null is not rejected here; only the target element is checked.
    /// </summary>
    public static void SetBadge(DependencyObject element, string value)
    {
        ArgumentNullException.ThrowIfNull(element);
        element.SetValue(BadgeProperty, value);
    }
}
