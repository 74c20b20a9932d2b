using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using UglyToad.PdfPig;

namespace Peekaboo.Desktop.Services;

/// <summary>
/// Reads the text of a resume or document file: plain text and Markdown as they are, Word files
/// from word/document.xml, PDFs through PdfPig. Every failure surfaces as one of the exceptions
/// the import paths catch: IOException, InvalidDataException, NotSupportedException or
/// UnauthorizedAccessException.
/// </summary>
public static class ResumeLoader
{
    private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

    public static string Load(string path)
    {
        return (Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".txt" or ".md" => File.ReadAllText(path),
            ".docx" => ReadDocx(path),
            ".pdf" => ReadPdf(path),
            var other => throw new NotSupportedException(
                $"Peekaboo can't read {(other.Length > 0 ? other : "that kind of")} files. Use a PDF, Word (.docx) or text file."),
        }).Trim();
    }

    // One line per paragraph; tabs and line breaks inside a paragraph are kept.
    private static string ReadDocx(string path)
    {
        try
        {
            using var zip = ZipFile.OpenRead(path);
            var entry = zip.GetEntry("word/document.xml")
                ?? throw new InvalidDataException($"{Path.GetFileName(path)} is not a Word document.");
            using var stream = entry.Open();
            var body = XDocument.Load(stream).Root?.Element(W + "body");
            var sb = new StringBuilder();
            foreach (var paragraph in body?.Descendants(W + "p") ?? [])
            {
                foreach (var node in paragraph.Descendants())
                {
                    if (node.Name == W + "t") sb.Append(node.Value);
                    else if (node.Name == W + "tab") sb.Append('\t');
                    else if (node.Name == W + "br" || node.Name == W + "cr") sb.Append('\n');
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }
        catch (XmlException e)
        {
            throw new InvalidDataException($"{Path.GetFileName(path)} is damaged: {e.Message}", e);
        }
    }

    private static string ReadPdf(string path)
    {
        try
        {
            using var pdf = PdfDocument.Open(path);
            return string.Join("\n\n", pdf.GetPages().Select(page =>
                UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor.ContentOrderTextExtractor.GetText(page)));
        }
        catch (Exception e) when (e is not (IOException or UnauthorizedAccessException))
        {
            // PdfPig reports damaged, encrypted and unsupported files with its own exception types.
            throw new InvalidDataException($"Couldn't read {Path.GetFileName(path)}: {e.Message}", e);
        }
    }
}
