/*
 * Checks how the model catalogue picks from a listed set of models: the live voice model, which
 * chat models are kept, and which chat model is the default. The Listed helper gives each id a
 * creation time equal to its position in seconds, so later ids in a call count as newer.
 */
using Peekaboo.Core.OpenAI;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class ModelCatalogTests
{
    private static OpenAiModel[] Listed(params string[] ids) =>
        ids.Select((id, i) => new OpenAiModel(id, DateTimeOffset.FromUnixTimeSeconds(i), "openai")).ToArray();

    /// <summary>
    /// With an empty list the pick is "gpt-live-1.1". A listed "gpt-live-1" is picked. With no live
    /// model listed the pick is null.
    /// </summary>
    [Theory]
    [InlineData(new string[0], "gpt-live-1.1")]
    [InlineData(new[] { "gpt-4.1", "gpt-live-1" }, "gpt-live-1")]
    [InlineData(new[] { "gpt-4.1", "gpt-realtime" }, null)]
    public void Live_voice_model_is_the_best_listed_one_and_none_means_the_turn_based_room(string[] ids, string? expected) =>
        Assert.Equal(expected, ModelCatalog.PickLiveVoiceModel(Listed(ids)));

    [Fact]
    public void Chat_pick_keeps_a_listed_choice_else_takes_the_preferred_else_the_newest()
    {
        var chat = ModelCatalog.ChatModels(Listed("gpt-4o-audio-preview", "o3", "gpt-4.1-mini", "gpt-4o-mini-tts", "gpt-5.1-chat"));

        // Audio-preview and TTS ids are dropped. The rest come newest first: "gpt-5.1-chat" was
        // created at 4, "gpt-4.1-mini" at 2 and "o3" at 1.
        Assert.Equal(["gpt-5.1-chat", "gpt-4.1-mini", "o3"], chat.Select(m => m.Id));
        Assert.Equal("o3", ModelCatalog.PickDefaultChat(chat, "o3"));
        // "gone" is not in the list, so the pick falls back to "gpt-4.1-mini" rather than to the
        // newest model.
        Assert.Equal("gpt-4.1-mini", ModelCatalog.PickDefaultChat(chat, "gone"));
        Assert.Equal("gpt-5.1-chat", ModelCatalog.PickDefaultChat(ModelCatalog.ChatModels(Listed("o3", "gpt-5.1-chat"))));
    }
}
