using System.Windows;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop;

/// <summary>Hosts a mock interview room; MockLauncher wires what happens around it.</summary>
public partial class PracticeWindow : Window
{
    public PracticeWindow(IPracticeRoom room)
    {
        InitializeComponent();
        DataContext = room;
    }
}
