using System;
using System.Collections.Generic;

namespace Peekaboo.Core.Audio;

/// <summary>Voice-activity thresholds. Defaults tuned for speaker-phone conferencing audio.</summary>
public sealed record VadOptions
{
    /// <summary>Rate the VAD frames and the emitted segments run at. Input at another rate should be resampled first.</summary>
    public int SampleRate { get; init; } = 16000;

    /// <summary>Analysis frame size. Smaller frames resolve onsets better; larger ones are cheaper.</summary>
    public int FrameMs { get; init; } = 30;

    /// <summary>Speech must exceed the tracked noise floor by this many dB to count.</summary>
    public double SpeechMarginDb { get; init; } = 12;

    /// <summary>Absolute floor: frames below this are never speech, even on a silent track.</summary>
    public double MinSpeechDbfs { get; init; } = -50;

    /// <summary>Continuous speech required before a segment opens. Filters clicks and keyboard sounds.</summary>
    public int MinSpeechStartMs { get; init; } = 120;

    /// <summary>A pause at least this long closes the segment, so breaths and brief hesitations
    /// stay inside one segment.</summary>
    public int EndSilenceMs { get; init; } = 900;

    /// <summary>Audio kept from just before the opening burst, so the first words are not clipped.</summary>
    public int PreRollMs { get; init; } = 300;

    /// <summary>Silence kept after the last voiced frame, to give the model trailing context.</summary>
    public int TailMs { get; init; } = 200;

    /// <summary>How far back the noise-floor estimate looks, minimum-tracking over that window.</summary>
    public int NoiseWindowMs { get; init; } = 4000;

    /// <summary>Drop segments with fewer voiced frames than this, which are coughs and rustles.</summary>
    public int MinVoicedMs { get; init; } = 300;

    /// <summary>Split a segment that runs past this length without a pause.</summary>
    public int MaxSegmentMs { get; init; } = 25000;
}

/// <summary>
/// A completed stretch of speech, cut at the detected pauses, mono and ready to send.
/// A turn longer than the cap arrives as consecutive segments; IsContinuation is true on every one
/// after the first, so the transcript can be stitched back into one line.
/// </summary>
public sealed record SpeechSegment(float[] Samples, int SampleRate, TimeSpan Start, bool IsContinuation)
{
    /// <summary>Length of the audio, regardless of how closely the cut hugged the speech.</summary>
    public TimeSpan Duration => TimeSpan.FromSeconds(Samples.Length / (double)SampleRate);
}

/// <summary>
/// Voice-activity detector that cuts a continuous stream into pause-bounded segments.
///
/// Speech is judged against a tracked noise floor rather than a fixed level, so it works whether the
/// recording is hot or the caller is far from the mic. Feed the raw mono stream through Push() as it
/// arrives and it returns any segments that closed; Flush() closes what is open at end of input.
///
/// Deliberately an energy gate rather than a neural VAD, so there is no model to fetch or runtime to ship.
/// </summary>
public sealed class VoiceActivitySegmenter
{
    readonly VadOptions _options;
    readonly int _frameSize;

    // Frame thresholds in frames, derived from the millisecond settings once.
    readonly int _startFrames, _endFrames, _preRollFrames, _tailFrames, _minVoicedFrames, _maxFrames;

    // Sliding window of recent frame levels for the noise-floor minimum.
    readonly double[] _levels;
    int _levelCount, _levelNext;

    readonly float[] _pending;
    int _pendingCount;

    readonly Queue<float[]> _preRoll = new();

    // State of the segment in progress.
    readonly List<float[]> _segment = new();
    int _speechRun, _silenceRun, _voicedFrames;
    bool _inSpeech, _continuation;
    long _framesSeen;       // absolute index of the next frame, for segment start times
    long _segmentStartFrame;

    /// <summary>Tracked noise floor, dBFS. Exposed for tests and later for an on-screen meter.</summary>
    public double NoiseFloorDb { get; private set; } = -60;

    /// <summary>Level of the most recent frame, dBFS. For the live meter; useful to confirm a selected
    /// source is actually receiving audio.</summary>
    public double LastFrameDb { get; private set; } = -100;

    public VoiceActivitySegmenter(VadOptions? options = null)
    {
        _options = options ?? new VadOptions();
        // With the defaults, 16000 * 30 / 1000 = 480 samples per frame. A FrameMs of 0 or less
        // gives 0 or less here and throws before the divisions below can run.
        _frameSize = _options.SampleRate * _options.FrameMs / 1000;
        if (_frameSize <= 0)
            throw new ArgumentException("Frame size must be positive.", nameof(options));
        // Integer division truncates. With the defaults: start 120/30 = 4, end 900/30 = 30,
        // pre-roll 10, tail 200/30 = 6, minimum voiced 10, and max 25000/30 = 833 frames.
        _startFrames = Math.Max(1, _options.MinSpeechStartMs / _options.FrameMs);
        _endFrames = Math.Max(1, _options.EndSilenceMs / _options.FrameMs);
        _preRollFrames = Math.Max(0, _options.PreRollMs / _options.FrameMs);
        _tailFrames = Math.Max(0, _options.TailMs / _options.FrameMs);
        _minVoicedFrames = Math.Max(1, _options.MinVoicedMs / _options.FrameMs);
        // A segment must be able to hold more frames than the opening burst, so the cap is never
        // below start plus one.
        _maxFrames = Math.Max(_startFrames + 1, _options.MaxSegmentMs / _options.FrameMs);

        _pending = new float[_frameSize];
        // 4000/30 = 133 frame levels in the noise window.
        _levels = new double[Math.Max(1, _options.NoiseWindowMs / _options.FrameMs)];
    }

    public VadOptions Options => _options;
    public bool InSpeech => _inSpeech;

    /// <summary>Optional listener told about every frame and about segments as they open, grow and close.</summary>
    public ISpeechObserver? Observer { get; set; }

    /// <summary>
    /// Append samples and return every segment that closed on this call. Call as often as convenient;
    /// a quarter second of input yields zero or more segments depending on what finished.
    /// </summary>
    public IReadOnlyList<SpeechSegment> Push(ReadOnlySpan<float> samples)
    {
        List<SpeechSegment>? closed = null;
        while (!samples.IsEmpty)
        {
            // A partial frame waits in _pending until a later Push completes it, so calls need not
            // be frame-aligned.
            int take = Math.Min(_frameSize - _pendingCount, samples.Length);
            samples[..take].CopyTo(_pending.AsSpan(_pendingCount));
            _pendingCount += take;
            samples = samples[take..];

            if (_pendingCount < _frameSize) break;
            _pendingCount = 0;

            // Clone, because _pending is reused while this frame is kept by the pre-roll or the
            // segment.
            var frame = (float[])_pending.Clone();
            if (ProcessFrame(frame) is { } seg)
                (closed ??= new()).Add(seg);
        }
        return closed ?? (IReadOnlyList<SpeechSegment>)Array.Empty<SpeechSegment>();
    }

    /// <summary>Close the open segment at end of input. Returns null when no speech is pending.</summary>
    public SpeechSegment? Flush()
    {
        // Flush discards any partial frame that never reached a full frame.
        _pendingCount = 0;
        if (!_inSpeech) return null;
        // Trailing silence beyond the tail allowance is trimmed, the same as a pause-driven close.
        int drop = Math.Max(0, _silenceRun - _tailFrames);
        return Close(drop);
    }

    /// <summary>RMS level of a frame in dBFS. Silence reads as -100, full scale as 0.</summary>
    public static double Dbfs(ReadOnlySpan<float> frame)
    {
        if (frame.IsEmpty) return -100;
        double sum = 0;
        foreach (float s in frame) sum += s * s;
        double rms = Math.Sqrt(sum / frame.Length);
        // Floor at -100 rather than -inf so callers can subtract and compare without special cases.
        return rms <= 1e-10 ? -100 : 20 * Math.Log10(rms);
    }

    SpeechSegment? ProcessFrame(float[] frame)
    {
        _framesSeen++;
        Observer?.Frame(frame);
        double db = Dbfs(frame);
        LastFrameDb = db;
        NoiseFloorDb = TrackFloor(db);
        // The margin sits on the floor, but never below the absolute minimum. A floor of -60 gives
        // -48. A floor of -70 would give -58, which is raised to -50.
        double threshold = Math.Max(NoiseFloorDb + _options.SpeechMarginDb, _options.MinSpeechDbfs);
        bool voiced = db > threshold;

        if (!_inSpeech)
        {
            // The queue holds the pre-roll plus the start burst, 10 + 4 = 14 frames by default.
            // The frames that trigger the open are already in it.
            _preRoll.Enqueue(frame);
            while (_preRoll.Count > _preRollFrames + _startFrames) _preRoll.Dequeue();

            // Any unvoiced frame resets the run, so the start requires consecutive voiced frames.
            _speechRun = voiced ? _speechRun + 1 : 0;
            if (_speechRun < _startFrames) return null;

            // Speech has been sustained long enough to count as a turn starting.
            _inSpeech = true;
            _segment.Clear();
            _segment.AddRange(_preRoll);
            // _framesSeen already counts this frame. With 20 seen and 14 queued, the segment
            // starts at frame 6, which is 180 ms.
            _segmentStartFrame = _framesSeen - _preRoll.Count;
            _preRoll.Clear();
            // Only the burst counts as voiced; pre-roll frames do not.
            _voicedFrames = _speechRun;
            _silenceRun = 0;
            Observer?.Opened(Concat(_segment));
            return null;
        }

        _segment.Add(frame);
        Observer?.Appended(frame);
        if (voiced)
        {
            _voicedFrames++;
            _silenceRun = 0;
        }
        else
        {
            _silenceRun++;
        }

        // The tail is kept and the rest of the pause is dropped: 30 silent frames minus a tail of
        // 6 drops 24.
        if (_silenceRun >= _endFrames)
            return Close(_silenceRun - _tailFrames);

        if (_segment.Count >= _maxFrames)
        {
            // No pause, but we cannot hold a one-sided episode open indefinitely. Cut it and carry the
            // rest forward as a continuation segment.
            var seg = Close(0);
            // Close reset these fields, so they are set again after it. The next piece then opens
            // immediately, without a new start burst, and is flagged as a continuation.
            _inSpeech = true;
            _continuation = true;
            _segment.Clear();
            // This is the index of the next frame, which becomes the first frame of the
            // continuation.
            _segmentStartFrame = _framesSeen;
            // Each piece must reach the voiced minimum on its own, or Close drops it.
            _voicedFrames = 0;
            _silenceRun = 0;
            Observer?.Opened(default);
            return seg;
        }

        return null;
    }

    float[] Concat(List<float[]> frames)
    {
        // Every stored frame is exactly _frameSize long, so the offsets are plain multiples.
        var result = new float[frames.Count * _frameSize];
        for (int i = 0; i < frames.Count; i++)
            frames[i].CopyTo(result, i * _frameSize);
        return result;
    }

    // Minimum over a rolling window of frame levels. A plain minimum ratchets down and never recovers,
    // so it would read only the quietest stretch of the meeting; the window lets the floor follow the
    // room as it changes while still ignoring brief dips.
    double TrackFloor(double db)
    {
        _levels[_levelNext] = db;
        // A ring buffer. Until it fills, only the first _levelCount slots hold levels, and those
        // are the slots scanned.
        _levelNext = (_levelNext + 1) % _levels.Length;
        if (_levelCount < _levels.Length) _levelCount++;

        double floor = double.MaxValue;
        for (int i = 0; i < _levelCount; i++)
            if (_levels[i] < floor) floor = _levels[i];

        return Math.Clamp(floor, -100, -10);
    }

    SpeechSegment? Close(int dropTrailingFrames)
    {
        // A negative drop counts as zero, and a drop larger than the segment leaves nothing, which
        // Close then discards.
        int keep = Math.Max(0, _segment.Count - Math.Max(0, dropTrailingFrames));
        int voiced = _voicedFrames;
        bool continuation = _continuation;
        var start = TimeSpan.FromMilliseconds(_segmentStartFrame * _options.FrameMs);

        var samples = new float[keep * _frameSize];
        for (int i = 0; i < keep; i++)
            _segment[i].CopyTo(samples, i * _frameSize);

        // State is reset before the keep-or-drop decision, so a rejected segment still ends the
        // turn.
        _inSpeech = false;
        _continuation = false;
        _segment.Clear();
        _speechRun = 0;
        _silenceRun = 0;
        _voicedFrames = 0;

        // Drop anything too short to be a word: a click, a cough, a keyboard tap.
        var segment = voiced >= _minVoicedFrames && keep > 0
            ? new SpeechSegment(samples, _options.SampleRate, start, continuation)
            : null;
        Observer?.Closed(segment);
        return segment;
    }
}
