/*
 * Exercises the classic static Library against real files in the working folder and the temp
 * folder. Nearly every test starts with TestLibrary.Fresh, builds people through Library and
 * Person calls, then often calls TestLibrary.Reload so that assertions read what came back from
 * disk rather than what is still in memory. Because every test shares the one static Library, an
 * earlier test's people, filter or selection would leak into the next without that reset. Other
 * tests cover quiz ordering and weighting, selection of the next person, CSV and text imports,
 * recursive folder deletion, renaming with photos, dangling relationships and snapshot totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
            // An event saved with no place given.
            bob.AddEvent(new PEvent { Date = new DateTime(2021, 1, 2), Description = "Lunch" });
            // Only Bob is saved explicitly, yet the assertions still expect all of Ann's details
            // after the reload.
            bob.Save();

            TestLibrary.Reload();

            // Loading marks the cache stale, so the empty list cached before it is rebuilt.
            Assert.Equal(2, Library.SelectPeople(PerfType.ALPHA, DisplayType.COMPLETE).Count);
            Person loaded = Library.FindByGUID(ann.MyGuid);
            Assert.Equal(new[] { "work" }, loaded.Tags());
            // Ann is the only person tagged "work", so the reloaded tag list counts one use.
            Assert.Equal(1, Library.TagList["work"].NumUses);
            Assert.Equal("ann@example.com", loaded.GetKeyValueString("Email"));
            PEvent met = loaded.Events().Single();
            Assert.Equal(new DateTime(2020, 5, 17), met.Date);
            Assert.Equal("Paris", met.Location);
            Relationship rel = loaded.Relationships().Single();
            Assert.Equal("Works for", rel.Type.Name);
            // The relationship must resolve to the very instance the reloaded library holds for
            // Bob, not to a separate copy.
            Assert.Same(Library.FindByGUID(bob.MyGuid), rel.To);
            // Two NAME results of 3000 and 2000 give two presentations, a best time of 2000 and an
            // average of (3000 + 2000) / 2 = 2500.
            Assert.Equal(2, loaded.NumPresentations(PerfType.NAME));
            Assert.Equal(2000, loaded.BestTime(PerfType.NAME));
            Assert.Equal(2500, loaded.AvgTime(PerfType.NAME));
            // A quizzed type reports today's short date, and a type never quizzed reports an empty
            // string.
            Assert.Equal(DateTime.Today.ToShortDateString(), loaded.LastQuizzed(PerfType.NAME));
            Assert.Equal("", loaded.LastQuizzed(PerfType.PHOTO));
            Assert.Equal("Lunch", Library.FindByGUID(bob.MyGuid).Events().Single().Description);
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

            // Slowest first means the person with no time comes first, then Sam at 4000, then Fay
            // at 1000.
            ArrayList all = Library.SelectPeople(PerfType.NAME, DisplayType.FILTERED);
            Assert.Equal(new[] { untested, slow, fast }, all.Cast<Person>());
            // Untested people get the weight of the slowest known time: ceil(1 + 5 * (4000/1000 - 1)).
            Assert.Equal(16, untested.Frequency(PerfType.NAME));

            // With the "team" filter on, Sam drops out because he has no tag, and the other two
            // keep their relative order.
            Library.AddTestFilter("team");
            ArrayList team = Library.SelectPeople(PerfType.NAME, DisplayType.FILTERED);
            Assert.Equal(new[] { untested, fast }, team.Cast<Person>());
        }

        [Fact]
        public void SelectBestEndsWhenOnlyTheSelectedPersonIsTestable()
        {
            TestLibrary.Fresh();
            Person ann = Library.AddPerson("Ann", "Lee");
            Library.AddPerson("Bob", "Stone").IsArchived = true;
            Library.SetSelected(ann);

            // Runs on a background thread so that a SelectBest that never returns fails the test
            // after 5 s instead of hanging the runner.
            System.Threading.Thread pick = new System.Threading.Thread(() => Library.SelectBest(PerfType.NAME, DisplayType.COMPLETE)) { IsBackground = true };
            pick.Start();
            Assert.True(pick.Join(5000), "SelectBest did not return");
            Assert.Same(ann, Library.GetSelected());
        }

        [Fact]
        public void ImportsReadEveryPersonAndKeepOnlyNewOrChangedOnes()
        {
            TestLibrary.Fresh();
            string csv = Path.Combine(Path.GetTempPath(), "peekaboo-import.csv");
            // The row with an empty name is skipped, while the row with an empty e-mail is still
            // read, which gives two people.
            File.WriteAllText(csv, "Name,E-mail Address\nAnn Lee,ann@example.com\n,nobody@example.com\nBob Stone,\n");
            Assert.Equal(new[] { "Ann Lee", "Bob Stone" }, Library.GetPeopleFromCSV(csv).Select(p => p.FullName));

            Library.AddPerson("Ann", "Lee");
            Library.AddPerson("Bob", "Stone");
            // Ann differs from the stored person only by nickname, Bob matches exactly and Cy is
            // new, so only Bob is dropped.
            Person changed = new Person { FirstName = "Ann", LastName = "Lee", NickName = "Annie" };
            Person same = new Person { FirstName = "Bob", LastName = "Stone" };
            Person fresh = new Person { FirstName = "Cy", LastName = "Park" };
            List<Person> kept = Library.RemoveExistingPeopleWithNoChanges(new List<Person> { changed, same, fresh });
            Assert.Equal(new[] { "Ann Lee", "Cy Park" }, kept.Select(p => p.FullName));

            string text = Path.Combine(Path.GetTempPath(), "peekaboo-import.txt");
            // A line starting with "}" names a person and the following "{" line becomes that
            // person's description.
            File.WriteAllText(text, "}Dee\n{likes tea\n}Eve\n{plays chess\n");
            Library.AddPeopleFromTextFile(text);
            Assert.Equal("likes tea", Library.FindByName("Dee").Description);
            Assert.Equal("plays chess", Library.FindByName("Eve").Description);
        }

        [Fact]
        public void DeleteSubFoldersRemovesMatchingFoldersNestedInOneAnother()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The "old1" folder holds "keep", which in turn holds "old2", so matches are nested
            // inside a non-matching folder.
            Directory.CreateDirectory(Path.Combine(root, "old1", "keep", "old2"));
            Directory.CreateDirectory(Path.Combine(root, "keep"));
            File.WriteAllText(Path.Combine(root, "old1", "keep", "old2", "x.txt"), "x");

            Options.DeleteSubFolders(root, "old*", true);

            // Only the top-level "keep" survives, because the nested "keep" went away with its
            // "old1" parent.
            Assert.Equal(new[] { Path.Combine(root, "keep") }, Directory.GetDirectories(root));
        }

        [Fact]
        public void RenameToANewInitialKeepsThePersonAndTheirPhotos()
        {
            TestLibrary.Fresh();
            Person carol = Library.AddPerson("Carol", "Day");
            string photo = Path.Combine(Path.GetTempPath(), "peekaboo-rename.jpg");
            // A blank 60x80 JPEG is enough to act as a photo file.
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
                // The open forms are copied with ToList first because closing a form changes
                // Application.OpenForms during the loop.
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
            // Deleting the NAME snapshot file first means the later loads see only what this test
            // adds.
            File.Delete(Options.WorkingDirectory + "NAMEsnp.pbo");
            LibrarySnapshot.LoadSnapshots();
            LibrarySnapshot.AddSnapshot(PerfType.NAME, 4000, 3);
            LibrarySnapshot.AddSnapshot(PerfType.NAME, 2500, 2);

            LibrarySnapshot.LoadSnapshots();
            LibrarySnapshot name = LibrarySnapshot.Get(PerfType.NAME);
            Assert.Equal(3, name.Snapshots.Count);
            // The totals are the sums of the two added snapshots: 4000 + 2500 = 6500 ms over 3 + 2
            // = 5 trials.
            Assert.Equal(6500, name.TotalDuration);
            Assert.Equal(5, name.TotalTrials);
        }
    }
}
