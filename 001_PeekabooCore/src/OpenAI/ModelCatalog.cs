using System;
using System.Collections.Generic;
using System.Linq;

namespace Peekaboo.Core.OpenAI;

/// <summary>
/// Picks sensible default models out of the catalog returned by GET /v1/models, and filters that
/// catalog into the sections the settings UI shows.
/// </summary>
public static class ModelCatalog
{
    /// <summary>OpenAI's dedicated realtime transcription websocket model.</summary>
    public const string LiveTranscriptionModel = "gpt-live-transcribe";

    /// <summary>
    /// Order matters: the first entry is the default chat model, and Pick walks this list front to
    /// back when the current choice is gone.
    /// </summary>
    private static readonly string[] PreferredChat =
        ["gpt-5.6-luna", "gpt-5.4-mini", "gpt-6-luna", "gpt-5-mini", "gpt-4.1-mini", "gpt-4o-mini"];

    /// <summary>
    /// Index in this list also ranks the transcription section; ids not listed sort after all
    /// listed ones, newest first.
    /// </summary>
    private static readonly string[] PreferredTranscription =
        ["gpt-transcribe", "gpt-4o-mini-transcribe", "gpt-4o-transcribe", "whisper-1"];

    private static readonly string[] PreferredSpeech =
        ["gpt-4o-mini-tts", "tts-1", "tts-1-hd"];

    private static readonly string[] PreferredImage =
        ["gpt-image-2", "gpt-image-1.5", "gpt-image-1", "gpt-image-1-mini"];

    // Live speech-to-speech models, most preferred first.
    private static readonly string[] PreferredLiveVoice = ["gpt-live-1.1", "gpt-live-1"];

    /// <summary>
    /// The realtime speech-to-speech model to use, from whatever the account's /v1/models list
    /// actually reports. Preference order: gpt-live-1.1 before gpt-live-1; <c>null</c> when the
    /// list holds neither. An empty list returns gpt-live-1.1, which gives a fresh install's first
    /// live session a sensible default while /v1/models is still in flight.
    /// </summary>
    /// <param name="models">The cached catalog; empty means "not loaded yet", not "no models".</param>
    public static string? PickLiveVoiceModel(IReadOnlyCollection<OpenAiModel> models)
    {
        // An empty catalog means not loaded yet, so the top preference is returned instead of
        // null.
        if (models.Count == 0) return PreferredLiveVoice[0];
        // Comparison is exact and case-sensitive; a listed id differing only in case does not
        // match.
        return PreferredLiveVoice.FirstOrDefault(id => models.Any(m => m.Id == id));
    }

    /// <summary>
    /// Whether this account's /v1/models catalog lists <see cref="LiveTranscriptionModel"/>. An
    /// empty list means "not loaded yet", not "unavailable", and returns <c>true</c> so the first
    /// session still attempts it.
    /// </summary>
    public static bool HasLiveTranscription(IReadOnlyCollection<OpenAiModel> models)
        => models.Count == 0 || models.Any(m => m.Id == LiveTranscriptionModel);

    public static string DefaultChatModel => PreferredChat[0];
    public static string DefaultSpeechModel => PreferredSpeech[0];
    public static string DefaultImageModel => PreferredImage[0];
    public static string DefaultTranscriptionModel => PreferredTranscription[0];

    /// <summary>
    /// Prefix match is on the lowercased id, so "o1"/"o3"/"o4" also admit longer ids that start
    /// with them, e.g. "o1-pro".
    /// </summary>
    private static readonly string[] ChatPrefixes = ["gpt-", "chatgpt-", "chat-", "o1", "o3", "o4"];
    /// <summary>
    /// Any substring hit rejects the id even when a chat prefix matched, e.g.
    /// "gpt-4o-audio-preview" is not chat.
    /// </summary>
    private static readonly string[] NonChatMarkers =
    [
        "audio", "realtime", "live", "tts", "transcribe", "whisper", "embedding",
        "image", "dall-e", "moderation", "search", "instruct", "computer-use",
        "deep-research", "sora", "davinci", "babbage", "diarize"
    ];

    /// <summary>Whether a model id looks like a chat/text model (vs audio, image, embedding, …).</summary>
    public static bool IsChatModel(string id)
    {
        var lower = id.ToLowerInvariant();
        if (!ChatPrefixes.Any(lower.StartsWith)) return false;
        return !NonChatMarkers.Any(lower.Contains);
    }

    /// <summary>Whether a model id looks like an audio transcription model.</summary>
    public static bool IsTranscriptionModel(string id)
    {
        var lower = id.ToLowerInvariant();
        // Diarizing and realtime/live ids mention "transcribe" too, so they are excluded before
        // the positive check.
        if (lower.Contains("diarize") || lower.Contains("realtime") || lower.Contains("live"))
            return false;
        return lower.Contains("transcribe") || lower.StartsWith("whisper");
    }

    /// <summary>
    /// Reasoning-effort levels a model accepts. A leading <c>null</c> means the model does not do
    /// configurable reasoning and the setting should be hidden.
    /// </summary>
    public static IReadOnlyList<string?> ReasoningEfforts(string id)
    {
        var lower = id.ToLowerInvariant();
        // Checked first: any id containing "chat" (including "chatgpt-" ids) or a gpt-4/gpt-3 id
        // gets no reasoning setting.
        if (lower.Contains("chat") || lower.StartsWith("gpt-4") || lower.StartsWith("gpt-3"))
            return [null];
        if (lower.StartsWith("o1") || lower.StartsWith("o3") || lower.StartsWith("o4"))
            return ["low", null];
        // "gpt-5-" ids take "minimal"; other gpt- ids that reach the next check (e.g.
        // "gpt-5.4-mini") take "none" instead.
        if (lower is "gpt-5" or "gpt-5-mini" or "gpt-5-nano" || lower.StartsWith("gpt-5-"))
            return ["minimal", "low", null];
        // A trailing null in these lists sits after the named levels; only a leading null hides
        // the setting.
        if (lower.StartsWith("gpt-"))
            return ["none", "low", null];
        return [null];
    }

    /// <summary>Whether a model is a reasoning model, i.e. takes <c>reasoning.effort</c>.</summary>
    public static bool SupportsReasoningEffort(string id) => ReasoningEfforts(id)[0] is not null;

    /// <summary>
    /// Chat models, newest first. <paramref name="includeAll"/> skips the prefix filter for the
    /// settings UI's "show all models" toggle.
    /// </summary>
    public static IReadOnlyList<OpenAiModel> ChatModels(IEnumerable<OpenAiModel> models, bool includeAll = false)
        => models
            .Where(m => includeAll || IsChatModel(m.Id))
            .OrderByDescending(m => m.Created)
            .ThenBy(m => m.Id, StringComparer.Ordinal)
            .ToList();

    /// <summary>
    /// Preferred ids first in list order, then the rest newest first.
    /// </summary>
    public static IReadOnlyList<OpenAiModel> TranscriptionModels(IEnumerable<OpenAiModel> models)
        => models
            .Where(m => IsTranscriptionModel(m.Id))
            .OrderBy(m => IndexOrMax(PreferredTranscription, m.Id))
            .ThenByDescending(m => m.Created)
            .ToList();

    /// <summary>
    /// Case-insensitive match; realtime ids that mention tts are left out.
    /// </summary>
    public static IReadOnlyList<OpenAiModel> SpeechModels(IEnumerable<OpenAiModel> models)
        => models
            .Where(m => m.Id.Contains("tts", StringComparison.OrdinalIgnoreCase)
                     && !m.Id.Contains("realtime", StringComparison.OrdinalIgnoreCase))
            .OrderBy(m => IndexOrMax(PreferredSpeech, m.Id))
            .ThenByDescending(m => m.Created)
            .ToList();

    /// <summary>
    /// Only ids starting with "gpt-image" qualify, so other image ids are never offered here.
    /// </summary>
    public static IReadOnlyList<OpenAiModel> ImageModels(IEnumerable<OpenAiModel> models)
        => models
            .Where(m => m.Id.StartsWith("gpt-image", StringComparison.OrdinalIgnoreCase))
            .OrderBy(m => IndexOrMax(PreferredImage, m.Id))
            .ThenByDescending(m => m.Created)
            .ToList();

    /// <summary>
    /// Keep the current pick when it's still valid, otherwise the best-preferred model that exists,
    /// otherwise the first one listed. Returns <paramref name="current"/> unchanged for an empty catalog.
    /// </summary>
    public static string? PickDefaultChat(IReadOnlyCollection<OpenAiModel> chatModels, string? current = null)
        => Pick(chatModels, current, PreferredChat);

    /// <summary>
    /// Same rules as PickDefaultChat, using the transcription preference list.
    /// </summary>
    public static string? PickDefaultTranscription(IReadOnlyCollection<OpenAiModel> transcriptionModels, string? current = null)
        => Pick(transcriptionModels, current, PreferredTranscription);

    private static string? Pick(IReadOnlyCollection<OpenAiModel> models, string? current, string[] preferred)
    {
        // With nothing to choose from, the caller's value (possibly null) is kept rather than
        // cleared.
        if (models.Count == 0) return current;
        // A blank current value counts as no choice and falls through to the preferences.
        if (!string.IsNullOrWhiteSpace(current) && models.Any(m => m.Id == current)) return current;
        foreach (var id in preferred)
        {
            if (models.Any(m => m.Id == id)) return id;
        }
        // Falls back to the collection's first element, so the result depends on the order the
        // caller supplies.
        return models.First().Id;
    }

    private static int IndexOrMax(string[] preferred, string id)
    {
        var index = Array.IndexOf(preferred, id);
        // int.MaxValue sorts unlisted ids after every listed one; e.g. "tts-1-hd" ranks 2, an
        // unknown tts id ranks last.
        return index < 0 ? int.MaxValue : index;
    }
}
