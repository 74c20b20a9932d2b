/*
 * Wraps the OpenAI HTTP endpoints the app calls: model listing, transcription, speech synthesis,
 * image edits and streamed Responses answers. Each method builds a bearer-authenticated request
 * with NewRequest against the normalised base URI, sends it on the injected HttpClient, and turns
 * any non-success status into an OpenAiException through ToException. Streamed answers go through
 * OpenAnswerStreamAsync, which retries HTTP 400 rejections across the reasoning efforts
 * ModelCatalog lists. It records the accepted effort in a static dictionary shared by every
 * instance. ReadEvent then decodes each SseReader event into a text delta or a stop signal.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Runtime.CompilerServices;

namespace Peekaboo.Core.OpenAI;

/// <summary>
/// A thin OpenAI client for the API surface this app uses: models, both speech directions,
/// image edits, and streamed answers.
/// </summary>
public sealed class OpenAiClient
{
	public const string DefaultBaseUrl = "https://api.openai.com/v1/";

	private readonly HttpClient _http;
	private readonly string      _apiKey;
	private readonly Uri         _baseUri;

	public OpenAiClient(HttpClient http, string apiKey, string? baseUrl = null)
	{
		if (string.IsNullOrWhiteSpace(apiKey))
			throw new ArgumentException("An OpenAI API key is required.", nameof(apiKey));

		_http    = http;
		// The key is trimmed so pasted whitespace does not end up inside the Authorization header.
		_apiKey  = apiKey.Trim();
		var url  = string.IsNullOrWhiteSpace(baseUrl) ? DefaultBaseUrl : baseUrl;
		_baseUri = new Uri(url.EndsWith('/') ? url : url + "/");
	}

	/// <summary>
	/// Clears the static effort cache for all clients, so the next stream walks the catalog's
	/// effort list from the start again.
	/// </summary>
	internal static void ResetEffortCache() => WorkingEffort.Clear();

	// -- models ---------------------------------------------------------------------------

	public async Task<IReadOnlyList<OpenAiModel>> ListModelsAsync(CancellationToken ct = default)
	{
		using var request  = NewRequest(HttpMethod.Get, "models");
		using var response = await _http.SendAsync(request, ct).ConfigureAwait(false);
		var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
		EnsureSuccess(response, body);

		var data = JsonNode.Parse(body)?["data"]?.AsArray()
			?? throw new OpenAiException("The models response had no data.");

		// Entries without an id become "" and are filtered out. A missing "created" becomes the
		// Unix epoch, so such models sort last in the newest-first chat list.
		return data
			.Select(n => new OpenAiModel(
				n?["id"]?.GetValue<string>() ?? "",
				DateTimeOffset.FromUnixTimeSeconds(n?["created"]?.GetValue<long>() ?? 0),
				n?["owned_by"]?.GetValue<string>() ?? ""))
			.Where(m => m.Id.Length > 0)
			.ToList();
	}

	// -- speech - text --------------------------------------------------------------------

	public async Task<string> TranscribeAsync(byte[] wav, string model,
		string? language = null, string? prompt = null, CancellationToken ct = default)
	{
		using var form    = new MultipartFormDataContent();
		var       content = new ByteArrayContent(wav);
		content.Headers.ContentType = new MediaTypeHeaderValue("audio/wav");

		form.Add(content, "file", "speech.wav");
		form.Add(new StringContent(model), "model");
		form.Add(new StringContent("json"), "response_format");

		// "auto" is simply omitted so the model detects the language itself.
		if (!string.IsNullOrWhiteSpace(language) && !language.Equals("auto", StringComparison.OrdinalIgnoreCase))
			form.Add(new StringContent(language), "language");

		if (!string.IsNullOrWhiteSpace(prompt))
			form.Add(new StringContent(prompt), "prompt");

		using var request = NewRequest(HttpMethod.Post, "audio/transcriptions");
		request.Content = form;

		using var response = await _http.SendAsync(request, ct).ConfigureAwait(false);
		var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
		EnsureSuccess(response, body);

		// A response without a "text" field yields an empty string rather than null.
		return (JsonNode.Parse(body)?["text"]?.GetValue<string>() ?? "").Trim();
	}

	// -- text - speech --------------------------------------------------------------------

	/// <summary>Synthesises <paramref name="text"/> into WAV audio bytes.</summary>
	public async Task<byte[]> SpeakAsync(string text, string model,
		string voice = "coral", string? instructions = null, CancellationToken ct = default)
	{
		var body = new JsonObject
		{
			["model"]           = model,
			["input"]           = text,
			["voice"]           = voice,
			["response_format"] = "wav",
		};

		// tts-1 models get no "instructions".
		if (!string.IsNullOrWhiteSpace(instructions) && !model.StartsWith("tts-1", StringComparison.OrdinalIgnoreCase))
			body["instructions"] = instructions;

		using var request = NewRequest(HttpMethod.Post, "audio/speech");
		request.Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json");

		using var response = await _http.SendAsync(request, ct).ConfigureAwait(false);
		// The error body is read as text only on failure, so a successful response's body is still
		// unread and can be taken as raw WAV bytes.
		if (!response.IsSuccessStatusCode)
		{
			var status = response.StatusCode;
			var errorBody = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
			throw ToException(status, errorBody);
		}

		return await response.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
	}

	// -- images ---------------------------------------------------------------------------

	/// <summary>Edits an image following <paramref name="prompt"/>; returns the decoded image bytes.</summary>
	public async Task<byte[]> EditImageAsync(byte[] image, string fileName, string prompt,
		string model, string size = "1024x1024", CancellationToken ct = default)
	{
		using var form    = new MultipartFormDataContent();
		var       content = new ByteArrayContent(image);
		// The MIME type comes from the extension, ignoring case. "shot.PNG" becomes image/png, and
		// any other extension, such as ".gif", is labelled image/jpeg.
		content.Headers.ContentType = new MediaTypeHeaderValue(
			fileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" :
			fileName.EndsWith(".webp", StringComparison.OrdinalIgnoreCase) ? "image/webp" : "image/jpeg");

		form.Add(content, "image", fileName);
		form.Add(new StringContent(model), "model");
		form.Add(new StringContent(prompt), "prompt");
		form.Add(new StringContent(size), "size");

		using var request = NewRequest(HttpMethod.Post, "images/edits");
		request.Content = form;

		using var response = await _http.SendAsync(request, ct).ConfigureAwait(false);
		var body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);
		EnsureSuccess(response, body);

		var b64 = JsonNode.Parse(body)?["data"]?[0]?["b64_json"]?.GetValue<string>()
			?? throw new OpenAiException("The image model returned no picture.");

		// The returned image is base64 text in the first data entry. A malformed string makes
		// FromBase64String throw.
		return Convert.FromBase64String(b64);
	}

	// -- chat (streamed) ------------------------------------------------------------------

	/// <summary>
	/// Streams an answer as text deltas. The first request uses the first effort the catalog
	/// lists for the model, or the one remembered as working; when the model rejects an effort
	/// with HTTP 400 the next one is tried, and the accepted effort is remembered.
	/// </summary>
	/// <remarks>
	/// The request is issued when enumeration begins, not when the method is called.
	/// Accepted requests are never retried; errors inside the stream are thrown.
	/// </remarks>
	public async IAsyncEnumerable<string> StreamAnswerAsync(AnswerRequest answer,
		[EnumeratorCancellation] CancellationToken ct = default)
	{
		// The response stays open for the whole enumeration and is disposed when the loop ends or
		// the consumer stops enumerating.
		using var response = await OpenAnswerStreamAsync(answer, ct).ConfigureAwait(false);

		await using var stream = await response.Content.ReadAsStreamAsync(ct).ConfigureAwait(false);

		await foreach (var evt in SseReader.ReadAsync(stream, ct).ConfigureAwait(false))
		{
			var (delta, done) = ReadEvent(evt);
			if (delta != null) yield return delta;
			// Stopping here on completion means any trailing events are never parsed.
			if (done) break;
		}
	}

	private async Task<HttpResponseMessage> OpenAnswerStreamAsync(AnswerRequest answer, CancellationToken ct)
	{
		// Example: with no cached entry, gpt-5-mini yields ["minimal", "low", null]. A 400 on
		// "minimal" moves to "low", a 400 on "low" moves to null, and a 400 on null throws. With a
		// cached "low", the list starts as just ["low"].
		var efforts = WorkingEffort.TryGetValue(answer.Model, out var proven)
			? [proven]
			: (IReadOnlyList<string?>)ModelCatalog.ReasoningEfforts(answer.Model);
		var attempt = 0;
		while (true)
		{
			var effort = efforts[attempt];
			using var request = NewRequest(HttpMethod.Post, "responses");
			request.Content = new StringContent(
				BuildBody(answer, effort).ToJsonString(), Encoding.UTF8, "application/json");
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));

			// ResponseHeadersRead returns as soon as headers arrive so the body can be streamed.
			// On success the caller owns and must dispose the returned response.
			var response = await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct)
				.ConfigureAwait(false);
			if (response.IsSuccessStatusCode)
			{
				// A null effort is remembered too, so later calls skip straight to sending no
				// reasoning field.
				WorkingEffort[answer.Model] = effort;
				return response;
			}

			var status = response.StatusCode;
			string body;
			// Disposed before looping or throwing, even when reading the error fails, so each
			// rejected attempt releases its connection.
			try { body = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false); }
			finally { response.Dispose(); }
			// Only a 400 on a non-null effort is treated as an effort rejection. Any other status,
			// or a 400 without a reasoning field, is a real error.
			if (effort is null || status != HttpStatusCode.BadRequest)
				throw ToException(status, body);
			if (attempt + 1 < efforts.Count)
			{
				attempt++;
				continue;
			}
			// A single-entry list with a non-null effort here can only be the cached one. The
			// cached entry has stopped working, so it is dropped and the catalog list is rebuilt
			// without it. For example, a cached "low" on gpt-5-mini rebuilds to ["minimal", null].
			// The rebuilt list always ends in null, so the retries end.
			if (efforts.Count == 1)
			{
				WorkingEffort.TryRemove(answer.Model, out _);
				efforts = ModelCatalog.ReasoningEfforts(answer.Model)
					.Where(e => e != effort)
					.Append(null).Distinct().ToList();
				attempt = 0;
				continue;
			}
			throw ToException(status, body);
		}
	}

	// Process-lifetime only, so stale verdicts never persist across model-catalog changes.
	private static readonly ConcurrentDictionary<string, string?> WorkingEffort = new();

	/// <summary>Reads one event as a possible text delta and whether it terminates the stream.</summary>
	internal static (string? Delta, bool Done) ReadEvent(SseEvent evt)
	{
		var json = JsonNode.Parse(evt.Data);
		// The JSON "type" field wins over the SSE event name, which is only a fallback for
		// payloads without one.
		switch (Text(json, "type") ?? evt.Event)
		{
			case "response.output_text.delta":
				var delta = Text(json, "delta");
				// Empty deltas become null so the caller yields nothing for them.
				return (delta is { Length: > 0 } ? delta : null, false);
			case "response.completed":
			case "response.incomplete":
				return (null, true);
			case "response.failed":
				var failure = Text(json, "response", "error", "message") ?? "The model failed to answer.";
				var failureCode = Text(json, "response", "error", "code");
				throw new OpenAiException(failure, errorCode: failureCode);
			case "error":
				var streamError = Text(json, "message") ?? Text(json, "error", "message") ?? "Streaming error.";
				var streamCode = Text(json, "code");
				throw new OpenAiException(streamError, errorCode: streamCode);
		}
		// Every other event type, such as created or in-progress notifications, is ignored.
		return (null, false);
	}

	internal static string? Text(JsonNode? node, params string[] path)
	{
		// Walks the key path, giving up as soon as a step is not an object. For example,
		// {"error":"oops"} with path error, message returns null. The final node must be a string
		// value, so numeric codes also read as null.
		foreach (var key in path) node = node is JsonObject obj ? obj[key] : null;
		return node is JsonValue value && value.TryGetValue<string>(out var text) ? text : null;
	}

	internal static JsonObject BuildBody(AnswerRequest answer, string? reasoningEffort)
	{
		var input = new JsonArray();
		foreach (var message in answer.Input)
		{
			// Text-only turns send content as a plain string. A turn with a screenshot sends an
			// array of an input_text part and a high-detail input_image part, in that order.
			JsonNode content = message.ImageUrl is null
				? message.Content
				: new JsonArray
				{
					new JsonObject { ["type"] = "input_text", ["text"] = message.Content },
					new JsonObject
					{
						["type"]      = "input_image",
						["image_url"] = message.ImageUrl,
						["detail"]    = "high",
					},
				};
			input.Add(new JsonObject { ["role"] = message.Role, ["content"] = content });
		}
		var body = new JsonObject
		{
			["model"]        = answer.Model,
			["instructions"] = answer.Instructions,
			["input"]        = input,
			["stream"]       = true,

			// The conversation is not stored on OpenAI's servers; the whole input is sent each time.
			["store"] = false,
		};
		// The token cap is omitted entirely when null, leaving the API default.
		if (answer.MaxOutputTokens is { } maxTokens)
			body["max_output_tokens"] = maxTokens;
		// A null effort leaves out the whole "reasoning" object, which is how non-reasoning models
		// are called.
		if (reasoningEffort is not null)
			body["reasoning"] = new JsonObject { ["effort"] = reasoningEffort };
		return body;
	}

	// -- plumbing -------------------------------------------------------------------------

	private HttpRequestMessage NewRequest(HttpMethod method, string path) =>
		new(method, new Uri(_baseUri, path)) { Headers = { Authorization = new AuthenticationHeaderValue("Bearer", _apiKey) } };

	private static void EnsureSuccess(HttpResponseMessage response, string body)
	{
		if (!response.IsSuccessStatusCode)
			throw ToException(response.StatusCode, body);
	}

	internal static OpenAiException ToException(HttpStatusCode status, string body)
	{
		string? message = null, code = null;
		try
		{
			// An empty or non-JSON body, such as an HTML gateway page, throws JsonException here.
			// That is swallowed, leaving the message and code null.
			var json = JsonNode.Parse(body);
			// A non-object error or a non-string message reads as no message.
			message   = Text(json, "error", "message");
			// A non-string code reads as no code.
			code      = Text(json, "error", "code");
		}
		catch (JsonException) { }

		// Without a usable message the status is described instead. For example, 429 gives "OpenAI
		// returned 429 TooManyRequests."
		message = string.IsNullOrWhiteSpace(message) ? $"OpenAI returned {(int)status} {status}." : message;
		// A 401 keeps the server's message but prefixes it, so the cause shown to the user points
		// at the key.
		if (status == HttpStatusCode.Unauthorized)
			message = "OpenAI rejected the API key. " + message;

		return new OpenAiException(message, status, code);
	}
}
