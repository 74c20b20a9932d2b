using System.Net;
using System.Text.Json.Nodes;
using Peekaboo.Core.OpenAI;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class OpenAiClientTests
{
    [Fact]
    public async Task Lists_models_with_the_key_and_drops_unnamed_ones()
    {
        var api = new FakeHandler((_, _) => FakeHandler.Reply(HttpStatusCode.OK,
            """{"data":[{"id":"gpt-4.1","created":1700000000,"owned_by":"openai"},{"id":""}]}"""));

        // The second entry has an empty id, so it is dropped and one model is left.
        var model = Assert.Single(await api.Client().ListModelsAsync());

        Assert.Equal(("gpt-4.1", "openai"), (model.Id, model.OwnedBy));
        var request = api.Sent[0].Request;
        Assert.Equal("http://127.0.0.1:9/v1/models", request.RequestUri!.ToString());
        Assert.Equal("Bearer sk-test", request.Headers.Authorization!.ToString());
    }

    [Fact]
    public async Task Streams_answer_deltas_over_sse_skipping_comments_and_done()
    {
        // The stream holds a comment line, a named event, one payload split over two data lines
        // that must be joined before parsing, and the [DONE] marker. Only "Hel" and "lo" should
        // surface.
        const string sse = """
            : keep-alive

            event: response.output_text.delta
            data: {"type":"response.output_text.delta","delta":"Hel"}

            data: {"type":"response.output_text.delta",
            data: "delta":"lo"}

            data: [DONE]


            """;
        var api = new FakeHandler((_, _) => FakeHandler.Reply(HttpStatusCode.OK, sse, "text/event-stream"));

        var text = string.Concat(await api.Client()
            .StreamAnswerAsync(new AnswerRequest("gpt-4.1-stream", "be brief", [ChatMessage.User("hi")])).ToListAsync());

        Assert.Equal("Hello", text);
        var body = JsonNode.Parse(api.Sent[0].Body)!;
        // Streamed answers are sent with stream true and store false. For this model no reasoning
        // field is sent at all.
        Assert.Equal((true, false), (body["stream"]!.GetValue<bool>(), body["store"]!.GetValue<bool>()));
        Assert.Null(body["reasoning"]);
    }

    [Fact]
    public async Task Refused_reasoning_effort_steps_down_to_none()
    {
        // The fake refuses any body that mentions reasoning. The first o3 request, sent with
        // effort "low", therefore gets a 400, and the client must send it again without reasoning,
        // which makes two requests.
        var api = new FakeHandler((_, body) => body.Contains("reasoning")
            ? FakeHandler.Reply(HttpStatusCode.BadRequest, """{"error":{"message":"effort not supported"}}""")
            : FakeHandler.Reply(HttpStatusCode.OK, "data: {\"type\":\"response.output_text.delta\",\"delta\":\"ok\"}\n\n", "text/event-stream"));

        var text = string.Concat(await api.Client()
            .StreamAnswerAsync(new AnswerRequest("o3-steps", "", [ChatMessage.User("hi")])).ToListAsync());

        Assert.Equal("ok", text);
        Assert.Equal("low", JsonNode.Parse(api.Sent[0].Body)!["reasoning"]!["effort"]!.GetValue<string>());
        Assert.Equal(2, api.Sent.Count);
    }

    [Fact]
    public async Task Rejected_key_with_numeric_code_is_an_authentication_error()
    {
        var api = new FakeHandler((_, _) => FakeHandler.Reply(HttpStatusCode.Unauthorized,
            """{"error":{"message":"Incorrect API key provided.","code":401}}"""));

        var e = await Assert.ThrowsAsync<OpenAiException>(() => api.Client().ListModelsAsync());

        Assert.True(e.IsAuthenticationError);
        // A numeric code leaves ErrorCode null. The 401 status still marks the error as an
        // authentication error, and the message gets a fixed prefix.
        Assert.Null(e.ErrorCode);
        Assert.Equal("OpenAI rejected the API key. Incorrect API key provided.", e.Message);
    }

    [Fact]
    public void Error_inside_the_stream_is_thrown_with_its_code() =>
        Assert.Equal("invalid_api_key", Assert.Throws<OpenAiException>(() => OpenAiClient.ReadEvent(
            new SseEvent("error", """{"message":"bad key","code":"invalid_api_key"}"""))).ErrorCode);
}
