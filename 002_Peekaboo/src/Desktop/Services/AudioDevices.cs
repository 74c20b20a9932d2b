using NAudio.CoreAudioApi;

namespace Peekaboo.Desktop.Services;

/// <summary>The active output and microphone endpoints, for the settings lists and for capture/playback by id.</summary>
public static class AudioDevices
{
    public static IReadOnlyList<AudioDevice> Outputs() => List(DataFlow.Render);

    public static IReadOnlyList<AudioDevice> Microphones() => List(DataFlow.Capture);

    /// <summary>The endpoint with this id; the default one for null or an id that is no longer there.</summary>
    public static MMDevice Resolve(string? id, DataFlow flow)
    {
        using var enumerator = new MMDeviceEnumerator();
        if (id is not null)
        {
            // A device that was unplugged or disabled since it was chosen falls back to the default.
            try
            {
                var device = enumerator.GetDevice(id);
                if (device.DataFlow == flow && device.State == DeviceState.Active) return device;
                device.Dispose();
            }
            catch (Exception) { /* No such device any more. */ }
        }
        return enumerator.GetDefaultAudioEndpoint(flow, Role.Multimedia);
    }

    private static IReadOnlyList<AudioDevice> List(DataFlow flow)
    {
        using var enumerator = new MMDeviceEnumerator();
        string? defaultId = null;
        if (enumerator.TryGetDefaultAudioEndpoint(flow, Role.Multimedia, out var standard))
            using (standard) defaultId = standard.ID;
        var devices = new List<AudioDevice>();
        foreach (var device in enumerator.EnumerateAudioEndPoints(flow, DeviceState.Active))
        {
            using (device) devices.Add(new AudioDevice(device.ID, device.FriendlyName));
        }
        // The default device comes first: the settings page falls back to the first one listed.
        return devices.OrderBy(d => d.Id != defaultId).ToList();
    }
}
