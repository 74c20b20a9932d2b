using NAudio.CoreAudioApi;
using NAudio.Wave;
using Peekaboo.Core.Audio;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// WASAPI capture: loopback of an output device (the interviewer) and, optionally, the microphone
/// (you). Each source runs through its own <see cref="SpeechPipeline"/>; events fire on the capture
/// threads.
/// </summary>
public sealed class AudioCaptureService : IAudioCapture, IDisposable
{
    private readonly object _gate = new();
    private readonly List<Source> _sources = [];

    public event Action<SpeechSegment, Speaker>? SegmentReady;
    public event Action<Speaker, double>? LevelChanged;
    public event Action<string>? Failed;

    public string? OutputDeviceName { get; private set; }
    public bool EchoCancelled { get; private set; }

    public void Start(CaptureOptions options)
    {
        lock (_gate)
        {
            StopSources();
            try
            {
                var output = AudioDevices.Resolve(options.LoopbackDeviceId, DataFlow.Render);
                OutputDeviceName = output.FriendlyName;
                try
                {
                    if (options.CaptureLoopback)
                        Open(Speaker.Interviewer, options, output, b => b.WithLoopbackCapture());
                    if (options.CaptureMicrophone)
                        OpenMicrophone(options, output);
                }
                // Without loopback the output is only the echo reference, and no source owns it.
                finally { if (!options.CaptureLoopback) output.Dispose(); }
            }
            catch
            {
                StopSources();
                throw;
            }
        }
    }

    private void OpenMicrophone(CaptureOptions options, MMDevice output)
    {
        if (options.EchoCancellation)
        {
            // The output being played is the echo to remove. Endpoints (or Windows before 11 22H2)
            // without control over that reference refuse at start; the plain microphone is used then.
            try
            {
                Open(Speaker.You, options, AudioDevices.Resolve(options.MicrophoneDeviceId, DataFlow.Capture),
                    b => b.WithCommunicationsMode().WithEchoCancellationReferenceEndpoint(output));
                EchoCancelled = true;
                return;
            }
            catch (NotSupportedException)
            {
                Close(_sources[^1]);
                _sources.RemoveAt(_sources.Count - 1);
            }
        }
        Open(Speaker.You, options, AudioDevices.Resolve(options.MicrophoneDeviceId, DataFlow.Capture), b => b);
    }

    private void Open(Speaker speaker, CaptureOptions options, MMDevice device,
        Func<WasapiRecorderBuilder, WasapiRecorderBuilder> configure)
    {
        // Listed first, so a failure below still closes the device.
        var source = new Source(speaker, device);
        _sources.Add(source);
        var recorder = source.Recorder = configure(new WasapiRecorderBuilder().WithDevice(device)).Build();
        var pipeline = source.Pipeline = new SpeechPipeline(speaker, ToPcm(recorder.WaveFormat), options.Vad);
        pipeline.Observer = options.Observe?.Invoke(speaker, pipeline.SampleRate);
        recorder.DataAvailable += (data, _, _, _) => OnData(source, data);
        // Read now: a device that went away may no longer give its name.
        var name = device.FriendlyName;
        recorder.RecordingStopped += (_, e) =>
        {
            // A stop we asked for has no exception; anything else means the device went away.
            if (e.Exception is { } ex && !source.Stopped)
                Failed?.Invoke($"Audio capture stopped ({name}): {ex.Message}");
        };
        recorder.StartRecording();
    }

    private void OnData(Source source, ReadOnlySpan<byte> data)
    {
        IReadOnlyList<SpeechSegment> segments;
        double level;
        lock (source)
        {
            if (source.Stopped) return;
            segments = source.Pipeline!.Push(data);
            level = source.Pipeline.LevelDb;
        }
        var speaker = source.Speaker;
        foreach (var segment in segments) SegmentReady?.Invoke(segment, speaker);
        // The meters need a few updates a second, not one per 10 ms packet.
        var now = Environment.TickCount64;
        if (now - source.LevelAt < LevelIntervalMs) return;
        source.LevelAt = now;
        LevelChanged?.Invoke(speaker, level);
    }

    private const long LevelIntervalMs = 50;

    /// <summary>Stops all sources and hands on the speech each one was still in. Safe to repeat.</summary>
    public void Stop()
    {
        lock (_gate) StopSources();
    }

    private void StopSources()
    {
        foreach (var source in _sources)
        {
            Close(source);
            SpeechSegment? last;
            lock (source) last = source.Pipeline?.Flush();
            if (last is not null) SegmentReady?.Invoke(last, source.Speaker);
        }
        _sources.Clear();
        EchoCancelled = false;
    }

    private static void Close(Source source)
    {
        lock (source) source.Stopped = true;
        // Disposing waits for the capture thread, so no buffer arrives after this.
        try { source.Recorder?.Dispose(); }
        catch (Exception) { /* Device lost. */ }
        source.Device.Dispose();
    }

    private static PcmFormat ToPcm(WaveFormat format)
    {
        var isFloat = format.Encoding == WaveFormatEncoding.IeeeFloat
            || format is WaveFormatExtensible { SubFormat: var sub } && sub == AudioMediaSubtypes.MEDIASUBTYPE_IEEE_FLOAT;
        return new PcmFormat(format.SampleRate, format.Channels, format.BitsPerSample, isFloat);
    }

    public void Dispose() => Stop();

    private sealed class Source(Speaker speaker, MMDevice device)
    {
        public Speaker Speaker { get; } = speaker;
        public MMDevice Device { get; } = device;
        public WasapiRecorder? Recorder { get; set; }
        public SpeechPipeline? Pipeline { get; set; }
        public bool Stopped { get; set; }
        public long LevelAt { get; set; }
    }
}
