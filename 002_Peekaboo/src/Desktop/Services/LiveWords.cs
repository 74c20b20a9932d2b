using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Realtime;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Wires live transcription into the recording flow. The hearing source BECOMES the transcriber — there
/// is only one speech-to-text path, and it is the streaming one — and Attach points the observers at it.
/// Captions leave through Partial.
/// </summary>
public sealed class LiveWords : IAsyncDisposable
{
    private readonly LiveTranscription _live;

    public LiveWords(
        string apiKey,
        ISpeechTranscriber file,
        InterviewSession session,
        Func<InterviewContext> context,
        IRealtimeConnector? connector = null)
    {
        Key = apiKey;
        // With no connector supplied, the OpenAI realtime connector is built from the same key.
        _live = new LiveTranscription(connector ?? new OpenAiRealtimeConnector(apiKey, null),
            file,
            () =>
            {
                var interview = context();
                return new LiveTranscriptionSettings(
                    Model: Peekaboo.Core.OpenAI.ModelCatalog.LiveTranscriptionModel,
                    Prompt: PromptBuilder.BuildTranscriptionPrompt(interview, session.Transcript),
                    Language: interview.Language,
                    Delay: "low");
            },
            null);
        // Forwarded through a handler that reads Partial each time, so subscribers added after
        // construction still receive captions.
        _live.Partial += (speaker, text) => Partial?.Invoke(speaker, text);
        _live.Diagnostic += message => App.Log("live-transcription", message);
    }

    public string Key { get; }

    /// <summary>
    /// Callers use this as the transcriber whether or not streaming is on; the file transcriber
    /// passed in is handed to LiveTranscription along with it.
    /// </summary>
    public ISpeechTranscriber Transcriber => _live;

    public event Action<Speaker, string>? Partial;

    /// <summary>
    /// True when the live connection should run: the setting is on, live transcription is available, and
    /// the catalog has a live-transcribe model.
    /// </summary>
    public bool Streams(bool enabled, IReadOnlyCollection<Peekaboo.Core.OpenAI.OpenAiModel> models)
        => enabled && _live.IsAvailable && Peekaboo.Core.OpenAI.ModelCatalog.HasLiveTranscription(models);

    /// <summary>Capture options with the observer wiring applied; returns them unchanged if not live.</summary>
    public CaptureOptions Attach(CaptureOptions options, bool enabled, IReadOnlyCollection<Peekaboo.Core.OpenAI.OpenAiModel> models)
        => Streams(enabled, models) ? options with { Observe = _live.ObserverFor } : options;

    public Task StopAsync() => _live.StopAsync();
    public ValueTask DisposeAsync() => _live.DisposeAsync();
}
