/*
 * Asks the client for speech of the text, using whatever model the delegate returns at call time,
 * reads the returned bytes as WAV and plays them on the default output. The method then waits
 * until playback stops. Cancelling stops the player, which ends that wait, and the method then
 * throws OperationCanceledException.
 */
using NAudio.Wave;
using Peekaboo.Core.OpenAI;

namespace Peekaboo.Desktop.Services;

/// <summary>Speaks a question aloud through the default output device.</summary>
public sealed class InterviewerVoice : IVoice
{
    private readonly OpenAiClient client;
    private readonly Func<string> model;

    public InterviewerVoice(OpenAiClient client, Func<string> model)
    {
        this.client = client;
        this.model = model;
    }

    public async Task SpeakAsync(string text, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(text)) return;

        var audio = await client.SpeakAsync(text, model(), "coral",
            "Speak like a warm, professional interviewer at a natural pace.", ct).ConfigureAwait(false);

        using var reader = new WaveFileReader(new MemoryStream(audio));
        using var player = await new WasapiPlayerBuilder()
            .WithDefaultDeviceStreamRouting()
            .WithSharedMode()
            .BuildAsync().ConfigureAwait(false);

        // Continuations run asynchronously, so the rest of this method, including disposing the
        // player, does not run inside the PlaybackStopped handler.
        var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        player.PlaybackStopped += (_, _) => done.TrySetResult();
        player.Init(reader);
        player.Play();

        await using var _ = ct.Register(() => player.Stop());
        await done.Task.ConfigureAwait(false);
        // A stop caused by cancellation still completes the wait normally, so this line turns it
        // into a cancellation.
        ct.ThrowIfCancellationRequested();
    }
}
