using System.Buffers.Binary;

namespace Peekaboo.Core.Audio;

/// <summary>
/// Streams device-rate audio to the Realtime API as 16-bit PCM at 24 kHz by default, in
/// chunks of at least the configured length.
/// One instance per audio source; not thread-safe.
/// </summary>
public sealed class Pcm16Chunker
{
    public const int RealtimeRate = 24_000;

    readonly int _inputRate;
    readonly int _chunkBytes;
    MonoResampler _resampler;
    byte[] _buffer;
    int _count;

    public Pcm16Chunker(int inputRate, int outputRate = RealtimeRate, int chunkMs = 100)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(chunkMs);
        _inputRate = inputRate;
        OutputRate = outputRate;
        ChunkMs = chunkMs;
        _resampler = new MonoResampler(inputRate, outputRate);
        // Two bytes per 16-bit sample; 24 kHz at 100 ms gives 4800 bytes.
        _chunkBytes = outputRate * 2 * chunkMs / 1000;
        _buffer = new byte[_chunkBytes * 2];
    }

    public int OutputRate { get; }
    public int ChunkMs { get; }

    /// <summary>
    /// Feed device-format samples. Returns the little-endian pcm16 bytes for one
    /// <c>input_audio_buffer.append</c>, or null while the chunk is filling.
    /// </summary>
    public byte[]? Push(ReadOnlySpan<float> samples)
    {
        var resampled = _resampler.Process(samples);
        // The buffer grows when a large block would overflow it, so no input is dropped.
        if (_count + resampled.Length * 2 > _buffer.Length)
            Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _count + resampled.Length * 2));

        foreach (var sample in resampled)
        {
            var clamped = Math.Clamp(sample, -1f, 1f);
            // Asymmetric scaling uses the full 16-bit range: -1 maps to -32768, +1 to 32767.
            var pcm16 = (short)Math.Round(clamped * (clamped < 0 ? 32768f : 32767f));
            BinaryPrimitives.WriteInt16LittleEndian(_buffer.AsSpan(_count), pcm16);
            _count += 2;
        }

        // A chunk is at least the configured length and may exceed it by one resampled block.
        return _count >= _chunkBytes ? Flush() : null;
    }

    /// <summary>Emit whatever is buffered now, or null when empty.</summary>
    public byte[]? Flush()
    {
        if (_count == 0) return null;
        // A copy is returned so later pushes cannot overwrite bytes the caller still holds.
        var payload = _buffer.AsSpan(0, _count).ToArray();
        _count = 0;
        return payload;
    }

    /// <summary>Discard buffered audio and resampler history — e.g. after a source de/reconfigure.</summary>
    public void Reset()
    {
        _count = 0;
        // A fresh resampler drops filter history so old audio does not leak into the next stream.
        _resampler = new MonoResampler(_inputRate, OutputRate);
    }
}
