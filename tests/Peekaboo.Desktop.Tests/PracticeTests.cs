// Stand-ins for the practice room's devices: the microphone (raises the segments a test hands it)
// and the interviewer's voice (keeps what it was asked to say); and for the answer model, which
// replies to each call with the next line of a script.
using System.Runtime.CompilerServices;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Tests;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;
using Xunit;

namespace Peekaboo.Desktop.Tests;

public sealed class PracticeTests
{
    [Fact]
    public async Task A_turn_based_practice_asks_hears_the_answer_and_saves_the_scorecard()
    {
        var folder = Temp.Folder();
        var sessions = new SessionStore(folder);
        var session = new CallSession { Mode = SessionMode.Mock, Role = "Engineer" };
        var context = SessionContext.Build(session, new LibraryStore(Path.Combine(folder, "library.json")));
        var mic = new FakeMicrophone();
        var voice = new FakeVoice();
        var generator = new ScriptedGenerator(
            "QUESTION: Tell me about a project.",
            "FEEDBACK: Clear and concrete.\nQUESTION: Thanks, that's all.",
            "## Score: 8/10");
        var room = new MockInterviewViewModel(session, context, new MockServices(
            new MockInterviewer(generator) { Questions = 1 }, voice, mic, new FakeTranscriber("I built a compiler."),
            sessions, () => new CaptureOptions(null, true, null, new VadOptions(), CaptureLoopback: false), a => a()));
        CallSession? finished = null;
        room.Finished += s => finished = s;

        await room.StartAsync();
        Assert.Equal(MockStage.Listening, room.Stage);
        mic.Say();
        await room.FinishAnswerCommand.ExecuteAsync(null);

        Assert.Equal(["Tell me about a project.", "Clear and concrete. Thanks, that's all."], voice.Said);
        Assert.Same(session, finished);
        Assert.Equal(MockStage.Done, room.Stage);
        var saved = Assert.Single(new SessionStore(folder).LoadAll());
        Assert.Equal(SessionState.Ended, saved.State);
        Assert.Equal("## Score: 8/10", saved.Notes);
        Assert.Equal(["Tell me about a project.", "I built a compiler.", "Clear and concrete."],
            saved.Transcript.Select(l => l.Text));
    }
}

sealed class FakeMicrophone : IAudioCapture
{
    public event Action<SpeechSegment, Speaker>? SegmentReady;
    public event Action<Speaker, double>? LevelChanged { add { } remove { } }
    public event Action<string>? Failed { add { } remove { } }
    public string? OutputDeviceName => null;
    public bool EchoCancelled => true;
    public void Start(CaptureOptions options) { }
    public void Stop() { }
    public void Say() => SegmentReady?.Invoke(new SpeechSegment(new float[1600], 16000, TimeSpan.Zero, false), Speaker.You);
}

sealed class FakeVoice : IVoice
{
    public List<string> Said { get; } = [];
    public Task SpeakAsync(string text, CancellationToken ct)
    {
        Said.Add(text);
        return Task.CompletedTask;
    }
}

sealed class ScriptedGenerator(params string[] replies) : IAnswerGenerator
{
    private int _next;

    public async IAsyncEnumerable<string> StreamAsync(string instructions, IReadOnlyList<ChatMessage> input,
        [EnumeratorCancellation] CancellationToken ct)
    {
        await Task.Yield();
        yield return replies[_next++];
    }
}
