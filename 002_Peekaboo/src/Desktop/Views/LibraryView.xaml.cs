/*
 * Code-behind for the library view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Peekaboo.Desktop.Views;

public partial class LibraryView : UserControl
{
    public LibraryView() => InitializeComponent();
}
