/*
 * Names the call service a window belongs to from its owning process name and title, or returns
 * null when nothing fits. Match tries its rules in a fixed order (desktop Zoom, Teams, browser
 * tabs, Webex, Slack) and returns the first hit, so an earlier rule wins when several would fit.
 */
namespace Peekaboo.Core.Interview;

/// <summary>
/// Recognises which call a window belongs to from the two things Windows knows about a window: the
/// program that owns it and what its title says.
/// </summary>
public static class MeetingRules
{
    public static string? Match(string processName, string title)
    {
        // Process names are lowercased so the checks below can compare exactly, while Has matches
        // titles ignoring case.
        string process = (processName ?? "").ToLowerInvariant();
        string text = title ?? "";
        if (text.Length == 0)
            return null;

        if (process.StartsWith("zoom", StringComparison.Ordinal) && Has(text, "Zoom Meeting", "Zoom Webinar", "Meeting ID"))
            return "Zoom";

        // This runs for any process whose title names Microsoft Teams, so a browser tab titled
        // "Meeting | Microsoft Teams" already returns here.
        if (process is "ms-teams" or "teams" || Has(text, "Microsoft Teams"))
            if (Has(text, "Meeting", "Call", "Huddle") && !Has(text, "Calendar", "Chat |"))
                return "Microsoft Teams";

        // Process names carry no ".exe"; for example a Chrome tab titled "Meet - standup" gives
        // "Google Meet".
        if (Browsers.Contains(process))
        {
            if (text.StartsWith("Meet - ", StringComparison.OrdinalIgnoreCase) || Has(text, "meet.google.com"))
                return "Google Meet";
            if (Has(text, "Microsoft Teams") && Has(text, "Meeting", "Call"))
                return "Microsoft Teams";
            if (Has(text, "Zoom Meeting"))
                return "Zoom";
            if (Has(text, "Webex Meeting", "Cisco Webex"))
                return "Webex";
            if (Has(text, "Huddle") && Has(text, "Slack"))
                return "Slack huddle";
        }

        if (process.Contains("webex", StringComparison.Ordinal) || process == "ciscocollabhost")
            if (Has(text, "Meeting", "Webex"))
                return "Webex";

        if (process == "slack" && Has(text, "Huddle"))
            return "Slack huddle";

        return null;
    }

    /// <summary>
    /// True if any part occurs anywhere in the text, ignoring case; Has("Team huddle", "Huddle") is
    /// true.
    /// </summary>
    private static bool Has(string text, params string[] parts) =>
        parts.Any(x => text.Contains(x, StringComparison.OrdinalIgnoreCase));

    private static readonly string[] Browsers =
        ["chrome", "msedge", "brave", "firefox", "opera", "arc", "vivaldi"];
}
