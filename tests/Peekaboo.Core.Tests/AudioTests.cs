/*
 * Tests the audio path. A synthetic 48 kHz stereo float signal is pushed through SpeechPipeline in
 * fixed chunks and must come out as one 16 kHz speech segment. WavEncoder must round-trip 16-bit
 * PCM and clamp values outside -1 to 1.
 */
using Peekaboo.Core.Audio;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class AudioTests
{
    [Fact]
    public void Speech_like_tone_between_silences_gives_one_segment()
    {
        const int rate = 48000;
        var pipeline = new SpeechPipeline(Speaker.You, new PcmFormat(rate, 2, 32, true));
        var random = new Random(1);
        // 48000 frames per second times 5 s times 2 channels gives 480000 floats.
        var stereo = new float[rate * 5 * 2];
        for (var i = 0; i < stereo.Length / 2; i++)
        {
            var t = i / (double)rate;
            // 2 s of room noise, 1.5 s of a voiced 180 Hz tone with harmonics and a 4 Hz syllable
            // swell, then room noise again.
            var voice = t is >= 2 and < 3.5
                ? 0.2 * (0.6 + 0.4 * Math.Sin(2 * Math.PI * 4 * t)) * (Math.Sin(2 * Math.PI * 180 * t) + 0.5 * Math.Sin(2 * Math.PI * 360 * t))
                : 0;
            // Both channels carry the same sample, and the noise stays within ±0.00025.
            stereo[2 * i] = stereo[2 * i + 1] = (float)(voice + 0.0005 * (random.NextDouble() - 0.5));
        }
        // Each float becomes 4 raw bytes, so the pipeline receives 1,920,000 bytes.
        var bytes = System.Runtime.InteropServices.MemoryMarshal.AsBytes(stereo.AsSpan()).ToArray();

        var segments = new List<SpeechSegment>();
        // 3840 bytes are 960 floats, or 480 stereo frames, which is 10 ms at 48 kHz; the last
        // chunk is clipped to whatever is left.
        for (var o = 0; o < bytes.Length; o += 3840) segments.AddRange(pipeline.Push(bytes.AsSpan(o, Math.Min(3840, bytes.Length - o))));
        if (pipeline.Flush() is { } last) segments.Add(last);

        var segment = Assert.Single(segments);
        Assert.Equal(16000, segment.SampleRate);
        Assert.InRange(segment.Duration.TotalSeconds, 1.4, 2.5);
        // The tone runs from 2.0 s to 3.5 s, and the ranges leave room for padding and detection
        // lag around it.
        Assert.InRange(segment.Start.TotalSeconds, 1.5, 2.1);
    }

    [Fact]
    public void Wav_round_trip_keeps_rate_and_samples_and_clamps()
    {
        float[] samples = [0f, 0.5f, -0.5f, 1f, -1f, 1.5f];

        var (decoded, rate) = WavEncoder.DecodePcm16(WavEncoder.EncodePcm16(samples, 16000));

        Assert.Equal(16000, rate);
        // Rounding to 4 places absorbs 16-bit quantisation error, and 1.5 comes back clamped to 1.
        Assert.Equal([0f, 0.5f, -0.5f, 1f, -1f, 1f], decoded.Select(s => MathF.Round(s, 4)));
    }
}
