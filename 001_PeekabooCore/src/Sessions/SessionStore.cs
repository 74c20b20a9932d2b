using System.Text.Json;
using System.Text.Json.Serialization;

namespace Peekaboo.Core.Sessions;

/// <summary>
/// Sessions as JSON documents: enum values as text, temp-file-then-move saves, and serial access.
///
/// A deletion can land while a save of the same session is waiting for the lock: saving after
/// deleting would recreate the file. Remembering what was deleted this run is what closes that.
/// </summary>
public sealed class SessionStore
{
    internal static readonly JsonSerializerOptions Json = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() },
    };

    private readonly object _gate = new();
    /// <summary>
    /// Ordinal because ids are compared as file names.
    /// </summary>
    private readonly HashSet<string> _deleted = new(StringComparer.Ordinal);

    public SessionStore(string folder)
    {
        Folder = folder;
        Unreadable = [];
    }

    public string Folder { get; }

    /// <summary>File names that were on disk but could not be read this run.</summary>
    public IReadOnlyList<string> Unreadable { get; private set; }

    public static string DefaultFolder(string dataFolder) => Path.Combine(dataFolder, "sessions");

    /// <summary>
    /// A meeting still marked <see cref="SessionState.Live"/> was running when the process
    /// that owned it went away, and nothing else ever closes it. This marks every such record
    /// ended and gives it an <see cref="CallSession.EndedAt"/>: its last transcript line, else
    /// its start, else its creation time.
    /// </summary>
    public int CloseInterrupted()
    {
        var closed = 0;

        // Saves a closed record only once it is read back as live, so running this again finds
        // nothing more.
        foreach (var session in LoadAll().Where(s => s.State == SessionState.Live))
        {
            session.State = SessionState.Ended;
            // An end time already present is kept.
            session.EndedAt ??= session.Transcript.LastOrDefault()?.At ?? session.StartedAt ?? session.CreatedAt;
            Save(session);
            closed++;
        }

        return closed;
    }

    /// <summary>Everything on disk, newest first. Damaged files are skipped and named in <see cref="Unreadable"/>.</summary>
    public List<CallSession> LoadAll()
    {
        var sessions = new List<CallSession>();
        var broken = new List<string>();

        // No folder yet means no sessions; Unreadable keeps what the last load found.
        if (!Directory.Exists(Folder)) return sessions;

        foreach (var file in Directory.EnumerateFiles(Folder, "*.json"))
        {
            try
            {
                var s = JsonSerializer.Deserialize<CallSession>(File.ReadAllText(file), Json);
                // A record with no id has no file name to save it under, so it is counted as
                // damaged.
                if (s is null || string.IsNullOrWhiteSpace(s.Id)) throw new JsonException("empty");
                sessions.Add(s);
            }
            catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException or NotSupportedException)
            {
                // One bad file does not stop the rest from loading.
                broken.Add(Path.GetFileName(file));
            }
        }

        Unreadable = broken;
        return sessions.OrderByDescending(s => s.CreatedAt).ToList();
    }

    /// <summary>Write a session. Atomic: a crash mid-save leaves the previous version intact.</summary>
    public void Save(CallSession session)
    {
        ArgumentNullException.ThrowIfNull(session);
        // Serialised outside the lock so a slow serialisation does not hold up other saves or
        // deletes.
        var json = JsonSerializer.Serialize(Sanitized(session), Json);

        lock (_gate)
        {
            // A session deleted this run is never written again, even from a save already waiting.
            if (_deleted.Contains(session.Id)) return;

            Directory.CreateDirectory(Folder);
            var final = PathFor(session.Id);
            var temp = final + ".tmp";
            File.WriteAllText(temp, json);
            // The move replaces the old file in one step, so readers see the old or the new
            // version, never half of one.
            File.Move(temp, final, overwrite: true);
        }
    }

    public void Delete(string id)
    {
        lock (_gate)
        {
            // Remembered before the file is judged, so a save queued for this id — already
            // serialised, waiting on the lock — goes back through the check above and stops.
            _deleted.Add(id);

            var file = PathFor(id);
            if (File.Exists(file)) File.Delete(file);
        }
    }

    private string PathFor(string id)
    {
        // Ids limited to 1–64 ASCII letters, digits, hyphens and underscores, so an id cannot
        // reach outside the folder; an empty id throws.
        if (id.Length is 0 or > 64 || id.Any(c => !(char.IsAsciiLetterOrDigit(c) || c is '-' or '_')))
            throw new ArgumentException("Not a session id.", nameof(id));
        return Path.Combine(Folder, id + ".json");
    }

    /// <summary>
    /// Honour the user's "don't save the transcript" choice: an ended session that should not
    /// keep it is written without its transcript, answers and chat. A session that has not
    /// ended is written whole.
    /// </summary>
    private static CallSession Sanitized(CallSession s)
    {
        // Only ended sessions are stripped, so a live session saved midway keeps its transcript
        // until it closes.
        if (s.SaveTranscript || s.State != SessionState.Ended) return s;
        // Copied rather than cleared so the session in memory keeps its content.
        var copy = s.ShallowCopy();
        copy.Transcript = [];
        copy.Answers = [];
        copy.Chat = [];
        return copy;
    }
}
