/*
 * Keeps one person's running quiz timings for one quiz type and reads and writes them as XML
 * elements. AddResult clamps each time into 0..Library.maxTime, folds it into the average and the
 * best time, and stamps today's date. Load and Save round-trip the four saved values.
 */
using System;
using System.Xml;

namespace Peekaboo
{
    /// <summary>
    /// Quiz results of one person for one quiz type. AvgTime, BestTime, LastTested and
    /// NumPresentations are saved; Rank, Familiarity, Frequency and FrequencyOffset are worked out
    /// by Library.SelectPeople at run time.
    /// </summary>
    public class Performance
    {
        public long AvgTime { get; set; }
        public long BestTime { get; set; }
        public DateTime LastTested { get; set; }
        public int NumPresentations { get; set; }
        public int Rank { get; set; }
        public float Familiarity { get; set; }
        public int Frequency { get; set; }
        public int FrequencyOffset { get; set; }

        public Performance()
        {
            // Reset sets the untested defaults first, and Load overwrites only the elements it
            // finds.
            Reset();
        }

        // An untested person counts as the slowest allowed time; BestTime 0 means none yet.
        public void Reset()
        {
            AvgTime = Library.maxTime;
            BestTime = 0;
            LastTested = DateTime.MinValue;
            NumPresentations = 0;
        }

        public void AddResult(long elapsedTime)
        {
            // Out-of-range times are logged and clamped rather than rejected, so the average stays
            // within 0..maxTime.
            if (elapsedTime > Library.maxTime)
            {
                Error.LogError(ErrorType.QUIZ_TIME_OVER_MAX_TIME, elapsedTime.ToString());
                elapsedTime = Library.maxTime;
            }
            else if (elapsedTime < 0)
            {
                Error.LogError(ErrorType.QUIZ_TIME_LESS_THAN_ZERO, elapsedTime.ToString());
                elapsedTime = 0;
            }
            // An integer running mean: with AvgTime 400 over 2 presentations and a new time of
            // 101, (800 + 101) / 3 gives 300, the fraction dropped. The first result replaces the
            // maxTime placeholder instead of averaging with it.
            AvgTime = (NumPresentations == 0) ? elapsedTime
                : (AvgTime * NumPresentations + elapsedTime) / (NumPresentations + 1);
            // BestTime 0 is Reset's "none yet" mark, so the first result always sets it.
            if (BestTime == 0 || elapsedTime < BestTime)
                BestTime = elapsedTime;
            NumPresentations++;
            // Only the date is kept, not the time of day.
            LastTested = DateTime.Today;
        }

        public void Load(XmlNode node)
        {
            XmlNode xn = node.SelectSingleNode("AvgTime");
            if (xn != null)
                AvgTime = long.Parse(xn.InnerText);
            xn = node.SelectSingleNode("BestTime");
            if (xn != null)
                BestTime = long.Parse(xn.InnerText);
            xn = node.SelectSingleNode("LastTested");
            if (xn != null)
                LastTested = DateTime.FromBinary(long.Parse(xn.InnerText));
            xn = node.SelectSingleNode("NumPresentations");
            if (xn != null)
                NumPresentations = int.Parse(xn.InnerText);
        }

        public void Save(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteElementString("AvgTime", AvgTime.ToString());
            xmlWriter.WriteElementString("BestTime", BestTime.ToString());
            xmlWriter.WriteElementString("LastTested", LastTested.ToBinary().ToString());
            xmlWriter.WriteElementString("NumPresentations", NumPresentations.ToString());
        }
    }
}
