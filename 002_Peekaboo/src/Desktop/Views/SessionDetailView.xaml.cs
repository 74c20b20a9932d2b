/*
 * Code-behind whose copy handler passes the bound session's Markdown to SessionExport.CopyText.
 */
using System.Windows;
using System.Windows.Controls;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop.Views;

public partial class SessionDetailView : UserControl
{
    public SessionDetailView() => InitializeComponent();

    private void CopyMarkdown(object sender, RoutedEventArgs e)
    {
        // Does nothing when the DataContext is not a SessionDetailViewModel.
        if (DataContext is SessionDetailViewModel detail) SessionExport.CopyText(detail.ToMarkdown());
    }
}
