/*
 * Accumulates the results of one test run into an overall average and 20 bins keyed by each
 * person's average time, pairing every new result with that person's baseline average so the two
 * can be compared overall and per bin. Means are updated incrementally, without stored sums.
 */
using System;
using System.Collections.Generic;

namespace Peekaboo
{
    public class QuizResults
    {
        public List<int> binCount;
        public List<float> binBase;
        public List<float> binTest;
        public int allCount;
        public List<Person> people;
        public float allBase;
        public float allTest;
        public long testDuration;
        
        private int numBins;
        public QuizResults()
        {
            binCount = new List<int>();
            binBase = new List<float>();
            binTest = new List<float>();
            people = new List<Person>();
            // Each bin spans Library.maxTime / 20.
            numBins  = 20;
            for(int i=0;i<numBins;i++)
            {
                binCount.Add(0);
                binBase.Add(0);
                binTest.Add(0);
            }
            allCount = 0;
        }

        public void FinishTest(PerfType testType, long duration)
        {
            // Only the duration is kept.
            testDuration = duration;
        }
        public void AddTestResult(PerfType testType, Person curPerson, long newResult)
        {
            if (!people.Contains(curPerson))
                people.Add(curPerson);
            // With maxTime 2000 the bin width is 100, so an average of 350 lands in bin 3; an
            // average equal to maxTime gives 20, clamped to 19.
            int bin = (int)curPerson.AvgTime(testType) / (Library.maxTime / numBins);
            if (bin == numBins)
                bin--;
            binCount[bin]++;

            allCount++;
            long baseTime = curPerson.AvgTime(testType);
            if (allCount == 1)
            {
                allBase = baseTime;
                allTest = newResult;
            }
            else
            {
                int allBaseCount = allCount - 1 ;

                // Running mean (old·(n−1)+x)/n: an old mean of 100 over 2 results plus 160 gives
                // (200+160)/3 = 120.
                allBase = ((allBaseCount * allBase) + baseTime) / allCount;
                allTest = ((allBaseCount * allTest) + newResult) / allCount;
            }
            if (binCount[bin] == 1)
            {
                binBase[bin] = baseTime;
                binTest[bin] = newResult;
            }
            else
            {
                int previousCount = binCount[bin] - 1;
                binBase[bin] = ((previousCount * binBase[bin]) + baseTime) / binCount[bin];
                binTest[bin] = ((previousCount * binTest[bin]) + newResult) / binCount[bin];
            }
        }

    }
}
