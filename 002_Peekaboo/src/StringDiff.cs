using System;

namespace Peekaboo
{
    /// <summary>
    /// How alike two names are: 1 minus the case-insensitive edit distance divided by the longer
    /// length, so 1 is the same text and 0 shares nothing. Library treats above 0.8 as similar.
    /// </summary>
    public static class StringDiff
    {
        public static double GetSimilarity(string a, string b)
        {
            a = (a ?? "").ToLowerInvariant();
            b = (b ?? "").ToLowerInvariant();
            int longest = Math.Max(a.Length, b.Length);
            if (longest == 0)
                return 1.0;

            // Levenshtein distance, one row at a time.
            int[] prev = new int[b.Length + 1];
            int[] cur = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++)
                prev[j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                cur[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int cost = (a[i - 1] == b[j - 1]) ? 0 : 1;
                    cur[j] = Math.Min(Math.Min(cur[j - 1] + 1, prev[j] + 1), prev[j - 1] + cost);
                }
                int[] swap = prev; prev = cur; cur = swap;
            }
            return 1.0 - (double)prev[b.Length] / longest;
        }
    }
}
