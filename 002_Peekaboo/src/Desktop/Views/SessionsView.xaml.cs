/*
 * Code-behind for the sessions list view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Peekaboo.Desktop.Views;

public partial class SessionsView : UserControl
{
    public SessionsView() => InitializeComponent();
}
