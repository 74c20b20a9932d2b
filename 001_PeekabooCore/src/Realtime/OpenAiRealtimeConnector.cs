using System.Net.WebSockets;
using System.Text;

namespace Peekaboo.Core.Realtime;

/// <summary>
/// The realtime service over a WebSocket, authenticating with the key the caller has resolved. The key is held
/// here and sent only as the connection's bearer token, never given to the session, which has no use for it.
/// </summary>
public sealed class OpenAiRealtimeConnector(string apiKey, string? baseUrl = null) : IRealtimeConnector
{
    public const string DefaultBaseUrl = "wss://api.openai.com/v1/";

    public async Task<IRealtimeSocket> ConnectAsync(string path, CancellationToken ct)
    {
        // The trailing slash matters: without it, combining with the path would replace the last
        // segment of the base instead of extending it.
        string root = string.IsNullOrWhiteSpace(baseUrl) ? DefaultBaseUrl
            : baseUrl.EndsWith('/') ? baseUrl : baseUrl + "/";
        var ws = new ClientWebSocket();
        try
        {
            // Trim keeps a key pasted with a stray newline or space from producing an invalid
            // header.
            ws.Options.SetRequestHeader("Authorization", "Bearer " + apiKey.Trim());
            ws.Options.KeepAliveInterval = TimeSpan.FromSeconds(20);
            await ws.ConnectAsync(new(new(root), path), ct).ConfigureAwait(false);
            return new WebSocketConnection(ws);
        }
        catch { ws.Dispose(); throw; }
    }

    private sealed class WebSocketConnection : IRealtimeSocket
    {
        private readonly ClientWebSocket ws;
        /// <summary>
        /// WebSocket allows only one send in flight at a time; the semaphore serialises sends even
        /// if more than one caller writes.
        /// </summary>
        private readonly SemaphoreSlim _send = new(1, 1);

        // One read's worth; a larger message accumulates across reads.
        private readonly byte[] _buffer = new byte[65536];

        public WebSocketConnection(ClientWebSocket ws) => this.ws = ws;

        public string? CloseReason { get; private set; }

        public async Task SendAsync(string json, CancellationToken ct)
        {
            await _send.WaitAsync(ct).ConfigureAwait(false);
            try
            {
                await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)), WebSocketMessageType.Text, true, ct).ConfigureAwait(false);
            }
            finally { _send.Release(); }
        }

        public async Task<string?> ReceiveAsync(CancellationToken ct)
        {
            using var message = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                try { result = await ws.ReceiveAsync(new ArraySegment<byte>(_buffer), ct).ConfigureAwait(false); }
                catch (WebSocketException e) { CloseReason = e.Message; return null; }
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    CloseReason = $"{ws.CloseStatus} {ws.CloseStatusDescription}".Trim();
                    await AcknowledgeCloseAsync().ConfigureAwait(false);
                    return null;
                }
                message.Write(_buffer, 0, result.Count);
            } while (!result.EndOfMessage);
            // GetBuffer avoids a copy; the length bounds the read because the buffer can be larger
            // than what was written.
            return Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
        }

        // Answers the service's close, or closes the socket on dispose, waiting at most five seconds. A close that
        // fails, as it does on a socket that is already closed or aborted, is ignored.
        private async Task AcknowledgeCloseAsync()
        {
            // A reason already recorded, such as the error a receive failed with, is kept.
            CloseReason ??= $"{ws.CloseStatus} {ws.CloseStatusDescription}".Trim();
            try
            {
                using var wait = new CancellationTokenSource();
                wait.CancelAfter(TimeSpan.FromSeconds(5));
                // A separate five-second token, not the caller's, so the close is still attempted
                // after the connection's lifetime has been cancelled.
                await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, wait.Token).ConfigureAwait(false);
            }
            catch (Exception) { }
        }

        public async ValueTask DisposeAsync()
        {
            await AcknowledgeCloseAsync().ConfigureAwait(false);
            ws.Dispose();
            _send.Dispose();
        }
    }
}
