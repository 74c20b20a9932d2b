using System.Text.Json;
using System.Text.Json.Nodes;
using Peekaboo.Core.Audio;

namespace Peekaboo.Core.Realtime;

/// <summary>
/// What a live session is started with: the model, its instructions, the voice it speaks with, and an optional
/// opening message.
/// </summary>
public sealed record LiveVoiceConfig(
    string Model,
    string Instructions,
    string Voice = "marin",
    string? Greeting = null);

/// <summary>
/// A span of transcript text, with who said it and the span of the audio it covers, in milliseconds.
/// </summary>
public sealed record LiveFragment(Speaker Speaker, string Text, int StartMs, int EndMs);

public sealed class LiveSessionException(string message) : Exception(message);

/// <summary>
/// One spoken session with the live interviewer, from connection to close: what is sent, what comes back, and how
/// much usage the service has reported. No caller reaches the socket; everything arrives as an event of this
/// object. Use one per connection, and dispose it when done.
/// </summary>
/// <remarks>
/// Starting a session connects first if the caller has not.
///
/// Closing asks the service to end the session and waits for it to confirm. A connection that closes before the
/// session has started fails the start; one that closes afterwards, without the caller closing it, raises
/// <see cref="Ended"/>.
///
/// Disposing cancels the connection and waits for it.
/// </remarks>
public sealed class LiveVoiceSession : IAsyncDisposable
{
    private readonly IRealtimeConnector _connector;
    private readonly TimeProvider _time;
    private readonly TaskCompletionSource<string> _started;
    private readonly TaskCompletionSource _closed;
    private RealtimeConnection? _connection;
    private Task _receiver = Task.CompletedTask;
    private volatile bool _closing;

    /// <summary>
    /// The service's path for this connection, not the whole address: the host is the connector's business.
    /// </summary>
    public const string Path = "live/sessions";

    public LiveVoiceSession(IRealtimeConnector connector, TimeProvider? time = null)
    {
        _connector = connector;
        _time = time ?? TimeProvider.System;
        _started = new(TaskCreationOptions.RunContinuationsAsynchronously);
        _closed = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    /// <summary>The identifier the service reports once the session has started.</summary>
    public string? SessionId { get; private set; }

    /// <summary>
    /// The usage of the session so far, in seconds, as the service last reported it.
    /// </summary>
    public double UsageSeconds { get; private set; }

    /// <summary>Sound the model has said, in order, ready to be played: 24 kHz 16-bit linear PCM.</summary>
    public event Action<byte[]>? AudioReceived;

    /// <summary>Text the model has said (interviewer) or that the model has heard the person say (you), as the
    /// model emits it: the deltas in order.</summary>
    public event Action<LiveFragment>? TranscriptReceived;

    /// <summary>The service ended the session, or the connection closed, without the caller having closed it.
    /// The line says what happened.</summary>
    public event Action<string>? Ended;

    /// <summary>Something the caller can log but did not ask for: errors reported once the session is running,
    /// and a close the service didn't confirm.</summary>
    public event Action<string>? Diagnostic;

    public bool IsConnected
    {
        get
        {
            RealtimeConnection? connection = _connection;
            return connection != null && !connection.Lifetime.IsCancellationRequested && !_receiver.IsCompleted;
        }
    }

    public async Task ConnectAsync(CancellationToken ct)
    {
        if (_connection != null) throw new InvalidOperationException("Already connected.");
        RealtimeConnection connection = _connection = new(_time.GetUtcNow());
        using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(ct, connection.Lifetime.Token);
        IRealtimeSocket socket;
        try
        {
            // The twenty-second limit covers only the handshake; it is linked to both the caller's
            // token and the connection's lifetime, so disposing mid-connect also aborts it.
            timeout.CancelAfter(TimeSpan.FromSeconds(20));
            socket = await _connector.ConnectAsync(Path, timeout.Token).ConfigureAwait(false);
        }
        catch (Exception e) when (e is not OperationCanceledException || !ct.IsCancellationRequested)
        {
            throw new LiveSessionException("Couldn't connect to the live interviewer: " + e.Message);
        }
        connection.Attach(socket);
        // The receiver starts only once the socket is attached, so a failed connect leaves
        // _receiver completed and a later start fails at once.
        _receiver = ReceiveAsync(connection, socket);
    }

    /// <summary>
    /// Sends the session description and waits for the service to confirm it, connecting first if needed.
    /// </summary>
    public async Task StartAsync(LiveVoiceConfig config, CancellationToken ct)
    {
        if (_connection == null) await ConnectAsync(ct).ConfigureAwait(false);
        RealtimeConnection connection = _connection!;
        // A start already settled means a second call or an error before starting; a finished
        // receiver means the connection is gone, and waiting would only time out.
        if (_started.Task.IsCompleted || _receiver.IsCompleted)
            throw new LiveSessionException("The live interviewer connection closed before starting.");
        using CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(ct, connection.Lifetime.Token);
        timeout.CancelAfter(TimeSpan.FromSeconds(20));
        // Queued, not written: the send loop delivers it, so the message is safe to send before
        // the confirmation is awaited.
        connection.Send(BuildStart(config));
        try
        {
            SessionId = await _started.Task.WaitAsync(timeout.Token).ConfigureAwait(false);
            // Ready is set only after the confirmation, so audio sent while starting is dropped
            // rather than reaching a session that does not exist yet.
            connection.Ready = true;
            return;
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            // A failed send cancels the lifetime too; the start then fails with its error.
            throw new LiveSessionException(connection.Fault is { } fault ? "The live interviewer disconnected: " + fault
                : "The live interviewer didn't start in time.");
        }
    }

    /// <summary>One frame of the person's audio. Frames that arrive before the session starts, after closing has
    /// begun, or that are shorter than one sample are discarded rather than sent; an odd trailing byte is dropped.</summary>
    public void SendAudio(byte[] pcm)
    {
        RealtimeConnection? connection = _connection;
        // Masking with ~1 rounds the length down to whole 16-bit samples: a 5-byte frame sends 4
        // bytes, and a 1-byte frame sends nothing.
        if (connection == null || !connection.Ready || _closing || pcm.Length < 2) return;
        connection.Send("{\"type\":\"session.input_audio.append\",\"audio\":\""
               + Convert.ToBase64String(pcm, 0, pcm.Length & ~1) + "\"}");
    }

    /// <summary>Asks the service to end the session and waits for it to say so, meaning that its own account of
    /// what the call cost has arrived. A connection that never started closes at once.</summary>
    public async Task CloseAsync(TimeSpan timeout)
    {
        RealtimeConnection? connection = _connection;
        // _closing is set before anything awaits, so a second CloseAsync returns immediately and
        // events arriving during the close are not reported as Ended.
        if (connection == null || _closing) return;
        _closing = true;
        if (connection.Ready)
        {
            connection.Send("{\"type\":\"session.close\",\"event_id\":\"close\"}");
            try
            {
                // The wait is on _closed, which the receiver also completes when the connection
                // drops, so a lost connection ends the wait early rather than timing out.
                await _closed.Task.WaitAsync(timeout, _time).ConfigureAwait(false);
            }
            catch (TimeoutException) { Diagnostic?.Invoke("the live session didn't confirm closing; final usage unconfirmed"); }
        }
        await DisposeAsync().ConfigureAwait(false);
    }

    public async ValueTask DisposeAsync()
    {
        _closing = true;
        RealtimeConnection? connection = _connection;
        if (connection == null) return;
        connection.Cancel();
        try
        {
            // Cancelling the lifetime makes the receiver return quietly; awaiting it here means no
            // event fires after DisposeAsync completes.
            await _receiver.ConfigureAwait(false);
        }
        catch (OperationCanceledException) { }
        await connection.DisposeAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Exposed so the shape of the message the service receives is tested without a connection: the voice,
    /// the audio format the app sends and plays (16-bit linear PCM at 24 kHz), an initial message only
    /// when one is given.
    /// </summary>
    public static string BuildStart(LiveVoiceConfig config)
    {
        var session = new JsonObject
        {
            ["model"] = config.Model,
            ["instructions"] = config.Instructions,
            ["audio"] = new JsonObject
            {
                ["format"] = new JsonObject { ["type"] = "audio/pcm", ["rate"] = Pcm16Chunker.RealtimeRate },
                ["output"] = new JsonObject { ["voice"] = config.Voice },
            },
        };
        // A blank or whitespace-only greeting counts as none, so no input array is sent.
        if (!string.IsNullOrWhiteSpace(config.Greeting))
        {
            session["input"] = new JsonArray(new JsonObject
            {
                ["type"] = "message",
                ["role"] = "developer",
                ["content"] = new JsonArray(new JsonObject { ["type"] = "input_text", ["text"] = config.Greeting }),
            });
        }
        return new JsonObject { ["type"] = "session.start", ["event_id"] = "start", ["session"] = session }.ToJsonString();
    }

    private async Task ReceiveAsync(RealtimeConnection connection, IRealtimeSocket socket)
    {
        string? cause = null;
        try
        {
            while (await socket.ReceiveAsync(connection.Lifetime.Token).ConfigureAwait(false) is { } text)
            {
                JsonNode? json;
                // A message that is not JSON is skipped rather than ending the session.
                try { json = JsonNode.Parse(text); } catch (JsonException) { continue; }
                if (json != null && Handle(json)) return;
            }
            // The socket returned null, meaning the peer closed or the read failed; the reason is
            // appended only when the socket recorded one.
            cause = "the connection closed" + (socket.CloseReason is { Length: > 0 } r ? " (" + r + ")" : "");
        }
        catch (OperationCanceledException) when (connection.Lifetime.IsCancellationRequested && connection.Fault == null) { return; }
        // A failed send cancels the lifetime as well; its error, not the cancellation, is the cause.
        catch (Exception e) { cause = connection.Fault ?? e.Message; }
        // Captured before the next line, which would otherwise make a started session look failed;
        // only a session that actually started reports Ended.
        bool wasStarted = _started.Task.IsCompletedSuccessfully;
        // TrySetException does nothing if the start already succeeded; otherwise a pending
        // StartAsync fails with the cause instead of waiting for its timeout.
        _started.TrySetException(new LiveSessionException("The live interviewer disconnected: " + cause));
        _closed.TrySetResult();
        if (!_closing && wasStarted) Ended?.Invoke(cause ?? "the connection closed");
    }

    /// <summary>Whether the session has ended; nothing is received after.</summary>
    private bool Handle(JsonNode e)
    {
        switch ((string?)e["type"])
        {
            case "session.started":
                // A confirmation without an id still completes the start, with an empty SessionId.
                _started.TrySetResult((string?)e["session"]?["id"] ?? "");
                break;
            case "session.output_audio.delta":
                if (((string?)e["delta"]) is { Length: > 0 } b64) AudioReceived?.Invoke(Convert.FromBase64String(b64));
                break;

            // What the person's words were, as the model has heard them.
            case "session.input_transcript.delta":
                Fragment(Speaker.You, e);
                break;

            // What the model is saying, as it says it.
            case "session.output_transcript.delta":
                Fragment(Speaker.Interviewer, e);
                break;
            case "session.usage.updated":
                // A report without seconds keeps the last known value rather than resetting it to
                // zero.
                UsageSeconds = (double?)e["usage"]?["seconds"] ?? UsageSeconds;
                break;
            case "session.closed":
                UsageSeconds = (double?)e["usage"]?["seconds"] ?? UsageSeconds;
                string why = "the session ended: " + ((string?)e["reason"] ?? "closed");
                // A close before the confirmation fails the start at once; only a started session reports Ended.
                _started.TrySetException(new LiveSessionException("The live interviewer disconnected: " + why));
                _closed.TrySetResult();
                if (!_closing && _started.Task.IsCompletedSuccessfully) Ended?.Invoke(why);
                // True stops the receive loop, so nothing after the close message is handled and
                // ReceiveAsync returns without raising Ended a second time.
                return true;

            /* Before the session has started, an error fails the start, and the caller decides what to do with
               it. Once the session is running an error does not end it: it is reported as a diagnostic, and
               whether the interview survives is then the caller's business. */
            case "error":
                string line = (string?)e["error"]?["message"] ?? "unknown error";
                // Before the start, the first error becomes StartAsync's exception; later errors
                // never end the session from here.
                if (!_started.Task.IsCompleted) _started.TrySetException(new LiveSessionException(line));
                else Diagnostic?.Invoke("live session error: " + line);
                break;
        }
        return false;
    }

    /// <summary>
    /// A transcript delta into the caller's terms, or nothing at all where there is none: an empty delta carries
    /// no text and needs no fragment of its own.
    /// </summary>
    private void Fragment(Speaker speaker, JsonNode e)
    {
        if (((string?)e["delta"]) is not { Length: > 0 } text) return;
        // Missing timings become zero, so a fragment at 0–0 means the service gave none, not that
        // it started at the beginning.
        TranscriptReceived?.Invoke(new(speaker, text, (int?)e["start_ms"] ?? 0, (int?)e["end_ms"] ?? 0));
    }
}

/// <summary>
/// One connection's state: its lifetime, whether the session is ready, and a queue of outgoing messages that a
/// single task writes to the socket, so that what is sent before the socket is attached is not lost. Sending after
/// it has closed is losing the message it is given, which is what sending to a gone connection is.
/// </summary>
internal sealed class RealtimeConnection : IAsyncDisposable
{
    /// <summary>
    /// One reader, the send loop; unbounded, so Send never blocks or fails before the socket is
    /// attached, and TryWrite just returns false once the writer completes.
    /// </summary>
    private readonly System.Threading.Channels.Channel<string> _outbox =
        System.Threading.Channels.Channel.CreateUnbounded<string>(new()
        { SingleReader = true });
    private IRealtimeSocket? _socket;
    private Task _sender = Task.CompletedTask;
    private int _disposed;

    public RealtimeConnection(DateTimeOffset openedAt)
    {
        OpenedAt = openedAt;
        Lifetime = new();
    }

    public DateTimeOffset OpenedAt { get; }
    public CancellationTokenSource Lifetime { get; }
    public bool Ready { get; set; }
    public bool Stopped { get; set; }
    /// <summary>Why the send loop failed, when a write to the socket did rather than the lifetime ending.</summary>
    public string? Fault { get; private set; }

    public void Attach(IRealtimeSocket socket)
    {
        _socket = socket;
        _sender = SendLoopAsync(socket);
    }

    /// <summary>Queues a message without awaiting the socket: the sender task is the one place that writes
    /// to it.</summary>
    public void Send(string json) => _outbox.Writer.TryWrite(json);

    public void Cancel()
    {
        // Completing the writer first makes later Sends drop their message instead of queueing it
        // forever.
        _outbox.Writer.TryComplete();
        try { Lifetime.Cancel(); }
        catch (ObjectDisposedException) { }
    }

    private async Task SendLoopAsync(IRealtimeSocket socket)
    {
        try
        {
            await foreach (string json in _outbox.Reader.ReadAllAsync(Lifetime.Token).ConfigureAwait(false))
                await socket.SendAsync(json, Lifetime.Token).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            if (!Lifetime.IsCancellationRequested) Fault = e.Message;
            Cancel();
        }
    }

    /// <summary>Cancels, waits for the sender task, then disposes the socket; only the first call does
    /// anything.</summary>
    public async ValueTask DisposeAsync()
    {
        if (Interlocked.Exchange(ref _disposed, 1) == 1) return;
        Cancel();
        // The sender finishes before the socket is disposed, so no write races the close.
        await _sender.ConfigureAwait(false);
        if (_socket != null) await _socket.DisposeAsync().ConfigureAwait(false);
        Lifetime.Dispose();
    }
}
