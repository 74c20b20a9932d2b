/*
 * Code-behind for the résumé maker view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Peekaboo.Desktop.Views;

public partial class ResumeMakerView : UserControl
{
    public ResumeMakerView() => InitializeComponent();
}
