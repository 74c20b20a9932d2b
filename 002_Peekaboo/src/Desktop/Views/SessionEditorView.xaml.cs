/*
 * Code-behind for the session editor view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Peekaboo.Desktop.Views;

public partial class SessionEditorView : UserControl
{
    public SessionEditorView() => InitializeComponent();
}
