/*
 * Records a histogram of how familiar testable people are for one performance type, together with
 * its date, session duration and trial count. InitBase makes a starting snapshot dated ten minutes
 * back, with all filtered and testable people in the last bin. InitSnapshot sorts people into
 * familiarity bins of width five, plus a final bin for those never presented. Save writes the
 * fields as XML elements, and Load reads them back and replaces the bins.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Peekaboo
{
    public class Snapshot
    {
        public DateTime date;
        long duration;
        int numTrials;
        public List<int> bins;
        /// <summary>
        /// Cached total of bins; -1 marks it as not yet computed.
        /// </summary>
        int snapshotSum;

        public Snapshot()
        {
            bins = new List<int>();
            snapshotSum = -1;
            duration = -1;
            numTrials = -1;
        }

        public int NumTrials
        {
            get
            {
                return numTrials;
            }
        }

        public long Duration
        {
            get
            {
                return duration;
            }
        }

        public int SnapshotSum
        {
            get
            {
                // The sum is computed on the first read and then kept.
                if (snapshotSum == -1)
                {
                    snapshotSum = 0;
                    foreach (int i in bins)
                    {
                        snapshotSum += i;
                    }
                }
                return snapshotSum;
            }
        }

        public void InitBase(PerfType perfType)
        {
            duration = 0L;
            numTrials = 0;
            date = DateTime.Now.AddMinutes(-10.0);
            // Adds numBins - 1 zero bins so that the count added next lands in the last bin.
            for (int i = 0; i < LibrarySnapshot.numBins - 1; i++)
            {
                bins.Add(0);
            }
            int pcount = Library.SelectPeople(perfType, DisplayType.FILTERED_AND_TESTABLE).Count;
            bins.Add(pcount);
        }

        public void InitSnapshot(PerfType perfType, long _duration, int _numTrials)
        {
            duration = _duration;
            numTrials = _numTrials;
            date = DateTime.Now;
            List<int> tempBins = new List<int>();
            for (int i = 0; i < LibrarySnapshot.numBins; i++)
            {
                tempBins.Add(0);
            }
            Library.ForceResort();
            foreach (Person p in Library.SelectPeople(perfType, DisplayType.TESTABLE))
            {
                if (p.NumPresentations(perfType) > 0)
                {
                    // Dividing by five gives bins of width five; for example, a familiarity of 47
                    // goes to bin 9. A result of 20 (familiarity 100 to 104) is folded into bin
                    // 19, which keeps bin 20 for people never presented.
                    int binNum = p.Familiarity(perfType) / 5;
                    if (binNum == 20)
                    {
                        binNum = 19;
                    }
                    tempBins[binNum]++;
                }
                else
                {
                    // Indexing bin 20 requires numBins to be at least 21.
                    tempBins[20]++;
                }
            }
            for (int i = 0; i < LibrarySnapshot.numBins; i++)
            {
                bins.Add(tempBins[i]);
            }
        }

        public void Save(XmlTextWriter xmlWriter)
        {
            // ToBinary keeps the DateTime Kind, so Load can restore it exactly with FromBinary.
            xmlWriter.WriteElementString("Date", date.ToBinary().ToString());
            xmlWriter.WriteElementString("Duration", duration.ToString());
            xmlWriter.WriteElementString("Trials", numTrials.ToString());
            foreach (int i in bins)
            {
                xmlWriter.WriteElementString("Bin", i.ToString());
            }
        }

        /// <summary>
        /// A missing Date, Duration or Trials element leaves that field unchanged. Bins are always
        /// replaced by the Bin elements found, in document order, and a non-numeric value makes
        /// Parse throw.
        /// </summary>
        public void Load(XmlNode node)
        {
            XmlNode ts = node.SelectSingleNode("Date");
            if (ts != null)
            {
                long binDate = long.Parse(ts.InnerText);
                date = DateTime.FromBinary(binDate);
            }
            ts = node.SelectSingleNode("Duration");
            if (ts != null)
            {
                duration = long.Parse(ts.InnerText);
            }
            ts = node.SelectSingleNode("Trials");
            if (ts != null)
            {
                numTrials = int.Parse(ts.InnerText);
            }
            bins = new List<int>();
            XmlNodeList nodeList = node.SelectNodes("Bin");
            foreach (XmlNode n in nodeList)
            {
                bins.Add(int.Parse(n.InnerText));
            }
        }
    }
}
