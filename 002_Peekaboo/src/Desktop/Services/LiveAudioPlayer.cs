using NAudio.Wave;
using Peekaboo.Core.Audio;
using NAudio.CoreAudioApi;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Plays the model's answer audio — pcm16, 24 kHz, mono — through a render endpoint as it arrives,
/// instead of after the whole answer has been synthesised. Plays in shared mode; output is chosen by id.
/// </summary>
public sealed class LiveAudioPlayer : ILivePlayer, IDisposable
{
    private string? outputDeviceId;
    private readonly object _gate;
    private WasapiPlayer? _player;
    private BufferedWaveProvider? _buffer;

    public LiveAudioPlayer(string? outputDeviceId)
    {
        this.outputDeviceId = outputDeviceId;
        _gate = new object();
    }

    public void Start()
    {
        lock (_gate)
        {
            // Calling Start again while playing does nothing, keeping the current buffer and
            // device.
            if (_player is not null)
                return;

            // 24 kHz mono 16-bit, buffered for up to 20 s; what does not fit is discarded.
            _buffer = new BufferedWaveProvider(new WaveFormat(24_000, 16, 1), TimeSpan.FromSeconds(20))
            {
                DiscardOnBufferOverflow = true,
            };
            var device = AudioDevices.Resolve(outputDeviceId, DataFlow.Render);
            var player = new WasapiPlayerBuilder().WithDevice(device).WithCategory(AudioStreamCategory.Communications).WithSharedMode().Build();
            try
            {
                player.Init(_buffer);
                player.Play();
            }
            catch
            {
                player.Dispose();
                _buffer = null;
                throw;
            }
            _player = player;
        }
    }

    public void Write(byte[] pcm)
    {
        lock (_gate)
        {
            var buffer = _buffer;
            // Chunks arriving before Start or after Stop are dropped silently, so late network
            // audio after a stop is never played.
            if (buffer is null)
                return; // Not started, or already stopped.
            buffer.AddSamples(pcm, 0, pcm.Length);
        }
    }

    /// <summary>Stops now; whatever is buffered is discarded with it.</summary>
    public void Stop()
    {
        lock (_gate)
        {
            // Stopping can throw if the device was removed; disposal and clearing still run so the
            // player returns to its unstarted state.
            try { _player?.Stop(); } catch (Exception) { /* Device lost. */ }
            _player?.Dispose();
            _player = null;
            _buffer = null;
        }
    }

    public void Dispose() => Stop();
}
