/*
 * Code-behind for the headshots view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Peekaboo.Desktop.Views;

public partial class HeadshotsView : UserControl
{
    public HeadshotsView() => InitializeComponent();
}
