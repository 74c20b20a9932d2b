// Stand-ins for the practice room's devices: the microphone (raises the segments a test hands it),
// the interviewer's voice (keeps what it was asked to say) and the live room's player; for the answer
// model, which replies to each call with the next line of a script; and for the realtime service,
// whose connections a test can hold, feed and have refuse to start.
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Realtime;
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

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task A_live_room_starts_a_fresh_call_when_its_early_connection_was_dropped(bool endSeenBeforeStart)
    {
        // The room's UI work is queued, as the app's dispatcher queues it, and run when the test says.
        var queued = new ConcurrentQueue<Action>();
        var (room, service, _, _) = LiveRoom(queued.Enqueue);
        room.Prepare();
        await Until(() => service.Sockets.Count == 1);
        service.Sockets[0].Push("""{"type":"session.closed","reason":"idle"}""");
        await Until(() => !service.Voices[0].IsConnected);
        void RunQueued() { while (queued.TryDequeue(out var a)) a(); }

        // The dropped connection's end reaches the room before Start, or only once the fresh call runs.
        if (endSeenBeforeStart) RunQueued();
        await room.StartAsync();
        RunQueued();

        Assert.Equal((MockStage.Speaking, null, 2), (room.Stage, room.Error, service.Sockets.Count));
        await room.DisposeAsync();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Ending_a_live_room_while_it_connects_starts_no_call_behind_it(bool early)
    {
        var (room, service, mic, store) = LiveRoom(a => a());
        // Early: the connection from Prepare never opens. Else: the call never confirms its start.
        var never = new TaskCompletionSource();
        if (early) { service.FirstOpens = never.Task; room.Prepare(); }
        else service.Answer = false;

        var starting = room.StartAsync();
        if (!early) await Until(() => service.Sockets.Count == 1 && mic.Running);
        await room.EndAsync();
        await starting;

        Assert.Equal((MockStage.Done, null, false), (room.Stage, room.Error, mic.Running));
        Assert.Equal(early ? 0 : 1, service.Sockets.Count);
        Assert.Equal(SessionState.Ended, Assert.Single(store.LoadAll()).State);
        await room.DisposeAsync();
    }

    [Fact]
    public async Task Disposing_a_live_room_while_it_connects_leaves_the_devices_stopped()
    {
        var (room, service, mic, _) = LiveRoom(a => a());
        service.Answer = false;
        // The microphone opens only after the room has been disposed.
        using var open = new ManualResetEventSlim();
        mic.Gate = open;

        var starting = room.StartAsync();
        await Until(() => service.Sockets.Count == 1);
        await room.DisposeAsync();
        open.Set();
        await starting;
        await Until(() => mic.Starts == 1);

        Assert.False(mic.Running);
    }

    [Fact]
    public async Task A_live_room_gives_the_candidate_the_turn_once_the_interviewer_falls_silent()
    {
        var (room, service, _, _) = LiveRoom(a => a());
        await room.StartAsync();
        Assert.Equal(MockStage.Speaking, room.Stage);

        // Two loud 16-bit samples, and then no more audio.
        service.Sockets[0].Push("""{"type":"session.output_audio.delta","delta":"ECcQJw=="}""");
        await Until(() => room.Stage == MockStage.Listening);
        await room.DisposeAsync();
    }

    private static (LiveMockViewModel, LiveService, FakeMicrophone, SessionStore) LiveRoom(Action<Action> ui)
    {
        var store = new SessionStore(Temp.Folder());
        var service = new LiveService();
        var mic = new FakeMicrophone();
        var room = new LiveMockViewModel(new CallSession { Mode = SessionMode.Mock, Role = "Engineer" },
            new InterviewContext { Role = "Engineer" }, new LiveMockServices(service.NewSession, "gpt-live-1.1",
                new MockInterviewer(new ScriptedGenerator()), mic, new FakePlayer(), store,
                () => new CaptureOptions(null, true, null, new VadOptions(), CaptureLoopback: false), ui));
        return (room, service, mic, store);
    }

    private static async Task Until(Func<bool> done)
    {
        for (var i = 0; i < 250 && !done(); i++) await Task.Delay(20);
        Assert.True(done());
    }
}

sealed class FakeMicrophone : IAudioCapture
{
    public event Action<SpeechSegment, Speaker>? SegmentReady;
    public event Action<Speaker, double>? LevelChanged { add { } remove { } }
    public event Action<string>? Failed { add { } remove { } }
    public string? OutputDeviceName => null;
    public bool EchoCancelled => true;
    public bool Running { get; private set; }
    public int Starts { get; private set; }
    /// <summary>When set, Start waits for it, as a slow device would.</summary>
    public ManualResetEventSlim? Gate { get; set; }
    public void Start(CaptureOptions options)
    {
        Gate?.Wait();
        Running = true;
        Starts++;
    }
    public void Stop() => Running = false;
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

sealed class FakePlayer : ILivePlayer
{
    public void Start() { }
    public void Write(byte[] pcm) { }
    public void Stop() { }
    public void Dispose() { }
}

/// <summary>
/// Stand-in for the realtime service, a scripted socket per connection. The first connection waits for
/// FirstOpens; session.start is answered as started unless Answer is off; session.close is confirmed.
/// </summary>
sealed class LiveService : IRealtimeConnector
{
    public List<LiveVoiceSession> Voices { get; } = [];
    public List<ScriptedService> Sockets { get; } = [];
    public Task FirstOpens { get; set; } = Task.CompletedTask;
    public bool Answer { get; set; } = true;
    private int _connects;

    public LiveVoiceSession NewSession()
    {
        var voice = new LiveVoiceSession(this);
        Voices.Add(voice);
        return voice;
    }

    public async Task<IRealtimeSocket> ConnectAsync(string path, CancellationToken ct)
    {
        if (Interlocked.Increment(ref _connects) == 1) await FirstOpens.WaitAsync(ct);
        var socket = new ScriptedService(Reply);
        lock (Sockets) Sockets.Add(socket);
        return socket;
    }

    private string[] Reply(string json) =>
        json.Contains("\"session.start\"") && Answer ? ["""{"type":"session.started","session":{"id":"s1"}}"""]
        : json.Contains("\"session.close\"") ? ["""{"type":"session.closed"}"""] : [];
}
