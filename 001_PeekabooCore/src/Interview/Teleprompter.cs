namespace Peekaboo.Core.Interview;

/// <summary>
/// Decides where the prompter scroll should be right now.
///
/// The scroll tracks an estimated read position: everything before it is behind, everything after
/// is ahead. A fixed words-per-minute breaks the moment you speak faster or slower than planned,
/// so while you are talking the position follows the candidate's own voice (the microphone level):
/// it advances only while you speak and holds while you pause — a considered pause, or a moment to
/// think, never drags the text. The planned rate only runs while nothing has been spoken at all.
/// </summary>
public sealed class Teleprompter
{
    /// <summary>Fraction of the viewport height at which the eye takes the centre of the page.</summary>
    public const double ReadingLine = 0.33;

    public static readonly TimeSpan LeadIn = TimeSpan.FromSeconds(1.5);

    /// <summary>
    /// Seconds of speech counted so far, and the remaining lead-in before the planned rate starts
    /// moving.
    /// </summary>
    private double _spokenSeconds, _leadIn;

    public Teleprompter(int wordsPerMinute = 150)
    {
        WordsPerMinute = wordsPerMinute;
        Reset();
    }

    public int WordsPerMinute { get; set; }
    public bool IsRunning { get; private set; } = true;

    /// <summary>Start again from the top (a new take, or the viewport size changed).</summary>
    public void Reset()
    {
        _spokenSeconds = 0;
        _leadIn = LeadIn.TotalSeconds;
        IsRunning = true;
    }

    public void Pause() => IsRunning = false;
    public void Resume() => IsRunning = true;

    /// <summary>
    /// Feed elapsed wall time, together with whether the candidate is speaking right now (microphone
    /// above the noise threshold). <paramref name="voicePaced"/> is true for the whole session once
    /// any voice has been heard — the words you have actually said then set the pace, and a pause
    /// simply stops them. Before that first voice the planned rate is running: the opening line of
    /// "speak this next" guidance, or a setup with the microphone off.
    /// While paused nothing moves.
    /// </summary>
    public void Advance(TimeSpan elapsed, bool voicePaced, bool speaking)
    {
        // Zero or negative elapsed time is ignored, so clock jitter never moves the text
        // backwards.
        if (!IsRunning || elapsed <= TimeSpan.Zero) return;

        var seconds = elapsed.TotalSeconds;
        if (voicePaced)
        {
            // In voice-paced mode the lead-in is skipped and silence adds nothing; only time spent
            // speaking advances the position.
            if (speaking) _spokenSeconds += seconds;
            return;
        }

        // The lead-in absorbs the first 1.5 s of planned-rate time; a 2 s tick after reset adds
        // only 0.5 s.
        if (_leadIn > 0)
        {
            var used = Math.Min(_leadIn, seconds);
            _leadIn -= used;
            seconds -= used;
        }
        _spokenSeconds += seconds;
    }

    /// <summary>
    /// The scroll offset (page DIPs) that puts the estimated reading position on the reading line.
    /// Zero while the page still fits, and clamped to the page at the end.
    /// </summary>
    public double TargetOffset(int words, double extent, double viewport)
    {
        if (words <= 0 || extent <= viewport || viewport <= 0) return 0d;
        // Position in words is seconds × WPM / 60, capped at the script length; 40 s at 150 WPM is
        // 100 words.
        var wordsRead = Math.Min(words, _spokenSeconds * WordsPerMinute / 60d);
        // The reading position is mapped proportionally onto the page and lifted by a third of the
        // viewport so it sits on the reading line; e.g. 100 of 400 words on a 4000 DIP page with
        // an 800 DIP viewport gives 1000 − 264 = 736.
        return Math.Clamp(wordsRead / words * extent - viewport * ReadingLine, 0d, extent - viewport);
    }

    /// <summary>
    /// Align the estimate with a position already read on screen, so pausing and resuming — or
    /// setting playback to auto mid-script — never jumps: resuming keeps the offset, and switching
    /// to the voice-paced mode continues from where the text stands instead of snapping ahead.
    /// </summary>
    public void SyncTo(double offset, int words, double extent, double viewport)
    {
        if (words <= 0 || extent <= 0 || WordsPerMinute <= 0) return;
        // Inverse of TargetOffset: adds back the reading-line lift to find the word position on
        // screen.
        var readingPosition = Math.Max(0d, offset + viewport * ReadingLine);
        _spokenSeconds = readingPosition / extent * words * 60d / WordsPerMinute;
        // After a sync the lead-in is spent, so resuming never stalls for another 1.5 s.
        _leadIn = 0;
    }

    /// <summary>
    /// Newline is excluded because text is already split into lines first.
    /// </summary>
    static readonly char[] Blanks = [' ', '\t', '\r'];

    /// <summary>Words in the text — what scaling to the chosen reading time divides by.</summary>
    public static int CountWords(string? markdown)
    {
        if (string.IsNullOrWhiteSpace(markdown)) return 0;
        var words = 0;
        // Code fence lines are markup, not words; keep them out of the estimate.
        foreach (var line in markdown.Split('\n'))
            if (!line.TrimStart().StartsWith("```", StringComparison.Ordinal))
                words += line.Split(Blanks, StringSplitOptions.RemoveEmptyEntries).Length;
        return words;
    }
}
