/*
 * Checks that validating the API key loads the model list through a fake HTTP client and reports
 * success.
 */
using System.Net;
using Peekaboo.Core.Settings;
using Peekaboo.Core.Tests;
using Peekaboo.Desktop.ViewModels;
using Xunit;

namespace Peekaboo.Desktop.Tests;

public sealed class SettingsTests
{
    [Fact]
    public async Task Checking_the_key_loads_the_models_it_can_use()
    {
        // Every request gets this two-model list, whatever its path.
        var openAi = new FakeHandler((_, _) => FakeHandler.Reply(HttpStatusCode.OK,
            """{"data":[{"id":"gpt-4.1","created":1700000000},{"id":"gpt-4o-transcribe","created":1700000000}]}"""));
        var page = new SettingsViewModel(new AppSettings { ApiKey = "sk-test" }, _ => openAi.Client(),
            _ => null, outputs: [], microphones: []);

        await page.LoadModelsAsync();

        Assert.True(page.ModelsLoaded);
        Assert.StartsWith("Key works.", page.ModelStatus);
        Assert.Contains("gpt-4.1", page.ChatModels);
        // The key entered on the page is passed through unchanged into the saved settings.
        Assert.Equal("sk-test", page.ToSettings().ApiKey);
    }
}
