using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Library;
using Peekaboo.Core.OpenAI;
using Peekaboo.Core.Realtime;
using Peekaboo.Core.Sessions;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;

namespace Peekaboo.Desktop;

/// <summary>
/// Opens a mock interview session in the practice window: the live voice room when the live
/// interviewer is on and the account has a live voice model, else (or when the live call can't
/// start) the room that asks one question at a time.
/// </summary>
public static class MockLauncher
{
    public static void Open(CallSession session, MainViewModel vm, LibraryStore library, SessionStore sessions,
        Action<Action> ui, Action<CallSession> done)
    {
        var client = vm.CreateClient();
        var generator = vm.CreateGenerator();
        if (client is null || generator is null)
        {
            vm.ShowError("Add your OpenAI API key in Settings to start.");
            vm.OpenSettingsCommand.Execute(null);
            return;
        }
        var context = SessionContext.Build(session, library);
        var microphone = new AudioCaptureService();
        // The rooms hear only the microphone. The output device is the echo to cancel.
        CaptureOptions Options()
        {
            var s = vm.Settings;
            return new CaptureOptions(s.LoopbackDeviceId, true, s.MicrophoneDeviceId,
                new VadOptions { EndSilenceMs = s.PauseMs, SpeechMarginDb = s.SpeechMarginDb },
                EchoCancellation: true, CaptureLoopback: false);
        }

        MockInterviewViewModel TurnRoom()
        {
            var room = new MockInterviewViewModel(session, context, new MockServices(
                new MockInterviewer(generator),
                new InterviewerVoice(client, () =>
                    ModelCatalog.SpeechModels(vm.Models).FirstOrDefault()?.Id ?? ModelCatalog.DefaultSpeechModel),
                microphone,
                new OpenAiSpeechTranscriber(client, () => vm.Settings.TranscriptionModel, () => context.Language),
                sessions, Options, ui));
            room.Finished += done;
            return room;
        }

        var key = vm.Settings.EffectiveApiKey();
        var model = vm.Settings.LiveInterviewer ? ModelCatalog.PickLiveVoiceModel(vm.Models) : null;
        LiveAudioPlayer? player = null;
        IPracticeRoom current;
        Func<ValueTask> dispose;
        PracticeWindow window;
        var closed = false;
        if (model is null)
        {
            var turns = TurnRoom();
            (current, dispose) = (turns, turns.DisposeAsync);
            window = new PracticeWindow(current);
        }
        else
        {
            player = new LiveAudioPlayer(vm.Settings.LoopbackDeviceId);
            var live = new LiveMockViewModel(session, context, new LiveMockServices(
                () => new LiveVoiceSession(new OpenAiRealtimeConnector(key)), model,
                new MockInterviewer(generator), microphone, player, sessions, Options, ui));
            live.Finished += done;
            (current, dispose) = (live, live.DisposeAsync);
            window = new PracticeWindow(live);
            // The call could not start: carry on in the turn-based room, as if Start was pressed
            // there. Queued, so the live room's Start has returned before it is disposed.
            live.Unavailable += message => ui(async () =>
            {
                // Closed meanwhile: the practice is over, no second room starts behind it.
                if (closed) return;
                var turns = TurnRoom();
                (current, dispose) = (turns, turns.DisposeAsync);
                window.DataContext = turns;
                var dropped = live.DisposeAsync();
                _ = turns.StartAsync();
                turns.Error = "The live interviewer isn't available (" + message + "). Asking one question at a time instead.";
                await dropped;
            });
            live.Prepare();
        }

        // Closing the window ends the practice (the scorecard is still written), then lets go of
        // the devices.
        window.Closed += async (_, _) =>
        {
            closed = true;
            try
            {
                await current.EndAsync();
                // An End pressed before closing may still be writing the scorecard.
                while (current.Stage == MockStage.Scoring) await Task.Delay(200);
            }
            catch (Exception ex) { App.Log("mock", "ending the practice failed: " + ex.Message); }
            try { await dispose(); }
            catch (Exception ex) { App.Log("mock", "closing the practice failed: " + ex.Message); }
            microphone.Dispose();
            player?.Dispose();
        };
        window.Show();
    }
}
