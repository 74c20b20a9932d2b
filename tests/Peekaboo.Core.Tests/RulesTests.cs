/*
 * Covers three rule sets: how the mock interviewer reads model replies and stops after its
 * question count, how the teleprompter times its scrolling, and how meeting windows are recognised
 * from process name and title.
 */
using Peekaboo.Core.Interview;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class RulesTests
{
    [Fact]
    public async Task Mock_interviewer_parses_reply_and_closes_after_the_last_question()
    {
        // The expected first reply shows that the text after the QUESTION line is joined to the
        // question with a space.
        var generator = new FakeGenerator("FEEDBACK: Good detail.\nQUESTION: Why this team?\n", "And why now?");
        var mock = new MockInterviewer(generator) { Questions = 1 };

        var first = await mock.NextAsync(new InterviewContext(), []);
        var last = await mock.NextAsync(new InterviewContext(), [new MockTurn("Why this team?", "")]);

        Assert.Equal(new MockReply("Good detail.", "Why this team? And why now?", false), first);
        Assert.True(last.Finished);
        // An empty answer reaches the model as a fixed placeholder, which is the second message of
        // the second call.
        Assert.Equal("(The candidate didn't answer.)", generator.Calls[1].Input[1].Content);
        // With Questions at 1 the second reply finishes the interview. The scorecard here is
        // empty, and the call count staying at 2 shows that no model call was made for it.
        Assert.Equal("", await mock.ScorecardAsync(new InterviewContext(), []));
        Assert.Equal(2, generator.Calls.Count);
    }

    [Fact]
    public void Teleprompter_waits_out_the_lead_in_and_follows_only_spoken_time()
    {
        var prompter = new Teleprompter(150);
        prompter.Advance(TimeSpan.FromSeconds(41.5), voicePaced: false, speaking: false);
        Assert.Equal(736, prompter.TargetOffset(400, 4000, 800), 6);

        // Neither the voice-paced time without speech nor the time spoken while paused moves the
        // offset, so it stays at 736.
        prompter.Advance(TimeSpan.FromSeconds(10), voicePaced: true, speaking: false);
        prompter.Pause();
        prompter.Advance(TimeSpan.FromSeconds(10), voicePaced: true, speaking: true);
        Assert.Equal(736, prompter.TargetOffset(400, 4000, 800), 6);

        // SyncTo sets the offset directly to the given 1000.
        prompter.SyncTo(1000, 400, 4000, 800);
        Assert.Equal(1000, prompter.TargetOffset(400, 4000, 800), 6);
    }

    /// <summary>
    /// The title decides the match: "Zoom Workplace" and a Teams calendar window don't match. The
    /// process also decides it: Notepad showing a Zoom title doesn't match.
    /// </summary>
    [Theory]
    [InlineData("Zoom", "Zoom Meeting", "Zoom")]
    [InlineData("zoom", "Zoom Workplace", null)]
    [InlineData("chrome", "Meet - abc-defg-hij", "Google Meet")]
    [InlineData("msedge", "Meeting with Ann | Microsoft Teams", "Microsoft Teams")]
    [InlineData("ms-teams", "Calendar | Meeting | Microsoft Teams", null)]
    [InlineData("slack", "Huddle with Ann", "Slack huddle")]
    [InlineData("notepad", "Zoom Meeting notes", null)]
    public void Meeting_rules_match_call_windows_only(string process, string title, string? expected) =>
        Assert.Equal(expected, MeetingRules.Match(process, title));
}
