// Test stand-in for the WPF application class (App.xaml.cs), which does not build off Windows: only
// the shared HttpClient that the linked WebLinks reads, and the log that the linked live room writes
// to, which keeps nothing. Every test hands in its own page reader, so nothing is sent through it.
namespace Peekaboo.Desktop;

static class App
{
    internal static readonly HttpClient Http = new();

    public static void Log(string category, string message) { }
}
