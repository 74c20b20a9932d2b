namespace Peekaboo.Core.Sessions;

/// <summary>One question you asked peekaboo and what it said back.</summary>
public sealed record SessionChat(string Question, string Answer, DateTimeOffset At);
