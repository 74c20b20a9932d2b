/*
 * Runs the page reader and the job posting reader against a local HttpListener. The listener
 * serves a job posting, a plain page, and a variant of the posting with a single location; every
 * other path gets a 404. The tests check title decoding, JSON-LD job extraction, readable text,
 * the 404 error, and which text counts as a URL. Each test instance starts its own listener on a
 * free loopback port and closes it in Dispose.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Peekaboo.Core.Interview;
using Peekaboo.Core.Sessions;
using Peekaboo.Core.Web;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class WebPageReaderTests : IDisposable
{
    private const string Posting = """
        <html><head><title>Backend Engineer &amp; Mentor | Acme</title>
        <script type="application/ld+json">{"@context":"https://schema.org","@graph":[{"@type":"WebSite","name":"Jobs"},
          {"@type":"JobPosting","title":"Backend Engineer","hiringOrganization":{"@type":"Organization","name":"Acme"},
           "jobLocation":[{"@type":"Place","address":{"addressLocality":"Berlin","addressCountry":"DE"}}],
           "description":"&lt;p&gt;Build &lt;b class=&quot;x&quot;&gt;APIs&lt;/b&gt;.&lt;/p&gt;"}]}</script></head>
        <body><nav>Home Jobs</nav><h1>Backend Engineer</h1><p>Build APIs.</p></body></html>
        """;

    /// <summary>
    /// The plain page has entities, a run of spaces, and header, style and script content that must
    /// not show up in the text.
    /// </summary>
    private const string Plain = """
        <html><head><title> Notes </title><style>p { color: red }</style></head>
        <body><header>Menu</header><p>Caf&eacute;   meeting</p>
        <script>var x = 1;</script><p>at&nbsp;noon</p></body></html>
        """;

    private readonly HttpListener _server = new();
    private readonly string _root;

    public WebPageReaderTests()
    {
        // A local stand-in for the job board: serves the two pages above and 404 for anything else.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        // Binding to port 0 lets the system choose a free port. That port is released and then
        // registered as the HttpListener prefix.
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _root = $"http://127.0.0.1:{port}/";
        _server.Prefixes.Add(_root);
        _server.Start();
        _ = ServeAsync();
    }

    private async Task ServeAsync()
    {
        while (_server.IsListening)
        {
            HttpListenerContext context;
            // GetContextAsync throws once Dispose closes the listener, and returning here ends the
            // serving loop.
            try { context = await _server.GetContextAsync(); } catch { return; }
            string? page = context.Request.Url!.AbsolutePath switch { "/job" => Posting, "/plain" => Plain,
                "/one-place" => Posting.Replace("[{\"@type\":\"Place\"", "{\"@type\":\"Place\"").Replace("}}],", "}},"), _ => null };
            context.Response.StatusCode = page == null ? 404 : 200;
            context.Response.ContentType = "text/html; charset=utf-8";
            byte[] body = Encoding.UTF8.GetBytes(page ?? "not here");
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }

    public void Dispose() => _server.Close();

    private Task<WebPage> Read(string path) => new WebPageReader(new HttpClient()).ReadAsync(new Uri(_root + path));

    [Fact]
    public async Task A_posting_page_yields_its_JSON_LD_job()
    {
        WebPage page = await Read("job");

        // The entity in the title is decoded, so "&amp;" becomes "&".
        Assert.Equal("Backend Engineer & Mentor | Acme", page.Title);
        Assert.Equal(new JobPostingData("Backend Engineer", "Acme", "Berlin, DE", "Build APIs."), page.Job);
        // The heading and paragraph are kept and the nav is left out.
        Assert.Equal("Backend Engineer Build APIs.", page.Text);
        Assert.Equal("Berlin, DE", (await Read("one-place")).Job!.Location);
    }

    [Fact]
    public async Task A_plain_page_yields_readable_text_and_no_job()
    {
        WebPage page = await Read("plain");

        Assert.Equal("Notes", page.Title);
        // The entities are decoded, the spaces are collapsed to one, and header, style and script
        // text is left out.
        Assert.Equal("Café meeting at noon", page.Text);
        Assert.Null(page.Job);
    }

    [Fact]
    public async Task A_missing_page_is_a_WebPageException()
    {
        var e = await Assert.ThrowsAsync<WebPageException>(() => Read("gone"));
        // The exception message includes the HTTP status.
        Assert.Contains("404", e.Message);
    }

    [Theory]
    [InlineData("https://jobs.example.com/123", true)]
    [InlineData("Senior engineer at https://jobs.example.com/123", false)]
    [InlineData("ftp://example.com/file", false)]
    public void Only_a_bare_http_link_is_a_url(string text, bool isUrl) =>
        Assert.Equal(isUrl, WebPageReader.TryParseUrl(text, out _));

    [Fact]
    public async Task JobPostingReader_fills_the_session_from_a_link()
    {
        // The fake model's JSON becomes the details. The fourth field is the host of the link.
        var model = new FakeGenerator("""{"company":"Acme","role":"Backend Engineer","description":"Build APIs."}""");
        var reader = new JobPostingReader(new WebPageReader(new HttpClient()), model);

        JobDetails details = await reader.ReadAsync(_root + "job", SessionMode.Interview);

        Assert.Equal(new JobDetails("Acme", "Backend Engineer", "Build APIs.", "127.0.0.1"), details);
        // The prompt sent to the model already names the hiring company found in the page's
        // JSON-LD.
        Assert.Contains("- hiring company: Acme", model.Calls[0].Input[0].Content);
    }
}
