using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Writes the Markdown subset the resume writer produces (#, ## and ### headings, "- " bullets,
/// **bold**) as a minimal Word document. Failures surface as IOException.
/// </summary>
public static partial class DocxWriter
{
    private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

    public static void Write(string path, string markdown)
    {
        var body = new XElement(W + "body");
        foreach (var raw in markdown.Replace("\r", "").Split('\n'))
        {
            var line = raw.TrimEnd();
            if (line.Length == 0) continue;
            // Heading level sets the size in half-points: 32, 28, 24; headings are bold.
            var level = line.StartsWith("### ") ? 3 : line.StartsWith("## ") ? 2 : line.StartsWith("# ") ? 1 : 0;
            var bullet = level == 0 && (line.StartsWith("- ") || line.StartsWith("* "));
            var text = level > 0 ? line[(level + 1)..] : bullet ? "• " + line[2..] : line;

            var paragraph = new XElement(W + "p");
            if (bullet) paragraph.Add(new XElement(W + "pPr", new XElement(W + "ind", new XAttribute(W + "left", 360))));
            // Splitting on **...** alternates plain and bold runs.
            var parts = Bold().Split(text);
            for (var i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0) continue;
                var props = new XElement(W + "rPr");
                if (level > 0 || i % 2 == 1) props.Add(new XElement(W + "b"));
                if (level > 0) props.Add(new XElement(W + "sz", new XAttribute(W + "val", 36 - 4 * level)));
                paragraph.Add(new XElement(W + "r", props,
                    new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), parts[i])));
            }
            body.Add(paragraph);
        }

        try
        {
            using var file = File.Create(path);
            using var zip = new ZipArchive(file, ZipArchiveMode.Create);
            Add(zip, "[Content_Types].xml", new XElement(Types + "Types",
                new XElement(Types + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
                new XElement(Types + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
                new XElement(Types + "Override", new XAttribute("PartName", "/word/document.xml"),
                    new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml"))));
            Add(zip, "_rels/.rels", new XElement(Rels + "Relationships",
                new XElement(Rels + "Relationship", new XAttribute("Id", "rId1"), new XAttribute("Target", "word/document.xml"),
                    new XAttribute("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument"))));
            Add(zip, "word/document.xml", new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W), body));
        }
        catch (UnauthorizedAccessException e)
        {
            throw new IOException(e.Message, e);
        }
    }

    private static readonly XNamespace Types = "http://schemas.openxmlformats.org/package/2006/content-types";
    private static readonly XNamespace Rels = "http://schemas.openxmlformats.org/package/2006/relationships";

    private static void Add(ZipArchive zip, string name, XElement root)
    {
        using var stream = zip.CreateEntry(name).Open();
        new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), root).Save(stream);
    }

    [GeneratedRegex(@"\*\*(.+?)\*\*")]
    private static partial Regex Bold();
}
