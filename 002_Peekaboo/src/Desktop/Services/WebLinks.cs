using Peekaboo.Core.Web;

namespace Peekaboo.Desktop.Services;

/// <summary>The one page reader the app shares, over the app's single HttpClient.</summary>
public static class WebLinks
{
    public static WebPageReader Reader { get; } = new(App.Http);
}
