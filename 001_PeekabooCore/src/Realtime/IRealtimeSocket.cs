namespace Peekaboo.Core.Realtime;

/// <summary>
/// A text web socket carrying a Realtime session. Behind an interface so the headless verifiers can
/// drive the whole session control loop with a scripted fake.
/// </summary>
public interface IRealtimeSocket : IAsyncDisposable
{
    Task SendAsync(string json, CancellationToken ct);
    Task<string?> ReceiveAsync(CancellationToken ct);
    string? CloseReason { get; }
}

/// <summary>Opens a socket to a server-relative path, carrying whatever authentication that takes.</summary>
public interface IRealtimeConnector
{
    /// <summary>
    /// The caller owns the returned socket and disposes it when the session ends.
    /// </summary>
    Task<IRealtimeSocket> ConnectAsync(string path, CancellationToken ct);
}
