using System.Globalization;
using Peekaboo.Core.Sessions;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>
/// One row in the session history table. A flat projection of a <see cref="CallSession"/>
/// shaped for binding: every value is already formatted, so the view never converts.
/// </summary>
public sealed class SessionRow(CallSession session, TimeProvider time)
{
    /// <summary>
    /// Every other property reads this session on each get, so a row shows the session as it is at
    /// that moment.
    /// </summary>
    public CallSession Session { get; } = session;

    public string Id => Session.Id;

    public string Title => Session.Title;

    public string Subtitle => Session.Subtitle;

    public string Mode => Session.Mode.ToString();

    public string Duration => CallSession.FormatDuration(Session.Duration);

    /// <summary>Today, Yesterday, otherwise a short date.</summary>
    public string Created
    {
        get
        {
            DateTime local = Session.CreatedAt.ToLocalTime().Date;
            // Both sides are calendar dates in local time, so "Today" and "Yesterday" follow the
            // user's midnight, not UTC. Reading the clock through the injected TimeProvider lets
            // tests fix the date.
            DateTime today = time.GetLocalNow().Date;

            if (local == today) return "Today";
            // AddDays(-1) steps back across month and year boundaries, so 1 January counts 31
            // December as Yesterday.
            if (local == today.AddDays(-1)) return "Yesterday";
            // The year is shown only for dates outside the current year, e.g. 3 Mar in this year
            // versus 3 Mar 2023.
            return local.ToString(local.Year == today.Year ? "d MMM" : "d MMM yyyy", CultureInfo.CurrentCulture);
        }
    }

    public bool SaveTranscript => Session.SaveTranscript;

    public bool IsLive => Session.State == SessionState.Live;

    public bool IsReady => Session.State == SessionState.Ready;

    public bool IsEnded => Session.State == SessionState.Ended;

    /// <summary>A readable label for the state.</summary>
    public string StateLabel => Session.State switch
    {
        SessionState.Ready => "Ready to start",
        SessionState.Live => "Live",
        _ => "Ended",
    };

    /// <summary>What the row's primary action will do.</summary>
    public string ActionLabel => Session.State switch
    {
        SessionState.Ready when Session.Mode == SessionMode.Mock => "Start practice",
        SessionState.Ready => "Start session",
        SessionState.Live => "Join session",
        _ when Session.Mode == SessionMode.Mock => "View scorecard",
        _ => "View transcript",
    };

    public int Answers => Session.Answers.Count;

    /// <summary>The title, followed by the subtitle when there is one.</summary>
    public override string ToString() =>
        string.IsNullOrWhiteSpace(Subtitle) ? Title : $"{Title}, {Subtitle}";
}
