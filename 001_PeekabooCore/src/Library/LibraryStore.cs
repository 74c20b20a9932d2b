using System.Text.Json;
using System.Text.Json.Serialization;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Core.Library;

/// <summary>A resume or document kept in the library.</summary>
public sealed record LibraryItem
{
    public string Id { get; init; } = CallSession.NewId();
    public LibraryKind Kind { get; init; }
    public string Name { get; init; } = "";
    public string Text { get; init; } = "";

    /// <summary>The file it was imported from, or the site it was read from; null when pasted.</summary>
    public string? FileName { get; init; }
    public DateTimeOffset UpdatedAt { get; init; }

    /// <summary>Spaces, tabs and line breaks split words.</summary>
    [JsonIgnore]
    public int Words => Text.Split([' ', '\n', '\r', '\t'], StringSplitOptions.RemoveEmptyEntries).Length;
}

/// <summary>
/// Resumes and documents in one JSON file. Every change is saved at once, temp-file-then-move as
/// <see cref="SessionStore"/> does, under one lock; <see cref="Changed"/> follows each change, on
/// the thread that made it.
/// </summary>
public sealed class LibraryStore
{
    private readonly object _gate = new();
    private readonly string _path;
    private readonly List<LibraryItem> _items = [];

    /// <summary>Whether the file was there when the store opened; only a new library adopts the old settings resume.</summary>
    private readonly bool _existed;

    public LibraryStore(string path)
    {
        _path = path;
        _existed = File.Exists(path);
        if (!_existed) return;

        try
        {
            _items.AddRange(JsonSerializer.Deserialize<List<LibraryItem>>(File.ReadAllText(path), SessionStore.Json) ?? []);
        }
        catch (Exception ex) when (ex is JsonException or IOException or UnauthorizedAccessException)
        {
            // The damaged file is kept beside it, so the next save does not lose what it held.
            LoadWarning = $"The library file was unreadable and has been reset ({ex.Message}).";
            try { File.Copy(path, path + ".corrupt", overwrite: true); }
            catch (Exception copy) when (copy is IOException or UnauthorizedAccessException) { }
        }
    }

    public static string DefaultPath(string dataFolder) => Path.Combine(dataFolder, "library.json");

    /// <summary>Set when the file could not be read; shown once by the app.</summary>
    public string? LoadWarning { get; }

    /// <summary>Raised after every change, from whichever thread made it.</summary>
    public event Action? Changed;

    /// <summary>Items of one kind, oldest first.</summary>
    public IReadOnlyList<LibraryItem> Of(LibraryKind kind)
    {
        lock (_gate) return _items.Where(i => i.Kind == kind).ToList();
    }

    public LibraryItem? Find(string? id)
    {
        if (id is null) return null;
        lock (_gate) return _items.FirstOrDefault(i => i.Id == id);
    }

    public LibraryItem Add(LibraryKind kind, string name, string text, string? fileName = null)
    {
        var item = new LibraryItem
        {
            Kind = kind, Name = name, Text = text, FileName = fileName, UpdatedAt = DateTimeOffset.UtcNow,
        };
        Change(items => items.Add(item));
        return item;
    }

    /// <exception cref="KeyNotFoundException">The item has been removed.</exception>
    public void Update(string id, string name, string text) => Change(items =>
    {
        var i = items.FindIndex(x => x.Id == id);
        if (i < 0) throw new KeyNotFoundException("That item is no longer in the library.");
        items[i] = items[i] with { Name = name, Text = text, UpdatedAt = DateTimeOffset.UtcNow };
    });

    public void Remove(string id) => Change(items => items.RemoveAll(x => x.Id == id));

    /// <summary>
    /// The resume that older versions kept in the settings becomes the first library resume,
    /// once: only when the library file did not exist yet.
    /// </summary>
    public void AdoptLegacyResume(string resume)
    {
        if (_existed || string.IsNullOrWhiteSpace(resume)) return;
        lock (_gate) if (_items.Any(i => i.Kind == LibraryKind.Resume)) return;
        Add(LibraryKind.Resume, "Resume", resume);
    }

    private void Change(Action<List<LibraryItem>> edit)
    {
        lock (_gate)
        {
            edit(_items);
            var folder = Path.GetDirectoryName(_path);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            var temp = _path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(_items, SessionStore.Json));
            File.Move(temp, _path, overwrite: true);
        }
        Changed?.Invoke();
    }
}
