/*
 * Turns interleaved device PCM bytes into mono floats: ToMono validates the format, steps through
 * whole frames by BlockAlign, averages each frame's channels via ReadSample, and clamps the mean
 * to -1..1.
 */
using System.Buffers.Binary;

namespace Peekaboo.Core.Audio;

/// <summary>Converts device-format PCM frames into mono float samples (-1..1).</summary>
public static class SampleConverter
{
    public static float[] ToMono(ReadOnlySpan<byte> data, PcmFormat format)
    {
        format.Validate();
        var bytesPerSample = format.BitsPerSample / 8;
        // Trailing bytes short of a full frame are dropped; e.g. 10 bytes of 16-bit stereo
        // (BlockAlign 4) yield 2 frames.
        var frames = data.Length / format.BlockAlign;
        var output = new float[frames];

        for (var f = 0; f < frames; f++)
        {
            var offset = f * format.BlockAlign;
            double sum = 0;
            for (var c = 0; c < format.Channels; c++)
            {
                sum += ReadSample(data.Slice(offset + c * bytesPerSample, bytesPerSample), format);
            }
            output[f] = (float)Math.Clamp(sum / format.Channels, -1d, 1d);
        }
        return output;
    }

    private static double ReadSample(ReadOnlySpan<byte> s, PcmFormat format)
    {
        if (format.IsFloat)
        {
            return format.BitsPerSample == 32
                ? BinaryPrimitives.ReadSingleLittleEndian(s)
                : BinaryPrimitives.ReadDoubleLittleEndian(s);
        }
        // Integer samples are divided by their negative full scale; for 24-bit, the three bytes
        // are placed in the top of an int and the arithmetic shift right by 8 sign-extends them.
        return format.BitsPerSample switch
        {
            8 => (s[0] - 128) / 128d,
            16 => BinaryPrimitives.ReadInt16LittleEndian(s) / 32768d,
            24 => (((s[2] << 24) | (s[1] << 16) | (s[0] << 8)) >> 8) / 8388608d,
            32 => BinaryPrimitives.ReadInt32LittleEndian(s) / 2147483648d,
            _ => throw new NotSupportedException(),
        };
    }
}
