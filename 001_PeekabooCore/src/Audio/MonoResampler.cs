using NAudio.Dsp;

namespace Peekaboo.Core.Audio;

/// <summary>
/// Mono resampler built on NAudio's <see cref="WdlResampler"/>.
/// Feed-mode: feed any number of samples per call
/// for the life of a live stream. One instance serves one source.
/// </summary>
public sealed class MonoResampler
{
    readonly WdlResampler? _resampler;
    readonly double _ratio;

    public MonoResampler(int inputRate, int outputRate)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(inputRate);
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(outputRate);
        InputRate = inputRate;
        OutputRate = outputRate;
        _ratio = (double)outputRate / inputRate;

        // Equal rates need no filter; Process then copies input straight through.
        if (inputRate == outputRate) return;

        _resampler = new WdlResampler();
        // Interpolated 64-point sinc filter with 32 interpolation steps. The band-limited filter
        // removes the aliasing an interpolator-only resampler leaves behind on a downsample, which
        // shows up in the ASR as muffled, unstable transcription.
        _resampler.SetMode(true, 2, true, 64, 32);
        // Cutoff below Nyquist of the output rate so the downsample does not alias.
        _resampler.SetFilterParms(0.693f, 0.707f);
        _resampler.SetFeedMode(true);
        _resampler.SetRates(inputRate, outputRate);
    }

    public int InputRate { get; }
    public int OutputRate { get; }

    /// <summary>
    /// Resamples one block and returns the output-rate samples it yields.
    /// Same-rate sources pass through untouched.
    /// </summary>
    public float[] Process(ReadOnlySpan<float> input)
    {
        if (input.IsEmpty) return Array.Empty<float>();
        if (_resampler is null) return input.ToArray();

        // Feed mode may accept fewer samples than offered; any remainder beyond samplesRead is not
        // fed.
        var samplesRead = Math.Min(_resampler.ResamplePrepare(input.Length, 1, out var nativeBuffer), input.Length);
        input.Slice(0, samplesRead).CopyTo(nativeBuffer);

        // Expected output length plus 64 samples of slack for filter delay and rounding; 480
        // samples at 48→24 kHz allow 304.
        var output = new float[(int)Math.Ceiling(samplesRead * _ratio) + 64];
        var produced = _resampler.ResampleOut(output, samplesRead, output.Length, 1);
        // The array is only trimmed when fewer samples were produced than allocated.
        return produced == output.Length ? output : output[..produced];
    }
}
