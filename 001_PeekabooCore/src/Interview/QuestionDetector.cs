using System.Text.RegularExpressions;

namespace Peekaboo.Core.Interview;

/// <summary>
/// Decides whether a transcript line is an interviewer question the coach should answer. Pure and
/// deterministic.
/// </summary>
/// <remarks>
/// A line may carry several sentences ("That's great, thanks. Can you tell me about a time...").
/// These heuristics cannot tell a genuine question from a rhetorical exclamation: "What a surprise!"
/// starts with an opener, so it still counts, and "Can I get a coffee?" passes like any other question.
/// </remarks>
public static partial class QuestionDetector
{
    /// <summary>Conversational glue stripped from the front before matching openers, so "So what would you do?" counts.</summary>
    private static readonly string[] Fillers =
    [
        "so", "okay", "ok", "alright", "all right", "and", "um", "uh", "well", "great",
        "cool", "now", "next", "right", "perfect", "awesome", "thanks", "thank you",
        "got it", "nice", "sure", "yeah", "yes", "hmm", "moving on", "let's see",
        "first", "then", "also", "lastly", "finally"
    ];

    /// <summary>Lines beginning with one of these start a question even without a trailing '?'.</summary>
    private static readonly string[] Openers =
    [
        "what", "what's", "whats", "why", "how", "how's", "when", "where", "which",
        "who", "whom", "whose", "can", "could", "would", "will", "do", "does", "did",
        "is", "are", "was", "were", "have", "has", "had", "should", "shall", "may",
        "might", "tell me", "walk me", "talk me", "take me", "describe", "explain",
        "give me", "share", "talk about", "help me understand", "elaborate", "compare",
        "define", "design", "implement", "write", "imagine", "suppose", "say you",
        "if you", "let's say", "lets say", "i'd like to hear", "i would like to hear",
        "i'd love to hear", "i'd like to know", "i would like to know", "i'm curious",
        "i am curious", "let's talk about", "let's discuss", "go ahead and", "please",
        "any questions", "do you have"
    ];

    /// <summary>Phrases that make a longer line a question even without a recognised opener.</summary>
    private static readonly string[] Anywhere =
    [
        "tell me about", "walk me through", "talk me through", "take me through", "can you",
        "could you", "would you", "how would you", "what would you", "how do you",
        "what do you", "why did you", "how did you", "what did you", "have you ever",
        "describe a time", "give me an example", "what is your", "what are your",
        "what's your", "why should we", "why do you", "where do you see", "how many",
        "how much", "what happens", "difference between"
    ];

    /// <summary>
    /// Short acknowledgements / tag questions that are never a question to answer, even if they end in '?'.
    /// Checked against the normalized sentence.
    /// </summary>
    private static readonly HashSet<string> TagQuestions = new(StringComparer.OrdinalIgnoreCase)
    {
        "right", "ok", "okay", "yeah", "you know", "make sense", "makes sense",
        "does that make sense", "sound good", "sounds good", "got it", "is that right", "correct", "can you hear me",
        "can you see my screen", "are you there", "hello", "hi", "yes", "no",
        "really", "sorry", "pardon", "huh"
    };

    public static bool LooksLikeQuestion(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return false;

        // A multi-sentence line can mix a declarative setup with the actual ask
        // ("That's great, thanks. Can you tell me about a time..."), so each sentence is judged alone.
        foreach (var sentence in SplitSentences(text))
            if (SentenceIsQuestion(sentence))
                return true;

        return false;
    }

    private static bool SentenceIsQuestion(string sentence)
    {
        var trimmed = sentence.Trim();
        var core = Normalize(trimmed);
        if (core.Length == 0)
            return false;

        // Only a sentence that is nothing but an acknowledgement is dropped:
        // "that sounds good - why did you leave your last job?" is still a question.
        if (TagQuestions.Contains(core))
            return false;

        var words = core.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // With a trailing '?' two words are enough, so a bare "Why?" is still rejected.
        if (trimmed.EndsWith('?'))
            return words.Length >= 2;

        // Without a '?', three words are required before openers or phrases are tried, so "Tell
        // me" alone does not count.
        if (words.Length < 3)
            return false;

        // Fillers are stripped only for the opener check. The anywhere phrases are matched against
        // the full normalized sentence.
        var stripped = StripFillers(core);
        if (Openers.Any(o => StartsWithPhrase(stripped, o)))
            return true;

        return Anywhere.Any(p => ContainsPhrase(core, p));
    }

    /// <summary>Splits text into sentences after '.', '!' or '?', dropping blank pieces.</summary>
    private static IEnumerable<string> SplitSentences(string text) =>
        SentenceSplit().Split(text).Where(s => !string.IsNullOrWhiteSpace(s));

    /// <summary>Lowercases, treats curly apostrophes as straight, and collapses everything non-word into single spaces.</summary>
    private static string Normalize(string s)
    {
        // Curly apostrophes become straight ones, so "what’s" matches the "what's" opener.
        var lower = s.ToLowerInvariant().Replace('’', '\'');
        // The apostrophe is kept, so contractions stay single words. The lowercase-only class
        // works because lowercasing happens first.
        lower = NonWord().Replace(lower, " ");
        return Spaces().Replace(lower, " ").Trim();
    }

    /// <summary>Removes leading conversational fillers repeatedly ("okay, so now what would you do" → "what would you do").</summary>
    private static string StripFillers(string core)
    {
        var strippedAny = true;
        while (strippedAny && core.Length > 0)
        {
            strippedAny = false;
            foreach (var filler in Fillers)
            {
                // A filler that would leave nothing is not stripped, so a line that is only "okay"
                // stays "okay".
                if (!StartsWithPhrase(core, filler) || core.Length <= filler.Length)
                    continue;

                core = core[filler.Length..].TrimStart();
                strippedAny = true;
            }
        }

        return core;
    }

    /// <summary>
    /// A phrase must be followed by a space or the end of text, so "what" does not match
    /// "whatever".
    /// </summary>
    private static bool StartsWithPhrase(string text, string phrase) =>
        text.StartsWith(phrase, StringComparison.Ordinal)
        && (text.Length == phrase.Length || text[phrase.Length] == ' ');

    private static bool ContainsPhrase(string text, string phrase) =>
        (" " + text + " ").Contains(" " + phrase + " ", StringComparison.Ordinal);

    /// <summary>
    /// The lookbehind keeps the punctuation on each sentence, so the trailing '?' check still
    /// works. A split needs whitespace after the mark, so "3.5" stays intact.
    /// </summary>
    [GeneratedRegex(@"(?<=[\?\.!])\s+")]
    private static partial Regex SentenceSplit();

    [GeneratedRegex("[^a-z0-9' ]+")]
    private static partial Regex NonWord();

    [GeneratedRegex(@"\s+")]
    private static partial Regex Spaces();
}
