/*
 * Exercises session saving. The recorder links the interview engine to the session store and the
 * library. The tests check that a live session is saved, that a saved session replays into a fresh
 * engine, that interrupted sessions are closed, that the no-transcript setting is honoured, and
 * that mock turns are spaced into a timed transcript. Each test works in its own temporary folder.
 */
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.Sessions;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class SessionTests
{
    [Fact]
    public async Task Recorded_session_saves_reloads_resumes_and_is_closed_when_interrupted()
    {
        var folder = Temp.Folder();
        var library = new LibraryStore(LibraryStore.DefaultPath(folder));
        var resume = library.Add(LibraryKind.Resume, "Mine", "Ten years of Go.");
        var store = new SessionStore(SessionStore.DefaultFolder(folder));
        // With AutoAnswer off, only the explicit AnswerAsync calls produce answers.
        await using var engine = new InterviewSession(() => new InterviewContext()) { AutoAnswer = false };
        engine.Configure(new FakeTranscriber(""), new FakeGenerator("Because ", "of the team."));
        var recorder = new SessionRecorder(engine, store, library);
        var session = new CallSession { Company = "Acme", ResumeId = resume.Id };
        Assert.Equal(SessionState.Ready, session.State);

        recorder.Begin(session);
        engine.AddTranscript(Speaker.Interviewer, "Welcome, let us get started with the interview");
        await engine.AnswerAsync("Why Acme?");
        engine.Answers[0].Feedback = 1;
        // The model noted here ends up on the first saved answer. "fallback" is the name used when
        // no model was noted, as the quick session at the end shows.
        recorder.NoteModel(1, "gpt-test");
        recorder.Save("fallback");

        Assert.Equal("Ten years of Go.", recorder.Context!.Resume);
        var saved = Assert.Single(new SessionStore(store.Folder).LoadAll());
        // Only the interviewer's line is in the transcript, and the session is still Live when
        // saved.
        Assert.Equal((SessionState.Live, 1, "gpt-test"), (saved.State, saved.Transcript.Count, saved.Answers[0].Model));

        await using var engine2 = new InterviewSession(() => new InterviewContext());
        // Begin with a saved session replays its answers into the new engine as Done, with the
        // streamed text joined and the feedback kept.
        new SessionRecorder(engine2, store, library).Begin(saved);
        var turn = Assert.Single(engine2.Answers);
        Assert.Equal((AnswerState.Done, "Because of the team.", 1), (turn.State, turn.Text, turn.Feedback));

        // CloseInterrupted ends the one Live session and sets EndedAt to the time of its only
        // transcript line. A second call finds nothing left to close.
        Assert.Equal(1, store.CloseInterrupted());
        var closed = Assert.Single(store.LoadAll());
        Assert.Equal((SessionState.Ended, saved.Transcript[0].At), (closed.State, closed.EndedAt));
        Assert.Equal(0, store.CloseInterrupted());

        recorder.End("fallback");
        // After End, BeginQuick starts a new session. Its answer was given with no model noted, so
        // it carries "fallback".
        var quick = recorder.BeginQuick("English", AnswerLength.Short);
        await engine.AnswerAsync("Why you?");
        recorder.Save("fallback");
        Assert.Equal((0, 1, "fallback"), (quick.Transcript.Count, quick.Answers.Count, quick.Answers[0].Model));
    }

    [Fact]
    public void Ended_session_that_keeps_no_transcript_is_saved_without_it()
    {
        var store = new SessionStore(Temp.Folder());
        var session = new CallSession { SaveTranscript = false, State = SessionState.Ended };
        session.Transcript.Add(new SessionLine(Speaker.You, "secret", DateTimeOffset.UtcNow));

        // The stored copy drops the transcript, but the in-memory session keeps its line.
        store.Save(session);

        Assert.Empty(Assert.Single(store.LoadAll()).Transcript);
        Assert.Single(session.Transcript);
    }

    [Fact]
    public void Mock_record_spaces_turns_and_skips_empty_answers()
    {
        var session = new CallSession();
        var at = DateTimeOffset.UnixEpoch;

        // Each step takes one second, including the skipped empty answer. Q1 is at 0, its empty
        // answer would be at 1, "Try again" is at 2, Q2 at 3 and A2 at 4. Empty notes leave
        // NotesAt null.
        MockRecord.Apply(session, [new MockTurn("Q1", "", "Try again"), new MockTurn("Q2", "A2")], "", at);

        Assert.Equal(
            [(Speaker.Interviewer, "Q1", 0), (Speaker.Interviewer, "Try again", 2), (Speaker.Interviewer, "Q2", 3), (Speaker.You, "A2", 4)],
            session.Transcript.Select(l => (l.Speaker, l.Text, (int)(l.At - at).TotalSeconds)));
        Assert.Null(session.NotesAt);
    }
}
