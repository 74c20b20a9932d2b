using Peekaboo.Core.Sessions;

namespace Peekaboo.Core.Interview;

/// <summary>
/// Everything the prompts know about the call: who it is with, your resume, the posting and any
/// attached documents. Filled by <c>AppSettings.ToContext</c> and <c>SessionContext.Build</c>.
/// </summary>
public sealed record InterviewContext
{
    public SessionMode Mode { get; set; } = SessionMode.Interview;
    public string Company { get; set; } = "";
    public string Role { get; set; } = "";
    public string Resume { get; set; } = "";
    public string JobDescription { get; set; } = "";
    public string ExtraInstructions { get; set; } = "";

    /// <summary>"auto" lets the model pick the language.</summary>
    public string Language { get; set; } = "auto";
    public AnswerLength Length { get; set; } = AnswerLength.Medium;
    public IReadOnlyList<ContextDocument> Documents { get; set; } = [];
}

/// <summary>A library document attached to the call, as the prompts see it.</summary>
public sealed record ContextDocument(string Name, string Text);
