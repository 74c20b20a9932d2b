/*
 * Writes a Word file and imports it through the library page's ImportCommand, with PickFile
 * standing in for the file dialog. The stored item takes its name from the file name without the
 * extension. Markdown heading and bold marks are stripped and the list dash becomes "•". The
 * page's item list and editor show the new item.
 */
using Peekaboo.Core.Library;
using Peekaboo.Core.Tests;
using Peekaboo.Desktop.Services;
using Peekaboo.Desktop.ViewModels;
using Xunit;

namespace Peekaboo.Desktop.Tests;

public sealed class LibraryTests
{
    [Fact]
    public void A_word_file_from_the_resume_studio_imports_into_the_library()
    {
        var folder = Temp.Folder();
        var file = Path.Combine(folder, "Jane Doe.docx");
        DocxWriter.Write(file, "# Jane Doe\n\n- Built **Peekaboo** in C#\nLondon");
        var page = new LibraryPageViewModel(new LibraryStore(Path.Combine(folder, "library.json")), LibraryKind.Resume)
        {
            PickFile = () => file,
        };

        page.ImportCommand.Execute(null);

        Assert.Null(page.Error);
        var item = Assert.Single(new LibraryStore(Path.Combine(folder, "library.json")).Of(LibraryKind.Resume));
        Assert.Equal(("Jane Doe", "Jane Doe.docx"), (item.Name, item.FileName));
        Assert.Equal("Jane Doe\n• Built Peekaboo in C#\nLondon", item.Text);
        Assert.Equal(item.Id, Assert.Single(page.Items).Id);
        Assert.Equal(item.Text, page.EditText);
    }
}
