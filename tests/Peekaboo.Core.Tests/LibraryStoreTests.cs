/*
 * Tests LibraryStore against a JSON file in a fresh temp folder. Changes must persist across a new
 * store opened on the same path, and the Changed event must fire once per change. A damaged file
 * must set LoadWarning and be copied aside, and a legacy resume may be adopted only into a new
 * library.
 */
using Peekaboo.Core.Library;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class LibraryStoreTests
{
    [Fact]
    public void Add_update_remove_survive_a_reload()
    {
        var path = LibraryStore.DefaultPath(Temp.Folder());
        var store = new LibraryStore(path);
        // Counts Changed events: two adds, one update and one remove should give 4.
        var changes = 0;
        store.Changed += () => changes++;

        var resume = store.Add(LibraryKind.Resume, "CV", "old text");
        var doc = store.Add(LibraryKind.Document, "Notes", "a b", "notes.txt");
        store.Update(doc.Id, "Notes 2", "one two three");
        store.Remove(resume.Id);

        // A second store on the same path reads only what was written to disk.
        var reloaded = new LibraryStore(path);
        Assert.Empty(reloaded.Of(LibraryKind.Resume));
        var item = Assert.Single(reloaded.Of(LibraryKind.Document));
        // "one two three" counts as 3 words, and the file name given to Add is kept through the
        // update.
        Assert.Equal(("Notes 2", "one two three", 3, "notes.txt"), (item.Name, item.Text, item.Words, item.FileName));
        Assert.Null(reloaded.LoadWarning);
        Assert.Equal(4, changes);
        // Updating an id that has been removed throws KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => reloaded.Update(resume.Id, "x", "y"));
    }

    [Fact]
    public void Damaged_file_gives_a_warning_and_is_kept_aside()
    {
        var path = LibraryStore.DefaultPath(Temp.Folder());
        File.WriteAllText(path, "{ not json");

        var store = new LibraryStore(path);
        store.AdoptLegacyResume("old resume");

        Assert.NotNull(store.LoadWarning);
        Assert.Empty(store.Of(LibraryKind.Resume));
        // The unreadable original is kept byte for byte beside the library file with ".corrupt"
        // added to its name.
        Assert.Equal("{ not json", File.ReadAllText(path + ".corrupt"));
    }

    [Fact]
    public void Legacy_resume_is_adopted_only_into_a_new_library()
    {
        var path = LibraryStore.DefaultPath(Temp.Folder());
        new LibraryStore(path).AdoptLegacyResume("my resume");
        // A second adoption finds a library that already exists, so the resume is not added twice.
        new LibraryStore(path).AdoptLegacyResume("my resume");

        Assert.Equal("my resume", Assert.Single(new LibraryStore(path).Of(LibraryKind.Resume)).Text);
    }
}
