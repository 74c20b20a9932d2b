using System.Text.Json;
using System.Text.Json.Nodes;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;

namespace Peekaboo.Core.Realtime;

/// <summary>
/// Speech to text as it is spoken: each speaker's audio streams to a realtime transcription session while the
/// segment is still being heard, the service's interim words leave through <see cref="Partial"/>, and
/// <see cref="TranscribeAsync"/> returns what was streamed for the segment once the words stop arriving.
/// </summary>
/// <remarks>
/// The file transcriber answers whenever streaming has nothing to give: a segment no observer heard, one for
/// which no words arrived in time, or any segment once the service has refused a session. A refusal also clears
/// <see cref="IsAvailable"/>, so no further observer is attached.
/// </remarks>
public sealed class LiveTranscription : ISpeechTranscriber, IAsyncDisposable
{
    /// <summary>How long a closed segment waits for its first streamed words before the file is transcribed.</summary>
    internal static readonly TimeSpan Timeout = TimeSpan.FromSeconds(4);

    /// <summary>A segment's text is complete once no words have arrived for this long after it closed.</summary>
    internal static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(800);

    private static readonly TimeSpan Poll = TimeSpan.FromMilliseconds(50);

    private readonly IRealtimeConnector _connector;
    private readonly ISpeechTranscriber _fileTranscriber;
    private readonly Func<LiveTranscriptionSettings> _settings;
    private readonly TimeProvider _time;
    private readonly object _gate = new();
    private readonly Dictionary<Speaker, Listener> _listeners = new();
    // Segments are records; the one the observer closed is the very object later transcribed.
    private readonly Dictionary<SpeechSegment, Utterance> _heard = new(ReferenceEqualityComparer.Instance);
    private volatile bool _refused;

    public LiveTranscription(IRealtimeConnector connector, ISpeechTranscriber fileFallback,
        Func<LiveTranscriptionSettings> settings, TimeProvider? time = null)
    {
        _connector = connector;
        _fileTranscriber = fileFallback;
        _settings = settings;
        _time = time ?? TimeProvider.System;
    }

    /// <summary>False once the service has refused a session; streaming is then not attempted again.</summary>
    public bool IsAvailable => !_refused;

    /// <summary>The words heard so far in a speaker's current segment; "" clears the preview.</summary>
    public event Action<Speaker, string>? Partial;

    /// <summary>What went wrong on the way, for the log.</summary>
    public event Action<string>? Diagnostic;

    /// <summary>An observer that streams the speaker's speech, opening a session for it; null when unavailable.
    /// A second observer for the same speaker replaces the first.</summary>
    public ISpeechObserver? ObserverFor(Speaker speaker, int sampleRate)
    {
        if (_refused) return null;
        var listener = new Listener(this, speaker, sampleRate);
        // Started before it is listed, so a StopAsync that finds it also waits for its session.
        listener.Run = RunAsync(listener, _settings());
        Listener? old;
        lock (_gate)
        {
            _listeners.TryGetValue(speaker, out old);
            _listeners[speaker] = listener;
        }
        if (old != null) _ = old.StopAsync();
        return listener;
    }

    public async Task<string> TranscribeAsync(SpeechSegment segment, string prompt, CancellationToken ct)
    {
        Utterance? heard;
        lock (_gate) _heard.Remove(segment, out heard);
        if (heard != null)
        {
            DateTimeOffset closed = heard.ClosedAt;
            while (true)
            {
                DateTimeOffset now = _time.GetUtcNow();
                (string text, DateTimeOffset last) = heard.Read();
                if (text.Length > 0 && (heard.Listener.Gone || now - (last > closed ? last : closed) >= Settle))
                    return text.Trim();
                if (text.Length == 0 && (heard.Listener.Gone || now - closed >= Timeout)) break;
                await Task.Delay(Poll, _time, ct).ConfigureAwait(false);
            }
            Diagnostic?.Invoke("no live words for a segment; transcribing its recording instead");
        }
        return await _fileTranscriber.TranscribeAsync(segment, prompt, ct).ConfigureAwait(false);
    }

    /// <summary>Closes every open session. Observers handed out stop streaming; new ones may be asked for.</summary>
    public async Task StopAsync()
    {
        Listener[] listeners;
        lock (_gate)
        {
            listeners = _listeners.Values.ToArray();
            _listeners.Clear();
        }
        foreach (Listener listener in listeners) await listener.StopAsync().ConfigureAwait(false);
    }

    public async ValueTask DisposeAsync() => await StopAsync().ConfigureAwait(false);

    /// <summary>The session description: transcription only, PCM16 at 24 kHz, with the prompt, the language unless
    /// it is "auto", and the delay.</summary>
    internal static string BuildStart(LiveTranscriptionSettings settings)
    {
        var transcription = new JsonObject { ["delay"] = settings.Delay };
        if (!string.IsNullOrWhiteSpace(settings.Prompt)) transcription["prompt"] = settings.Prompt;
        if (!string.IsNullOrWhiteSpace(settings.Language) && !settings.Language.Equals("auto", StringComparison.OrdinalIgnoreCase))
            transcription["language"] = settings.Language.Trim();
        var session = new JsonObject
        {
            ["type"] = "transcription",
            ["model"] = settings.Model,
            ["audio"] = new JsonObject
            {
                ["format"] = new JsonObject { ["type"] = "audio/pcm", ["rate"] = Pcm16Chunker.RealtimeRate },
                ["transcription"] = transcription,
            },
        };
        return new JsonObject { ["type"] = "session.start", ["event_id"] = "start", ["session"] = session }.ToJsonString();
    }

    /// <summary>One speaker's session, from connection to close. Before the service has confirmed the start, an
    /// error or a lost connection counts as the service refusing.</summary>
    private async Task RunAsync(Listener listener, LiveTranscriptionSettings settings)
    {
        RealtimeConnection connection = listener.Connection;
        // Queued ahead of any audio, so the description reaches the service first.
        connection.Send(BuildStart(settings));
        string? cause;
        try
        {
            IRealtimeSocket socket;
            using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(connection.Lifetime.Token))
            {
                timeout.CancelAfter(TimeSpan.FromSeconds(20));
                socket = await _connector.ConnectAsync(LiveVoiceSession.Path, timeout.Token).ConfigureAwait(false);
            }
            connection.Attach(socket);
            while (await socket.ReceiveAsync(connection.Lifetime.Token).ConfigureAwait(false) is { } text)
            {
                JsonNode? e;
                try { e = JsonNode.Parse(text); } catch (JsonException) { continue; }
                switch ((string?)e?["type"])
                {
                    case "session.started":
                        connection.Ready = true;
                        break;
                    case "session.input_transcript.delta":
                        if ((string?)e!["delta"] is { Length: > 0 } delta) listener.Heard(delta, (int?)e["start_ms"]);
                        break;
                    case "error":
                        string line = (string?)e!["error"]?["message"] ?? "unknown error";
                        if (!connection.Ready) throw new LiveSessionException(line);
                        Diagnostic?.Invoke("live transcription error: " + line);
                        break;
                }
            }
            cause = "the connection closed" + (socket.CloseReason is { Length: > 0 } r ? " (" + r + ")" : "");
        }
        catch (OperationCanceledException) when (connection.Lifetime.IsCancellationRequested && connection.Fault == null) { cause = null; }
        catch (Exception e) { cause = connection.Fault ?? e.Message; }
        // Latched before Gone, so a segment that gives up on this listener already finds IsAvailable false.
        if (cause != null && !connection.Ready) _refused = true;
        listener.Gone = true;
        connection.Cancel();
        if (cause == null) return;
        Diagnostic?.Invoke((connection.Ready ? "live transcription ended: " : "live transcription refused: ") + cause);
    }

    /// <summary>The streamed words of one segment, placed by where its audio begins in the session's stream.</summary>
    private sealed class Utterance(Listener listener, long beginMs)
    {
        private string _text = "";
        private DateTimeOffset _last;

        public Listener Listener { get; } = listener;
        public long BeginMs { get; } = beginMs;
        public DateTimeOffset ClosedAt { get; set; }

        public string Add(string delta, DateTimeOffset at)
        {
            lock (this)
            {
                _last = at;
                return _text += delta;
            }
        }

        public (string Text, DateTimeOffset Last) Read()
        {
            lock (this) return (_text, _last);
        }
    }

    /// <summary>The observer for one speaker: sends the speech it is told about and files the words that come
    /// back under the segment they belong to.</summary>
    private sealed class Listener : ISpeechObserver
    {
        private readonly LiveTranscription _owner;
        private readonly Speaker _speaker;
        private readonly int _sampleRate;
        private readonly LiveAudioUplink _uplink;
        private readonly List<Utterance> _recent = new();
        private Utterance? _open;
        private long _samples;

        public Listener(LiveTranscription owner, Speaker speaker, int sampleRate)
        {
            _owner = owner;
            _speaker = speaker;
            _sampleRate = sampleRate;
            Connection = new RealtimeConnection(owner._time.GetUtcNow());
            _uplink = new LiveAudioUplink(pcm => Connection.Send("{\"type\":\"session.input_audio.append\",\"audio\":\""
                + Convert.ToBase64String(pcm, 0, pcm.Length & ~1) + "\"}"), sampleRate);
        }

        public RealtimeConnection Connection { get; }
        public Task Run { get; set; } = Task.CompletedTask;
        public volatile bool Gone;

        public void Opened(ReadOnlySpan<float> audio)
        {
            lock (_recent)
            {
                _open = new Utterance(this, _samples * 1000 / _sampleRate);
                _recent.Add(_open);
                // Words arrive a little behind the audio; only the last few segments can still receive any.
                if (_recent.Count > 8) _recent.RemoveAt(0);
            }
            Send(audio);
        }

        public void Appended(ReadOnlySpan<float> frame) => Send(frame);

        public void Closed(SpeechSegment? segment)
        {
            Utterance? open;
            lock (_recent)
            {
                open = _open;
                _open = null;
            }
            if (open == null) return;
            if (segment != null)
            {
                // The waits count from here, not from when the transcription queue reaches the segment.
                open.ClosedAt = _owner._time.GetUtcNow();
                lock (_owner._gate) _owner._heard[segment] = open;
            }
            // A dropped segment (a click, a cough) takes its preview with it.
            else _owner.Partial?.Invoke(_speaker, "");
        }

        /// <summary>Words from the service, filed under the segment whose audio holds their start.</summary>
        public void Heard(string delta, int? startMs)
        {
            Utterance? target;
            lock (_recent)
                target = startMs is { } at ? _recent.LastOrDefault(u => u.BeginMs <= at) : _recent.LastOrDefault();
            if (target == null) return;
            // Added before Partial is read: ?.Invoke would skip the Add with no one listening.
            string text = target.Add(delta, _owner._time.GetUtcNow());
            _owner.Partial?.Invoke(_speaker, text);
        }

        public async Task StopAsync()
        {
            Connection.Cancel();
            await Run.ConfigureAwait(false);
            await Connection.DisposeAsync().ConfigureAwait(false);
        }

        private void Send(ReadOnlySpan<float> audio)
        {
            _samples += audio.Length;
            _uplink.Frame(audio);
        }
    }
}
