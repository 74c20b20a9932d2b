using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Peekaboo;
using Xunit;

namespace Peekaboo.Classic.Tests
{
    public class ScraperTests
    {
        // A scraper that needs no person and finds no pages, so its run ends before it is shown.
        class EmptyScraper : BaseScraper
        {
            public EmptyScraper()
            {
                PersonRequired = false;
            }
        }

        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void ScraperWithNothingToScrapeEndsWithoutShowing()
        {
            EmptyScraper scraper = new EmptyScraper();
            // Closes the scraper if it is ever shown, so a run that fails to end cannot hang.
            Timer guard = new Timer { Interval = 2000 };
            guard.Tick += delegate { guard.Stop(); scraper.Close(); };
            guard.Start();

            scraper.ShowDialog((Person)null);
            guard.Stop();

            Assert.True(scraper.IsDisposed);
        }

        [Fact]
        public void SearchPageWithoutThePersonIsCountedAsFailedAndTheRunGoesOn()
        {
            // One page has no records section; in the other no entry is the person and a link
            // follows the table.
            string[] pages =
            {
                "<P>Search Results</P><P>Try a shorter name.</P>",
                "<P>Search Results</P><P>Employee Records</P><TABLE><TR><TD><A HREF=\"phone.mhtml?query=1\">Stone, Bob</A></TD></TR></TABLE>" +
                    "<A HREF=\"phone.mhtml?query=\">New search</A>",
            };
            foreach (string page in pages)
            {
                TestLibrary.Fresh();
                Directory.CreateDirectory(Options.WorkingDirectory + "TEMP");
                string failFile = Options.WorkingDirectory + "TEMP\\faildata.pbd";
                File.Delete(failFile);
                AmzExtractor extractor = new AmzExtractor();
                SetField(extractor, "extractList", new Queue<Person>());
                SetField(extractor, "amzDataList", new List<AmzData>());
                SetField(extractor, "failList", new List<string>());
                SetField(extractor, "curPerson", Library.AddPerson("Jane", "Smith"));

                extractor.RedirectSubsearch(page);

                // With the queue empty, moving on ends the run, which saves the failures.
                Assert.True(File.Exists(failFile), page);
                Assert.Contains("<Name>Jane Smith</Name>", File.ReadAllText(failFile));
            }
        }
    }
}
