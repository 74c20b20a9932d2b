/*
 * Checks the audio and image calls. Transcription uploads the speech segment as a WAV in a
 * multipart form. Speech posts JSON and returns the raw bytes of the reply. Image editing uploads
 * the photo as multipart and decodes the base64 picture it gets back. The body asserts search the
 * recorded multipart text for part headers and field values.
 */
using System.Net;
using System.Text.Json.Nodes;
using Peekaboo.Core.Audio;
using Peekaboo.Core.Interview;
using Xunit;

namespace Peekaboo.Core.Tests;

public sealed class OpenAiMediaTests
{
    [Fact]
    public async Task Speech_segment_is_sent_as_multipart_wav_and_the_text_comes_back_trimmed()
    {
        var api = new FakeHandler((_, _) => FakeHandler.Reply(HttpStatusCode.OK, """{"text":"  Why Acme? "}"""));
        // The model and the language are read through delegates. The language "auto" leads to no
        // language field being sent.
        var transcriber = new OpenAiSpeechTranscriber(api.Client(), () => "gpt-transcribe", () => "auto");

        // 1600 samples at 16000 Hz is a tenth of a second of silence. "Acme" goes in as the prompt
        // field.
        var text = await transcriber.TranscribeAsync(new SpeechSegment(new float[1600], 16000, TimeSpan.Zero, false), "Acme", CancellationToken.None);

        Assert.Equal("Why Acme?", text);
        var (request, body) = api.Sent[0];
        Assert.Equal("http://127.0.0.1:9/v1/audio/transcriptions", request.RequestUri!.ToString());
        Assert.Equal("multipart/form-data", request.Content!.Headers.ContentType!.MediaType);
        Assert.Contains("Content-Type: audio/wav\r\nContent-Disposition: form-data; name=file; filename=speech.wav", body);
        // "RIFF" in the body shows that the samples were encoded as a WAV file before upload.
        Assert.Contains("RIFF", body);
        Assert.Contains("name=model\r\n\r\ngpt-transcribe\r\n", body);
        Assert.Contains("name=prompt\r\n\r\nAcme\r\n", body);
        Assert.DoesNotContain("name=language", body);
    }

    [Fact]
    public async Task Speech_is_asked_for_as_wav_with_instructions_and_the_bytes_come_back()
    {
        // Two samples at 24000 Hz make a small but real WAV, so byte equality proves the reply
        // bytes come back unchanged.
        byte[] wav = WavEncoder.EncodePcm16([0.5f, -0.5f], 24000);
        var api = new FakeHandler((_, _) => new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(wav) });

        byte[] audio = await api.Client().SpeakAsync("Why Acme?", "gpt-4o-mini-tts", "coral", "Speak warmly.");

        Assert.Equal(wav, audio);
        Assert.Equal("http://127.0.0.1:9/v1/audio/speech", api.Sent[0].Request.RequestUri!.ToString());
        // The request JSON is compared as exact text, so both the field order and response_format
        // "wav" are fixed.
        Assert.Equal("""{"model":"gpt-4o-mini-tts","input":"Why Acme?","voice":"coral","response_format":"wav","instructions":"Speak warmly."}""",
            api.Sent[0].Body);
    }

    [Fact]
    public async Task Headshot_photo_is_sent_for_editing_and_the_b64_picture_is_decoded()
    {
        byte[] png = [0x89, (byte)'P', (byte)'N', (byte)'G'];
        var api = new FakeHandler((_, _) => FakeHandler.Reply(HttpStatusCode.OK,
            $$"""{"data":[{"b64_json":"{{Convert.ToBase64String(png)}}"}]}"""));

        // The "Outdoor" style with no extra text yields a prompt containing the green park phrase
        // that is checked below.
        byte[] picture = await api.Client().EditImageAsync([1, 2], "me.png", HeadshotStyles.Prompt("Outdoor", ""), "gpt-image-1", "1024x1024");

        Assert.Equal(png, picture);
        var (request, body) = api.Sent[0];
        Assert.Equal("http://127.0.0.1:9/v1/images/edits", request.RequestUri!.ToString());
        Assert.Contains("Content-Type: image/png\r\nContent-Disposition: form-data; name=image; filename=me.png", body);
        Assert.Contains("name=model\r\n\r\ngpt-image-1\r\n", body);
        Assert.Contains("name=size\r\n\r\n1024x1024\r\n", body);
        Assert.Contains("softly blurred green park", body);
    }
}
