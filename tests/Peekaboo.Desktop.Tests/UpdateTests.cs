/*
 * Tests the update checker's request URL and the parsed reply, and checks that with no service
 * address it sends no request.
 */
using System.Net;
using Peekaboo.Core.Tests;
using Peekaboo.Desktop.Services;
using Xunit;

namespace Peekaboo.Desktop.Tests;

public sealed class UpdateTests
{
    [Fact]
    public async Task The_update_check_asks_the_service_for_the_running_version()
    {
        var service = new FakeHandler((_, _) => FakeHandler.Reply(HttpStatusCode.OK,
            """{"updateAvailable":true,"required":false,"release":{"version":"1.1.0","downloadUrl":"http://127.0.0.1:9/Peekaboo.exe","size":42}}"""));

        var result = await new UpdateChecker(new HttpClient(service), new Uri("http://127.0.0.1:9/api/"))
            .CheckAsync("1.0.0", CancellationToken.None);

        // The relative path "client/update" is resolved against the base that ends in "/api/", and
        // the running version is added as a query.
        Assert.Equal("http://127.0.0.1:9/api/client/update?version=1.0.0", Assert.Single(service.Sent).Request.RequestUri!.ToString());
        Assert.NotNull(result);
        Assert.True(result.UpdateAvailable);
        // The third field is null because the reply has no value for it.
        Assert.Equal(new ClientRelease("1.1.0", "http://127.0.0.1:9/Peekaboo.exe", null, 42), result.Release);
    }

    [Fact]
    public async Task Without_an_update_address_the_check_reports_up_to_date()
    {
        // Any request would throw, so a null result also proves that no request was made.
        var service = new FakeHandler((_, _) => throw new InvalidOperationException("nothing may be asked"));

        Assert.Null(await new UpdateChecker(new HttpClient(service), null).CheckAsync("1.0.0", CancellationToken.None));
    }
}
