using System.Collections.Generic;

namespace Peekaboo.Core.OpenAI;

/// <summary>One turn of a multi-turn conversation sent to the Responses API.</summary>
/// <param name="Role">"user" or "assistant".</param>
/// <param name="Content">The text of the turn.</param>
/// <param name="ImageUrl">Optional data-URI of a captured screenshot to attach to a user turn.</param>
public sealed record ChatMessage(string Role, string Content, string? ImageUrl = null)
{
    /// <summary>
    /// Factories fix the role string to one of the two values the record documents.
    /// </summary>
    public static ChatMessage User(string content) => new("user", content);
    /// <summary>
    /// Only user turns get an image; no factory attaches one to an assistant turn.
    /// </summary>
    public static ChatMessage UserWithImage(string content, string imageUrl) => new("user", content, imageUrl);
    public static ChatMessage Assistant(string content) => new("assistant", content);
}

/// <summary>
/// A Responses API request for the help assistant: instructions plus a replayed transcript.
/// </summary>
/// <param name="Model">Responses API model, e.g. gpt-4.1-mini.</param>
/// <param name="Instructions">System prompt.</param>
/// <param name="Input">One message per completed exchange turn, oldest first.</param>
/// <param name="MaxOutputTokens">Optional cap on <c>max_output_tokens</c>; null uses the API default.</param>
public sealed record AnswerRequest(
    string Model,
    string Instructions,
    IReadOnlyList<ChatMessage> Input,
    int? MaxOutputTokens = null);
