using System;
using System.Buffers.Binary;
using System.IO;

namespace Peekaboo.Core.Audio;

/// <summary>Whose words a segment arrived on.</summary>
public enum Speaker
{
    Interviewer,
    You
}

/// <summary>
/// Encodes speech segments as 16-bit PCM WAV, the one audio format the speech-to-text endpoints accept
/// without an extra transcode.
///
/// The WAV header is written by hand rather than through NAudio, so the encoding does not depend on the
/// Windows audio stack.
/// </summary>
public static class WavEncoder
{
    public const int HeaderSize = 44;

    /// <summary>Convert float samples to a complete in-memory WAV file.</summary>
    public static byte[] EncodePcm16(ReadOnlySpan<float> samples, int sampleRate)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(sampleRate);
        int dataSize = samples.Length * 2;
        var bytes = new byte[HeaderSize + dataSize];
        Span<byte> w = bytes;

        "RIFF"u8.CopyTo(w);
        BinaryPrimitives.WriteInt32LittleEndian(w[4..], 36 + dataSize);
        "WAVE"u8.CopyTo(w[8..]);
        "fmt "u8.CopyTo(w[12..]);
        BinaryPrimitives.WriteInt32LittleEndian(w[16..], 16);            // fmt chunk size
        BinaryPrimitives.WriteInt16LittleEndian(w[20..], 1);             // audio format: PCM
        BinaryPrimitives.WriteInt16LittleEndian(w[22..], 1);             // channels
        BinaryPrimitives.WriteInt32LittleEndian(w[24..], sampleRate);
        BinaryPrimitives.WriteInt32LittleEndian(w[28..], sampleRate * 16 / 8); // byte rate
        BinaryPrimitives.WriteInt16LittleEndian(w[32..], 2);             // block align
        BinaryPrimitives.WriteInt16LittleEndian(w[34..], 16);            // bits per sample
        "data"u8.CopyTo(w[36..]);
        BinaryPrimitives.WriteInt32LittleEndian(w[40..], dataSize);

        int offset = HeaderSize;
        foreach (float sample in samples)
        {
            float clamped = Math.Clamp(sample, -1f, 1f);
            // Round to nearest rather than truncating, so a round trip neither drifts low nor halves
            // the quantization step.
            short pcm16 = (short)Math.Round(clamped * (clamped < 0 ? 32768f : 32767f));
            BinaryPrimitives.WriteInt16LittleEndian(w[offset..], pcm16);
            offset += 2;
        }
        return bytes;
    }

    /// <summary>Parse a 16-bit PCM WAV back into mono floats. Only what this module writes is required to work.</summary>
    public static (float[] Samples, int SampleRate) DecodePcm16(ReadOnlySpan<byte> wav)
    {
        if (wav.Length < HeaderSize || !wav[..4].SequenceEqual("RIFF"u8) || !wav[8..12].SequenceEqual("WAVE"u8))
            throw new InvalidDataException("Not a RIFF/WAVE file.");

        int pos = 12;
        int rate = 0, channels = 0, bits = 0, format = 0;
        while (pos + 8 <= wav.Length)
        {
            var id = wav.Slice(pos, 4);
            int size = BinaryPrimitives.ReadInt32LittleEndian(wav[(pos + 4)..]);
            int body = pos + 8;

            if (id.SequenceEqual("fmt "u8))
            {
                format = BinaryPrimitives.ReadInt16LittleEndian(wav[body..]);
                channels = BinaryPrimitives.ReadInt16LittleEndian(wav[(body + 2)..]);
                rate = BinaryPrimitives.ReadInt32LittleEndian(wav[(body + 4)..]);
                bits = BinaryPrimitives.ReadInt16LittleEndian(wav[(body + 14)..]);
                if (format != unchecked((short)0xFFFE) && format != 1 || bits != 16)
                    throw new NotSupportedException("Only 16-bit PCM WAV is supported.");
            }
            else if (id.SequenceEqual("data"u8))
            {
                if (channels == 0) throw new InvalidDataException("data chunk before fmt chunk.");
                int available = Math.Min(size, wav.Length - body);
                var samples = SampleConverter.ToMono(wav.Slice(body, available), new PcmFormat(rate, channels, 16, false));
                return (samples, rate);
            }

            pos = body + size + (size & 1); // chunks are word aligned
        }
        throw new InvalidDataException("WAV file has no data chunk.");
    }
}
