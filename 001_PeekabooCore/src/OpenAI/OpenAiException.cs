using System.Net;

namespace Peekaboo.Core.OpenAI;

/// <summary>An error reported by the OpenAI API, with its HTTP status and error code when known.</summary>
public sealed class OpenAiException : Exception
{
	public OpenAiException(string message, HttpStatusCode? statusCode = null, string? errorCode = null)
		: base(message)
	{
		StatusCode = statusCode;
		ErrorCode  = errorCode;
	}

	public HttpStatusCode? StatusCode { get; }
	public string?         ErrorCode  { get; }

	/// <summary>The key was refused: a 401, or the service's invalid_api_key code.</summary>
	public bool IsAuthenticationError =>
		StatusCode == HttpStatusCode.Unauthorized || ErrorCode == "invalid_api_key";
}
