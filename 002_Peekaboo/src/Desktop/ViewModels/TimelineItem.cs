using Peekaboo.Core.Interview;
using Peekaboo.Core.OpenAI;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>One row of the interview timeline: who spoke, what they said, and when.</summary>
/// <param name="Kind">What this row is.</param>
/// <param name="Who">Who the row is from.</param>
/// <param name="Text">What was said.</param>
/// <param name="Time">When it was said.</param>
/// <param name="IsInterviewer">Whether the row is from the interviewer.</param>
/// <param name="IsAnswer">Whether it's the candidate's answer.</param>
/// <param name="Feedback">The feedback value for this row.</param>
public sealed record TimelineItem(string Kind, string Who, string Text, string Time,
    bool IsInterviewer, bool IsAnswer, int Feedback);

/// <summary>One question and its reply, which may still be streaming in.</summary>
public sealed partial class ChatTurn : ObservableObject
{
    public ChatTurn(string question)
    {
        Question = question;
        _answer = "";
        // Every turn starts out streaming; whoever appends to Answer has to clear this when the
        // reply ends.
        _isStreaming = true;
    }

    public string Question { get; }

    /// <summary>
    /// Starts empty and grows as the streamed reply arrives, raising a change notification on each
    /// update so the view redraws.
    /// </summary>
    [ObservableProperty]
    private string _answer;

    [ObservableProperty] private bool _isStreaming;
}
