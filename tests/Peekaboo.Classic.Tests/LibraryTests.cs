using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Peekaboo;
using Xunit;

namespace Peekaboo.Classic.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void PersonSavedAndLoadedBackKeepsAllDetails()
        {
            TestLibrary.Fresh();
            Person bob = Library.AddPerson("Bob", "Stone");
            Person ann = Library.AddPerson("Ann", "Lee");
            ann.AddTag("work");
            ann.AddKeyValue(new KeyValue("Email", "ann@example.com"));
            ann.AddEvent(new PEvent { Date = new DateTime(2020, 5, 17), Description = "Met", Location = "Paris" });
            ann.AddRelationship(new Relationship(RType.FindByName("Works for"), bob));
            ann.AddResult(PerfType.NAME, 3000);
            ann.AddResult(PerfType.NAME, 2000);

            TestLibrary.Reload();

            // Loading marks the cache stale, so the empty list cached before it is rebuilt.
            Assert.Equal(2, Library.SelectPeople(PerfType.ALPHA, DisplayType.COMPLETE).Count);
            Person loaded = Library.FindByGUID(ann.MyGuid);
            Assert.Equal(new[] { "work" }, loaded.Tags());
            Assert.Equal(1, Library.TagList["work"].NumUses);
            Assert.Equal("ann@example.com", loaded.GetKeyValueString("Email"));
            PEvent met = loaded.Events().Single();
            Assert.Equal(new DateTime(2020, 5, 17), met.Date);
            Assert.Equal("Paris", met.Location);
            Relationship rel = loaded.Relationships().Single();
            Assert.Equal("Works for", rel.Type.Name);
            Assert.Same(Library.FindByGUID(bob.MyGuid), rel.To);
            Assert.Equal(2, loaded.NumPresentations(PerfType.NAME));
            Assert.Equal(2000, loaded.BestTime(PerfType.NAME));
            Assert.Equal(2500, loaded.AvgTime(PerfType.NAME));
            Assert.Equal(DateTime.Today.ToShortDateString(), loaded.LastQuized(PerfType.NAME));
            Assert.Equal("", loaded.LastQuized(PerfType.PHOTO));
        }

        [Fact]
        public void SelectPeopleSortsSlowestFirstAndFiltersByTag()
        {
            TestLibrary.Fresh();
            Person fast = Library.AddPerson("Fay", "Fast");
            Person slow = Library.AddPerson("Sam", "Slow");
            Person untested = Library.AddPerson("Uma", "New");
            fast.AddResult(PerfType.NAME, 1000);
            slow.AddResult(PerfType.NAME, 4000);
            fast.AddTag("team");
            untested.AddTag("team");

            ArrayList all = Library.SelectPeople(PerfType.NAME, DisplayType.FILTERED);
            Assert.Equal(new[] { untested, slow, fast }, all.Cast<Person>());
            // Untested people get the weight of the slowest known time: ceil(1 + 5 * (4000/1000 - 1)).
            Assert.Equal(16, untested.Frequency(PerfType.NAME));

            Library.AddTestFilter("team");
            ArrayList team = Library.SelectPeople(PerfType.NAME, DisplayType.FILTERED);
            Assert.Equal(new[] { untested, fast }, team.Cast<Person>());
        }

        [Fact]
        public void RenameToANewInitialKeepsThePersonAndTheirPhotos()
        {
            TestLibrary.Fresh();
            Person carol = Library.AddPerson("Carol", "Day");
            string photo = Path.Combine(Path.GetTempPath(), "peekaboo-rename.jpg");
            using (Bitmap bmp = new Bitmap(60, 80))
                bmp.Save(photo, ImageFormat.Jpeg);
            carol.AddPhoto(photo);

            // Nobody's initial is K yet, so the library has no K folder.
            Library.SetSelected(carol);
            Library.RenamePerson("Karol", "Day", "", "");

            TestLibrary.Reload();
            Person karol = Library.FindByGUID(carol.MyGuid);
            Assert.Equal("Karol Day", karol.FullName);
            Assert.Equal(1, karol.NumPhotos());
        }

        [Fact]
        public void RelationshipToADeletedPersonIsGoneAfterReload()
        {
            TestLibrary.Fresh();
            Person bob = Library.AddPerson("Bob", "Stone");
            Person dan = Library.AddPerson("Dan", "Hart");
            bob.AddRelationship(new Relationship(RType.FindByName("Boss of"), dan));
            bob.Save();
            Library.SetSelected(dan);
            Library.DeleteSelected();

            // Closes the notice that the missing link is being removed.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += delegate
            {
                foreach (UserMessage notice in Application.OpenForms.OfType<UserMessage>().ToList())
                    notice.Close();
            };
            answer.Start();
            TestLibrary.Reload();
            answer.Stop();

            Assert.Empty(Library.FindByGUID(bob.MyGuid).Relationships());
        }

        [Fact]
        public void SnapshotTotalsAreTheSumsOfTheLoadedSnapshots()
        {
            TestLibrary.Fresh();
            File.Delete(Options.WorkingDirectory + "NAMEsnp.pbo");
            LibrarySnapshot.LoadSnapshots();
            LibrarySnapshot.AddSnapshot(PerfType.NAME, 4000, 3);
            LibrarySnapshot.AddSnapshot(PerfType.NAME, 2500, 2);

            LibrarySnapshot.LoadSnapshots();
            LibrarySnapshot name = LibrarySnapshot.Get(PerfType.NAME);
            Assert.Equal(3, name.Snapshots.Count);
            Assert.Equal(6500, name.TotalDuration);
            Assert.Equal(5, name.TotalTrials);
        }
    }
}
