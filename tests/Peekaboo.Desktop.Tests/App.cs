// Test stand-in for the WPF application class (App.xaml.cs), which does not build off Windows: only
// the shared HttpClient that the linked WebLinks reads. Every test hands in its own page reader, so
// nothing is sent through it.
namespace Peekaboo.Desktop;

static class App
{
    internal static readonly HttpClient Http = new();
}
