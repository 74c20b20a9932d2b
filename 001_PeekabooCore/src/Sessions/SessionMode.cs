namespace Peekaboo.Core.Sessions;

/// <summary>Kind of session being run.</summary>
public enum SessionMode
{
    /// <summary>
    /// The values are implicit, starting from Interview as 0, so reordering changes the numbers.
    /// </summary>
    Interview,
    Regular,
    Mock
}

/// <summary>Lifecycle phase of a live session.</summary>
public enum SessionState
{
    Ready,
    Live,
    Ended
}
