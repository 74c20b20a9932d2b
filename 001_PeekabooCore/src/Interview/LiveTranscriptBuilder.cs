using System.Text;
using System.Text.RegularExpressions;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Realtime;

namespace Peekaboo.Core.Interview;

/// <summary>One line of the transcript: who spoke and what they said.</summary>
public sealed record LiveLine(Speaker Speaker, string Text, int StartMs);

/// <summary>
/// Assembles the live session's fragments into a transcript, in two steps.
///
/// Consecutive fragments from the same speaker are joined into one run. When the candidate's answer
/// is broken by a short interjection from the interviewer, the candidate's next fragment rejoins
/// their earlier run if it arrives within a second and a half, so the answer reads as one.
///
/// Then the interviewer's backchannels ("mhm", "okay", "right" while the candidate talks) are dropped.
/// The rule is a closed word list and conservative: a line with any other word in it is kept.
/// </summary>
public sealed partial class LiveTranscriptBuilder
{
    private readonly object _gate = new();
    private readonly List<LiveFragment> _fragments = [];

    public void Add(LiveFragment fragment)
    {
        // The lock lets fragments keep arriving while Lines, Turns or Current read a snapshot.
        lock (_gate) _fragments.Add(fragment);
    }

    /// <summary>True when no fragment has been added.</summary>
    public bool IsEmpty
    {
        get { lock (_gate) return _fragments.Count == 0; }
    }

    public IReadOnlyList<LiveLine> Lines()
    {
        List<LiveFragment> ordered;
        // OrderBy is stable, so fragments with the same start keep the order they were added in.
        lock (_gate) ordered = _fragments.OrderBy(f => f.StartMs).ToList();

        // Pass 1: the stitching itself, by time alone.
        var runs = new List<Run>();
        foreach (LiveFragment f in ordered)
        {
            if (runs.Count > 0 && runs[^1].Speaker == f.Speaker)
            {
                runs[^1].Add(f);
                continue;
            }

            // The candidate carries on after a short interjection from the interviewer: the
            // fragment rejoins the candidate's earlier run.
            if (f.Speaker == Speaker.You && runs.Count >= 2 && runs[^2].Speaker == Speaker.You
                && f.StartMs - runs[^2].End <= TrailingMs && f.StartMs - runs[^1].Start <= TrailingMs)
            {
                runs[^2].Add(f);
                continue;
            }
            runs.Add(new Run(f));
        }

        // Pass 2: which of those runs were said at all.
        var lines = new List<LiveLine>();
        foreach (Run run in runs)
        {
            // Bracketed tags such as "[laughs]" are removed, including an unclosed "[" running to
            // the end. Then whitespace is collapsed. A run that was only tags is dropped.
            string said = Spaces().Replace(NonSpeech().Replace(run.Text.ToString(), " "), " ").Trim();
            if (said.Length == 0)
                continue;
            // Only the interviewer's lines are filtered as backchannels. A candidate saying "okay"
            // is always kept.
            if (run.Speaker == Speaker.Interviewer && IsBackchannel(said))
                continue;
            if (lines.Count > 0 && lines[^1].Speaker == run.Speaker)
                // Two runs of the same speaker meet once a dropped backchannel stood between them.
                lines[^1] = lines[^1] with {Text = Join(lines[^1].Text, said)};
            else
                lines.Add(new LiveLine(run.Speaker, said, run.Start));
        }
        return lines;
    }

    private const int TrailingMs = 1500;

    private static string Join(string a, string b)
    {
        // No space is added before leading punctuation, so "Sure" followed by ", yes" joins as
        // "Sure, yes".
        if (b.Length > 0 && char.IsPunctuation(b[0])) return a + b;
        return a + " " + b;
    }

    /// <summary>The interview as question-and-answer pairs, so the scorecard and the mistakes can be
    /// held to what was asked.</summary>
    public IReadOnlyList<MockTurn> Turns()
    {
        var turns = new List<MockTurn>();
        foreach (LiveLine line in Lines())
        {
            if (line.Speaker == Speaker.Interviewer)
            {
                // Any interviewer line starts a new turn, question mark or not.
                turns.Add(new MockTurn(line.Text, "", ""));
            }
            else if (turns.Count > 0)
            {
                turns[^1] = turns[^1] with { Answer = (turns[^1].Answer + " " + line.Text).Trim() };
            }
        }

        // A last turn with no answer and no question in it is not something the candidate was
        // asked, so it is not scored.
        if (turns.Count > 0 && turns[^1].Answer.Length == 0 && !IsQuestion(turns[^1].Question))
        {
            turns.RemoveAt(turns.Count - 1);
        }

        return turns;
    }

    /// <summary>How many questions the interviewer asked.</summary>
    public int Questions => Lines().Count(l => l.Speaker == Speaker.Interviewer && IsQuestion(l.Text));

    [GeneratedRegex(@"[^\p{L}]+")]
    private static partial Regex NonLetters();

    /// <summary>The question still waiting for an answer, and what the candidate has said towards
    /// one since. This is what the suggestion is drawn from.</summary>
    public (string Question, string Answer) Current()
    {
        IReadOnlyList<LiveLine> lines = Lines();
        // If the interviewer hasn't spoken, index stays -1. The question is then "" and every
        // candidate line counts as the answer.
        int index = -1;
        for (int i = lines.Count - 1; i >= 0; i--)
        {
            if (lines[i].Speaker == Speaker.Interviewer)
            {
                index = i;
                break;
            }
        }

        string answer = string.Join(' ', lines.Skip(index + 1)
            .Where(l => l.Speaker == Speaker.You).Select(l => l.Text));
        return (index < 0 ? "" : lines[index].Text, answer);
    }

    /// <summary>A turn is a question if it contains a question mark.</summary>
    public static bool IsQuestion(string text) => text.Contains('?') || text.Contains('？');

    internal static bool IsBackchannel(string text)
    {
        string[] words = NonLetters().Replace(text.ToLowerInvariant(), " ")
            .Split(' ', StringSplitOptions.RemoveEmptyEntries);

        // A run of one to four words, every one of them backchannel, is a token.
        // Five words or more is always kept regardless of its content.
        return words.Length is > 0 and <= 4 && words.All(BackchannelWords.Contains);
    }

    /// <summary>Words that only acknowledge the other speaker. This is a closed list, not a
    /// classifier, so nothing with content can ever match.</summary>
    private static readonly HashSet<string> BackchannelWords = new(StringComparer.Ordinal)
    {
        "mm", "mmm", "hmm", "mhm", "mmhmm", "hm", "h", "m", "uh", "huh", "uhhuh", "ah", "oh",
        "okay", "ok", "right", "yeah", "yes", "yep", "sure", "i", "see", "got", "it", "great",
        "nice", "good", "cool", "alright", "all"
    };

    [GeneratedRegex(@"\s+")]
    private static partial Regex Spaces();

    [GeneratedRegex(@"\[[^\]]*(\]|$)")]
    private static partial Regex NonSpeech();

    private sealed class Run
    {
        public Run(LiveFragment first)
        {
            Speaker = first.Speaker;
            Text = new StringBuilder(first.Text);
            Start = first.StartMs;
            End = first.EndMs;
        }

        public Speaker Speaker { get; }
        public StringBuilder Text { get; }
        public int Start { get; }
        public int End { get; private set; }

        /// <summary>
        /// Text is appended without a separator, so spacing comes from the fragments themselves.
        /// End takes the maximum because a rejoined fragment can end earlier than the run.
        /// </summary>
        public void Add(LiveFragment f)
        {
            Text.Append(f.Text);
            End = Math.Max(End, f.EndMs);
        }
    }
}
