using NAudio.Dsp;

namespace Peekaboo.Core.Audio;

/// <summary>Receives audio around speech events; every member has a no-op default so a consumer overrides only what it uses.</summary>
public interface ISpeechObserver
{
    /// <summary>Every mono input frame, before any detection — used to test detection settings without speech reaching the user.</summary>
    void Frame(ReadOnlySpan<float> frame) { }

    /// <summary>A span that has just been confirmed as speech, including its leading margin.</summary>
    void Opened(ReadOnlySpan<float> audio) { }

    /// <summary>Speech continuing after <see cref="Opened"/>, and after pause-gap silence.</summary>
    void Appended(ReadOnlySpan<float> frame) { }

    /// <summary>A span is complete; null when it was dropped as too short. Always preceded by <see cref="Opened"/> for the same span.</summary>
    void Closed(SpeechSegment? segment) { }
}

/// <summary>
/// Converts device-format PCM into mono at a fixed rate and segments it into speech.
/// One instance owns one source; instances share nothing, so microphone and system audio
/// are segmented independently.
/// </summary>
public sealed class SpeechPipeline
{
    readonly PcmFormat _format;
    readonly MonoResampler _resampler;
    readonly VoiceActivitySegmenter _vad;

    public SpeechPipeline(Speaker speaker, PcmFormat inputFormat, VadOptions? vad = null)
    {
        // Validation runs up front so an unsupported device format fails at construction rather
        // than on the first buffer.
        inputFormat.Validate();
        Speaker = speaker;
        _format = inputFormat;
        _vad = new VoiceActivitySegmenter(vad);
        // Audio is resampled to the segmenter's rate, so every segment comes out at SampleRate
        // whatever the device delivers.
        _resampler = new MonoResampler(inputFormat.SampleRate, _vad.Options.SampleRate);
    }

    public Speaker Speaker { get; }
    public double LevelDb => _vad.LastFrameDb;
    public bool InSpeech => _vad.InSpeech;
    public int SampleRate => _vad.Options.SampleRate;

    /// <summary>Receives every detection event; null (the default) costs one branch per frame.</summary>
    public ISpeechObserver? Observer { get => _vad.Observer; set => _vad.Observer = value; }

    /// <summary>Feed raw device-format bytes. Returns zero or more completed segments.</summary>
    public IReadOnlyList<SpeechSegment> Push(ReadOnlySpan<byte> data)
    {
        // Empty input returns a shared empty list and touches neither resampler nor segmenter.
        if (data.IsEmpty) return Array.Empty<SpeechSegment>();
        var mono = SampleConverter.ToMono(data, _format);
        return PushMono(mono);
    }

    /// <summary>Feed already-mono samples at the input rate (used by the backend PCM tap).</summary>
    public IReadOnlyList<SpeechSegment> PushMono(ReadOnlySpan<float> samplesAtInputRate)
    {
        // Resampler state carries across calls, so blocks must arrive in order from this one
        // source.
        var resampled = _resampler.Process(samplesAtInputRate);
        return _vad.Push(resampled);
    }

    /// <summary>Finish a segment in progress — call when the source stops or the capture ends.</summary>
    public SpeechSegment? Flush() => _vad.Flush();
}

/// <summary>The sample layout a device delivers its PCM in.</summary>
public readonly record struct PcmFormat(int SampleRate, int Channels, int BitsPerSample, bool IsFloat)
{
    /// <summary>
    /// Bytes per frame across all channels; 2 channels of 16-bit gives 4.
    /// </summary>
    public int BlockAlign => Channels * (BitsPerSample / 8);

    public void Validate()
    {
        if (SampleRate <= 0) throw new ArgumentOutOfRangeException(nameof(SampleRate));
        if (Channels <= 0) throw new ArgumentOutOfRangeException(nameof(Channels));
        var ok = IsFloat
            ? BitsPerSample is 32 or 64
            : BitsPerSample is 8 or 16 or 24 or 32;
        if (!ok) throw new NotSupportedException($"{(IsFloat ? "Float" : "PCM")} {BitsPerSample}-bit audio is not supported.");
    }
}
