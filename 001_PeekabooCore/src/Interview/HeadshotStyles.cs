namespace Peekaboo.Core.Interview;

/// <summary>
/// Composes the image-edit prompt for the headshot generator. The tool only preserves the face when
/// told to, so the prompt pins identity, framing and quality and varies just the backdrop and attire.
/// </summary>
public static class HeadshotStyles
{
    /// <summary>(name, backdrop) — the backdrop sentence is dropped into the shared template.</summary>
    public static readonly IReadOnlyList<(string Name, string Backdrop)> All =
    [
        ("Studio grey", "a seamless mid-grey studio backdrop with soft, even key light"),
        ("Bright office", "a softly blurred modern office with natural window light"),
        ("Outdoor", "a softly blurred green park in gentle late-afternoon light"),
        ("Warm studio", "a warm beige studio backdrop with soft directional light"),
        ("Black and white", "a classic black-and-white studio portrait with gentle contrast"),
    ];

    public static string Prompt(string style, string attire)
    {
        // An unknown style name yields a default tuple whose backdrop is null, so it falls back to
        // the first style.
        var backdrop = All.FirstOrDefault(s => s.Name == style).Backdrop ?? All[0].Backdrop;
        // Blank attire falls back to a generic outfit description.
        var outfit = string.IsNullOrWhiteSpace(attire) ? "smart professional clothing" : attire.Trim();
        return $"""
            Turn this photo into a professional headshot of the same person for LinkedIn and a resume.
            Keep their face, identity, facial features, skin tone, hair and age exactly as in the photo.
            Head and shoulders, facing the camera, natural relaxed expression, wearing {outfit}.
            Setting: {backdrop}. Sharp focus on the eyes, flattering light, realistic skin texture, photorealistic.
            No text, no watermark, no logos.
            """;
    }
}
