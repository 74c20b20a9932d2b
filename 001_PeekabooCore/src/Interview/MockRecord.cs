using Peekaboo.Core.Audio;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Core.Interview;

public static class MockRecord
{
    /// <summary>Fills a session with a finished (or partial) voice practice interview.</summary>
    public static void Apply(CallSession session, IReadOnlyList<MockTurn> turns, string scorecard, DateTimeOffset at)
    {
        var t = at;
        // The transcript is replaced, not appended to, so applying a run twice does not duplicate
        // lines.
        session.Transcript = [];
        foreach (var turn in turns)
        {
            // Turns are not timed; one second apart keeps them ordered.
            session.Transcript.Add(new SessionLine(Speaker.Interviewer, turn.Question, t));
            // The clock moves forward even when an answer or feedback is skipped, so each turn
            // spans exactly three seconds.
            t = t.AddSeconds(1);
            if (!string.IsNullOrWhiteSpace(turn.Answer)) session.Transcript.Add(new SessionLine(Speaker.You, turn.Answer, t));
            t = t.AddSeconds(1);
            if (!string.IsNullOrWhiteSpace(turn.Feedback)) session.Transcript.Add(new SessionLine(Speaker.Interviewer, turn.Feedback, t));
            t = t.AddSeconds(1);
        }
        session.Notes = scorecard;
        // A timestamp is set only when there is a scorecard; an empty one clears NotesAt.
        session.NotesAt = string.IsNullOrWhiteSpace(scorecard) ? null : at;
    }

    /// <summary>Fills a session with a live answer-coaching run (one entry per finished question).</summary>
    public static void Apply(CallSession session, IReadOnlyList<LiveLine> lines, string scorecard, DateTimeOffset startedAt)
    {
        // Live lines keep their own offsets from the start in milliseconds, so their order and
        // spacing come from the recording, not from fixed steps.
        session.Transcript = lines.Select(l => new SessionLine(l.Speaker, l.Text, startedAt.AddMilliseconds(l.StartMs))).ToList();
        session.Notes = scorecard;
        session.NotesAt = string.IsNullOrWhiteSpace(scorecard) ? null : startedAt;
    }
}
