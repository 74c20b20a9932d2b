/*
 * Keeps every loaded Person in one static Library instance and serves a cached, sorted subset.
 * SelectPeople rebuilds that subset whenever a mutator marks the cache stale or the requested sort
 * or display type changes. During a rebuild each person gets a weight from their average response
 * time. The running sum of those weights becomes per-type offsets and a bin total, which
 * GetRandomPerson uses for a weighted draw, so people who are answered slowly come up more often.
 * InitLibrary must run before any other static member, because all of them go through the shared
 * instance. Tags, zip export and import, and CSV or text imports sit alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;    // MessageBox;
using System.Data;    // For csv import



using ICSharpCode.SharpZipLib.Zip;

namespace Peekaboo
{
    /// <summary>
    /// The static code reaches the instance members BinTotal, SetBinTotal and Bias through
    /// _Library.
    /// </summary>
    public class Library
    {
        /// <summary>
        /// Besides capping each person's biased average in SelectPeople, it is the fallback that
        /// LongestAvgTime and ShortestAvgTime return when the cached list gives no time.
        /// </summary>
        public const int maxTime = 10 * 1000;  // 10 seconds is max allowed time for test, more than that and you're really stalling
        /// <summary>
        /// The single shared instance behind every static member; it is null until InitLibrary
        /// creates it.
        /// </summary>
        static Library _Library;
        public Person selectedPerson;
        List<Person> _people;   // all people
        /// <summary>
        /// Multiplier in SelectPeople's weight formula 1 + bias × (time / shortest − 1). The
        /// constructor sets it to 5, and a larger value widens the gap between fast and slow
        /// people.
        /// </summary>
        int _bias;
        /// <summary>
        /// Per-type sums of all weights from the last rebuild for that type; FreqTotal hands them
        /// to GetRandomPerson as the upper bound of the draw.
        /// </summary>
        int _binTotalPhoto;
        int _binTotalName;
        int _binTotalDesc;
        PerfType _sortType;    // last compare type, used for resorting
        /// <summary>
        /// Null at construction and created only by ClearTestFilter.
        /// </summary>
        List<String> _tagFilters;
        /// <summary>
        /// Sorted result of the last SelectPeople rebuild, holding Person objects; SelectFirst,
        /// LongestAvgTime and ShortestAvgTime read it without rebuilding.
        /// </summary>
        ArrayList _selectedPeople;  // filtered people
        /// <summary>
        /// Set by every change to people, the archive flag or the filters; SelectPeople clears it
        /// when it rebuilds.
        /// </summary>
        bool _cacheStale;
        Dictionary<String, Tag> _tagDic;    // Master list of all tags.
        bool _isRegistered;                 // Flag for when we're registered.
        /// <summary>
        /// Starts as UNKNOWN so the first SelectPeople call always counts as a change and rebuilds.
        /// </summary>
        DisplayType _displayMode;           // Whether we're displaying select types
        bool _includeArchived;              // If people are archived don't display (ignore filter)

        public Library() {
            _people = new List<Person>();
            _selectedPeople = new ArrayList();
            _tagDic = new Dictionary<String, Tag>();
            _cacheStale = true;
            _bias = 5;
            _binTotalPhoto = 0;
            _binTotalName = 0;
            _binTotalDesc = 0;
            // Registration is read once here; RegisterPeekaboo refreshes it.
            _isRegistered = Register.IsRegistered();
            _displayMode = DisplayType.UNKNOWN;
        }

        /// <summary>
        /// Must run before LoadLibrary or any other static member. With no people loaded yet, the
        /// SelectPeople call only records ALPHA and COMPLETE as the current modes and returns an
        /// empty list.
        /// </summary>
        public static void InitLibrary() {
            _Library = new Library();
            SelectPeople(PerfType.ALPHA, DisplayType.COMPLETE);
            if (_Library._people.Count > 0) {
                _Library.selectedPerson = _Library._people[0];
            }
        }
        /// <summary>
        /// Only the FILTERED display mode reads this flag; marking the cache stale makes the next
        /// SelectPeople apply it.
        /// </summary>
        public static void SetIncludeArchive(bool value) {
            _Library._includeArchived = value;
            _Library._cacheStale = true;
        }
        public static bool IncludeArchived() {
            return _Library._includeArchived;
        }
        public static int LibrarySize() {
            return _Library._people.Count;
        }
        public static void SetSelected(Person curPerson) {
            _Library.selectedPerson = curPerson;
        }
        /// <summary>
        /// Uses the cached list as it stands, without rebuilding, so call SelectPeople first if the
        /// cache may be stale.
        /// </summary>
        public static void SelectFirst() {
            if (_Library._selectedPeople.Count > 0) {
                _Library.selectedPerson = (Person)_Library._selectedPeople[0];
            }
            else {
                _Library.selectedPerson = null;
            }
        }
        public static PerfType CompareType {
            get { return _Library._sortType; }
        }

        public static Person GetSelected() {
            return _Library.selectedPerson;
        }
        /// <summary>
        /// The second SelectPeople call returns the cache built by the first. With one candidate,
        /// that person is selected directly; with several, random draws repeat until one differs
        /// from the current selection. It returns false only when a draw finds nobody. Otherwise it
        /// returns true, including when no one qualifies and the selection stays as it was.
        /// </summary>
        public static bool SelectBest(PerfType testType, DisplayType displayType)  // Selects least known otherwise chooses a random person.
        {

            if (SelectPeople(testType, displayType).Count == 1)
            {
                SetSelected((Person)_Library._selectedPeople[0]);
            }
            else if (SelectPeople(testType, displayType).Count > 0)
            {
                Person person = null;
                while (person == null)
                {
                    person = GetRandomPerson(testType, displayType);
                    if (person == null)
                    {
                        return false;
                    }
                    // Reference comparison, so the same person is not quizzed twice in a row, unless
                    // nobody else matches the filter and test type; otherwise this would loop
                    // forever.
                    if (person == GetSelected() && NumValidPeople(testType) > 1)
                    {
                        // Discarding the draw sends the loop round for another weighted pick.
                        person = null;
                    }
                }   // while loop


                if (person != null)
                {
                    SetSelected(person);
                }
            }

            return true;
        }



        /// <summary>
        /// Maps familiarity 0..100 onto a red-to-yellow-to-green ramp: 0 gives (255,0,0), 50 gives
        /// (255,255,0) and 100 gives (0,255,0). For 75, red is 255 × (1 − 25/50) = 127 and green is
        /// 255. Values outside 0..100 push a component outside 0..255, and Color.FromArgb rejects
        /// that with an exception.
        /// </summary>
        public static Color GetFamiliarityColor(int familiarity)
        {
            int red;
            if (familiarity <= 50) red = 255;
            else red = (int)(255 * ((1.0) - (double)(familiarity - 50) / 50.0));

            int green;
            if (familiarity > 50) green = 255;
            else green = (int)(255 * ((double)(familiarity) / 50.0));


            return Color.FromArgb(red, green, 0);
        }
        /// <summary>
        /// Counts over the whole library rather than the cached subset, so the display mode has no
        /// effect on the result.
        /// </summary>
        public static int NumValidPeople(PerfType testType)
        {
            int numValidPeople = 0;
            foreach (Person person in _Library._people)
            {
                if (PersonMatchesFilter(person) && PersonMatchesTestType(person, testType))
                {
                    numValidPeople++;
                }
            }

            return numValidPeople;
        }


        /// <summary>
        /// Archived people never match. NAME and DESC need a non-empty string, PHOTO needs at least
        /// one photo, and ALPHA matches every other person; any other type falls through to false.
        /// </summary>
        public static bool PersonMatchesTestType(Person person, PerfType testType)
        {
            if (person.IsArchived) return false;
            switch (testType)
            {
                case PerfType.NAME:
                {
                    if (person.FullName != "") return true;
                }
                    break;
                case PerfType.PHOTO:
                {
                    if (person.NumPhotos() > 0) return true;
                }
                    break;
                case PerfType.ALPHA:
                {
                    return true;
                }
                case PerfType.DESC:
                {
                    if (person.Description != "") return true;
                }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Passes the current tag filter list to Person.HasTags, which decides the match.
        /// </summary>
        static bool PersonMatchesFilter(Person person)
        {
            return (person.HasTags(_Library._tagFilters));
        }

        /// <summary>
        /// Weighted draw over the cached list: with weights 3, 1 and 2 the offsets are 3, 4 and 6
        /// and the total is 6, so draws 1–3 pick the first person, 4 the second and 5–6 the third.
        /// It relies on SelectPeople having been rebuilt for the same testType before FreqTotal is
        /// read, as SelectBest ensures. For ALPHA, FreqTotal logs an error and returns 0.
        /// </summary>
        static Person GetRandomPerson(PerfType testType, DisplayType displayType)
        {
            // One is added so the draw runs 1..bin total, as Options.Rand(n) returns 0..n-1; a draw
            // of 0 would also land on the first person.
            int selectOffset = Options.Rand(FreqTotal(testType)) + 1;
            foreach (Person selectedPerson in SelectPeople(testType, displayType))
            {
                // The first person whose running offset reaches the draw wins. If that person
                // fails the filter or test type, later people are tried, and null comes back when
                // none qualifies.
                if (selectOffset <= selectedPerson.FrequencyOffset(testType) && PersonMatchesFilter(selectedPerson) && PersonMatchesTestType(selectedPerson, testType))
                {
                    Logger.Log(selectOffset.ToString() + ":" + selectedPerson.AvgTime(testType) + " " + selectedPerson.FrequencyOffsetString(testType) + " " + selectedPerson.FullName);
                    return selectedPerson;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search using Person.IsSame; returns the first match in load order, or null.
        /// </summary>
        public static Person PersonExists(Person newPerson) {
            foreach (Person person in _Library._people) {
                if (person.IsSame(newPerson)) {
                    return person;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive comparison of both name parts.
        /// </summary>
        public static bool NameExists(string firstName, string lastName)  // used to prevent duplicate names
        {
            foreach (Person person in _Library._people) {
                if (person.FirstName == firstName && person.LastName == lastName) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the given person's names with every library entry in up to six ways. Full name
        /// is checked against the other's full, maiden, nick and alternate forms, and the given
        /// person's maiden and alternate forms against the other's full name. A
        /// StringDiff.GetSimilarity score above 0.8 marks a match and skips the remaining checks
        /// for that entry. Empty maiden, nick and alternate names are not compared.
        /// </summary>
        public static List<Person> SimilarPeople(Person person)  // used compute a matching factor and display simalar names when adding people
        {
            List<Person> similarPeople = new List<Person>();
            foreach (Person thisPerson in _Library._people)
            {
                double similarity = 0;
                bool isSimilar = false;

                // Full Name
                similarity = StringDiff.GetSimilarity(person.FullName, thisPerson.FullName);
                if (similarity > 0.8) isSimilar = true;

                // maiden name
                if (!isSimilar)
                {
                    if (thisPerson.MaidenName != "")
                    {
                        similarity = StringDiff.GetSimilarity(person.FullName, thisPerson.FullMaidenName);
                        if (similarity > 0.8) isSimilar = true;
                    }
                }
                if (!isSimilar)
                {
                    if (person.MaidenName != "")
                    {
                        similarity = StringDiff.GetSimilarity(person.FullMaidenName, thisPerson.FullName);
                        if (similarity > 0.8) isSimilar = true;
                    }
                }

                // nickname
                if (!isSimilar)
                {
                    if (thisPerson.NickName != "")
                    {
                        similarity = StringDiff.GetSimilarity(person.FullName, thisPerson.FullNickName);
                        if (similarity > 0.8) isSimilar = true;
                    }
                }

                // Alternate Name
                if (!isSimilar)
                {
                    if (thisPerson.FullAlternateName != "")
                    {
                        similarity = StringDiff.GetSimilarity(person.FullName, thisPerson.FullAlternateName);
                        if (similarity > 0.8) isSimilar = true;
                    }
                }

                // Alternate Name comparison
                if (!isSimilar)
                {
                    if (person.FullAlternateName != "")
                    {
                        similarity = StringDiff.GetSimilarity(person.FullAlternateName, thisPerson.FullName);
                        if (similarity > 0.8) isSimilar = true;
                    }
                }

                // Save off person that matched
                if (isSimilar)
                {
                    similarPeople.Add(thisPerson);
                }
            }
            return similarPeople;
        }   // SimilarPeople

        /// <summary>
        /// Saves the new person before adding them, then marks the cache stale and selects them.
        /// The person is in _people but not in the cached list until the next SelectPeople.
        /// </summary>
        public static Person AddPerson(string firstName, string lastName)  // used to add new people
        {
            Person person = new Person();
            person.FirstName = firstName;
            person.LastName = lastName;
            person.Save();
            _Library._people.Add(person);
            _Library._cacheStale = true;
            SetSelected(person);
            return person;
        }
        /// <summary>
        /// Unlike the name overload, this does not call Save, so callers save first, as
        /// AddPeopleFromTextFile does.
        /// </summary>
        public static Person AddPerson(Person newPerson)  // used for adding a filled out person
        {
            _Library._people.Add(newPerson);
            _Library._cacheStale = true;
            SetSelected(newPerson);
            return newPerson;
        }

        /// <summary>
        /// Exact string match on MyGuid; returns null when absent.
        /// </summary>
        public static Person FindByGUID(string guid)  // used for selecting from test recent box
        {
            foreach (Person person in _Library._people) {
                if (person.MyGuid == guid) {
                    return person;
                }
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive prefix match in load order, so the first loaded person whose name
        /// starts with the text wins. An empty search string matches the first person.
        /// </summary>
        public static Person FindByName(string nameString)  // used for selecting from search box
        {
            foreach (Person person in _Library._people) {
                if (person.FullName.ToLower().StartsWith(nameString.ToLower())) {
                    return person;
                }
            }
            return null;
        }

        /// <summary>
        /// Acts on the current selection, so a person must be selected.
        /// </summary>
        public static void RenamePerson(string firstName, string lastName, string nickName, string maidenName)  // applying changes to name button used in person panel
        {
            _Library.selectedPerson.RenamePerson(firstName, lastName, nickName, maidenName);
        }

        /// <summary>
        /// Deletes the person's folder and everything under it from disk, then removes them from
        /// _people. The selection then moves to the first person in the library, or to null when
        /// none remain, rather than to a neighbour of the deleted one.
        /// </summary>
        public static void DeleteSelected()  // used for the button in person panel
        {
            Person selected = _Library.selectedPerson;
            if (selected == null) return;
            string dirName = selected.DirName;
            // When the folder is missing, the list and the selection are left untouched.
            if (!Directory.Exists(dirName))
            {
                MessageBox.Show("Attempting to delete a person that isn't in the database!");
                return;
            }

            System.IO.Directory.Delete(dirName, true);
            int idx = _Library._people.IndexOf(selected);
            _Library._people.Remove(selected);
            idx--;
            if (idx < 0) idx = 0;
            if (_Library._people.Count > 0)
            {
                _Library.selectedPerson = _Library._people[0];
            }
            else
            {
                _Library.selectedPerson = null;
            }

            _Library._cacheStale = true;
        }

        /// <summary>
        /// Only flips the in-memory flag and marks the cache stale, so display filters pick up the
        /// change.
        /// </summary>
        public static void ToggleArchiveSelected()  // used for the button in person panel
        {
            Person selected = _Library.selectedPerson;
            if (selected == null) return;

            selected.IsArchived = !selected.IsArchived;

            _Library._cacheStale = true;
        }

        /// <summary>
        /// Returns the average time of the first person in the cached list who matches the test
        /// type, so the answer depends on the sort order from the last rebuild. Returns maxTime
        /// when nobody matches.
        /// </summary>
        public static long LongestAvgTime(PerfType testType)
        {
            foreach (Person person in _Library._selectedPeople)
            {
                if (PersonMatchesTestType(person, testType))
                {
                    return (person.AvgTime(testType));
                }
            }
            return maxTime;
        }

        /// <summary>
        /// Takes the last person in the cached list without checking the test type; an empty cache
        /// gives maxTime.
        /// </summary>
        public static long ShortestAvgTime(PerfType testType)
        {
            int lastPersonIdx = _Library._selectedPeople.Count - 1;
            if (lastPersonIdx >= 0)
            {
                Person person = (Person)_Library._selectedPeople[lastPersonIdx];
                return (person.AvgTime(testType));
            }
            else
            {
                return maxTime;
            }
        }

        public static void ForceResort()
        {
            _Library._cacheStale = true;
        }

        /// <summary>
        /// When nothing has changed, returns the cached ArrayList itself rather than a copy.
        /// Otherwise it filters by display mode, sorts, and assigns weights. It then fills in
        /// offsets, ranks and familiarity for sortType. Changing sortType or displayType alone
        /// forces a rebuild, so alternating between types rebuilds on every call.
        /// </summary>
        public static ArrayList SelectPeople(PerfType sortType, DisplayType displayType) {
            bool forceUpdate = false;

            if (displayType != _Library._displayMode) {
                _Library._displayMode = displayType;
                forceUpdate = true;
            }
            if (sortType != _Library._sortType) { _Library._sortType = sortType;  forceUpdate = true; }

            if (!_Library._cacheStale && !forceUpdate) return _Library._selectedPeople;

            _Library._cacheStale = false;   // Clear Cache just in case we return out while incomplete

            _Library._selectedPeople = new ArrayList();
            // An empty library returns before any weights or bin totals are touched.
            if (_Library._people.Count == 0)
            {
                return (_Library._selectedPeople);
            }

            // Filter out subset if we have a filter
            foreach (Person person in _Library._people) {
                bool addPerson = false;

                // Filter by display mode.
                switch (_Library._displayMode) {
                    // COMPLETE keeps everyone, archived people included. TESTABLE drops archived
                    // people through PersonMatchesTestType. FILTERED keeps archived people only
                    // when IncludeArchived is on.
                    case DisplayType.COMPLETE:      addPerson = true;
                        break;
                    case DisplayType.FILTERED:  // Filtered by tag and/or archived
                        if (PersonMatchesFilter(person)) {
                            if (!person.IsArchived || IncludeArchived()) {
                                addPerson = true;
                            }
                        }
                        break;
                    case DisplayType.TESTABLE:      // Current test type criteria
                        if (PersonMatchesTestType(person, sortType)) addPerson = true;
                        break;
                    case DisplayType.FILTERED_AND_TESTABLE:     // Both of the above.
                        if (PersonMatchesFilter(person) && PersonMatchesTestType(person, sortType) && !person.IsArchived) addPerson = true;
                        break;
                        
                }
                // Save off allowable people
                if (addPerson) _Library._selectedPeople.Add(person);
            }   // Completed loop over all people

            // Returning here leaves the bin total from the previous rebuild for this type in
            // place.
            if (_Library._selectedPeople.Count == 0)
            {
                return (_Library._selectedPeople);
            }

            // SORT THE PEOPLE
            ArrayList comparePeople = _Library._selectedPeople;
            // ArrayList.Sort orders by Person's own comparison. That order fixes ranks and
            // offsets, and decides what LongestAvgTime and ShortestAvgTime return.
            comparePeople.Sort(); // Slow
            // /SORT THE PEOPLE

            // Find the longest and shortest average times for this test
            long longestTime = 0;
            // Only people with at least one presentation for the type contribute to these bounds.
            long shortestTime = maxTime;
            foreach (Person person in comparePeople)
            {
                if (person.NumPresentations(_Library._sortType) > 0)
                {
                    if (person.AvgTime(_Library._sortType) > longestTime)
                    {
                        longestTime = person.AvgTime(_Library._sortType);
                    }
                    if (person.AvgTime(_Library._sortType) < shortestTime)
                    {
                        shortestTime = person.AvgTime(_Library._sortType);
                    }
                }
            }
            // When nobody has a time yet, every testable person gets weight 1, which makes the
            // draw uniform, and the rest get 0.
            if (longestTime == 0) // No times were found, start over
            {
                foreach (Person person in comparePeople)
                {
                    // just use match filter here
                    if (PersonMatchesTestType(person, _Library._sortType))
                        person.SetFrequency(_Library._sortType, 1);
                    else
                        person.SetFrequency(_Library._sortType, 0);
                }
            }
            else // loop through people again and place them in bins based on frequency
            {
                foreach (Person person in comparePeople)
                {
                    // Untestable people get weight 0, so they add nothing to the bin total.
                    if (!PersonMatchesTestType(person, _Library._sortType))
                    {
                        person.SetFrequency(_Library._sortType, 0);
                        continue;
                    }
                    if (person.NumPresentations(_Library._sortType) == 0)
                    {
                        // Never-presented people are weighted as if they had the longest time:
                        // with bias 5, shortest 2000 ms and longest 6000 ms, 1 + 5 × (3 − 1) = 11.
                        person.SetFrequency(_Library._sortType, (int)Math.Ceiling(1 + (_Library.Bias * ((double)(longestTime) / shortestTime - 1))));
                    }
                    else
                    {
                        long averageTime = person.AvgTime(_Library._sortType);
                        int ageBias = person.AgeBias(_Library._sortType);   // In milliseconds

                        // Example with bias 5 and shortest 2000 ms: an average of 3000 plus an age
                        // bias of 1000 gives 4000, and 1 + 5 × (4000/2000 − 1) = 6. A person at
                        // the shortest time with no age bias gets 1. The cap keeps every weight at
                        // or below 1 + 5 × (10000/2000 − 1) = 21.
                        averageTime = Math.Min(maxTime, averageTime + ageBias);     // averageTime doesn't go over maxTime (10 seconds)
                                                                                    // presentation frequency is actually "complement" frequency
                        int presFreq = (int)Math.Ceiling(1 + (_Library.Bias * ((double)averageTime / shortestTime - 1)));
                        person.SetFrequency(_Library._sortType, presFreq);
                    }
                }
            }
            // The running total restarts at zero before the offsets are rebuilt. For ALPHA,
            // SetBinTotal ignores the value and BinTotal returns -1, so no total accumulates.
            _Library.SetBinTotal(_Library._sortType, 0);

            Logger.Log("--------" + _Library._sortType.ToString() + "--------");
            // These come from the cached order (first matching entry and last entry), not from the
            // bounds found above.
            long shortestTimeAvg = ShortestAvgTime(_Library._sortType);
            long longestTimeAvg = LongestAvgTime(_Library._sortType);
            foreach (Person person in comparePeople)
            {
                // Each offset is the running total including this person: weights 3, 1 and 2 give
                // offsets 3, 4 and 6 and a final total of 6.
                person.SetFrequencyOffset(_Library._sortType, _Library.BinTotal(_Library._sortType) + person.Frequency(_Library._sortType));  // Add frequency to the bin total
                // Rank is the position in the sorted list, counting from 0.
                person.SetRank(_Library._sortType, _Library._selectedPeople.IndexOf(person));
                person.SetFamiliarity(_Library._sortType, shortestTimeAvg, longestTimeAvg, person.AvgTime(_Library._sortType));
                _Library.SetBinTotal(_Library._sortType, _Library.BinTotal(_Library._sortType) + person.Frequency(_Library._sortType));
                Logger.Log(person.AvgTime(_Library._sortType) + " " + person.FrequencyOffsetString(_Library._sortType) + " " + person.FullName);
            }

            return (_Library._selectedPeople);
        }   // SelectPeople




        /* Tags */
        public static void AddTag(string tag) {
            // A new name gets a fresh Tag; a known name only has AddUse called on its existing
            // Tag.
            Tag thisTag = null;
            if (_Library._tagDic.TryGetValue(tag, out thisTag)) {
                thisTag.AddUse();
            }
            else {
                Tag newTag = new Tag(tag);
                _Library._tagDic.Add(tag, newTag);
            }
        }

        public static void RemoveTag(string tag) {
            // Unknown names are ignored, and the dictionary entry stays whatever RemoveUse does.
            Tag thisTag = null;
            if (_Library._tagDic.TryGetValue(tag, out thisTag)) {
                thisTag.RemoveUse();
            }
        }

        /* Fields */
        public static void AddField(string tag) {
            // Fields share the tag dictionary, so a field and a tag with the same name share one
            // Tag entry.
            Tag thisTag = null;
            if (_Library._tagDic.TryGetValue(tag, out thisTag)) {
                thisTag.AddUse();
            }
            else {
                Tag newTag = new Tag(tag);
                _Library._tagDic.Add(tag, newTag);
            }
        }
        public static void LoadLibrary(LoadWait loadWait)
        {
            // Nothing is loaded when the library folder is missing. People are appended to _people
            // without clearing it first.
            DirectoryInfo directory = new DirectoryInfo(Options.LibraryDirectory);
            if (directory.Exists)
            {
                // Get first two sub directories
                DirectoryInfo[] topLevelDirs = directory.GetDirectories();
                // Full paths of second-level folders; each one is loaded as a person, and anything
                // at other depths is ignored.
                List<string> dir2List = new List<string>();
                // loop through first two sub directories
                foreach (DirectoryInfo topLevelDir in topLevelDirs)
                {
                    DirectoryInfo tld = new DirectoryInfo(topLevelDir.FullName);
                    DirectoryInfo[] tlds = tld.GetDirectories();

                    // get third level directories
                    foreach (DirectoryInfo tl2 in tlds)
                    {
                        dir2List.Add(tl2.FullName);
                    }
                }   // Loop to get directory tree
                int dirCount = dir2List.Count;
                // When unregistered with more folders than MaxContacts, the warning dialog is a
                // chance to register. If the user is still unregistered afterwards, only the first
                // MaxContacts folders in listing order are loaded.
                if (!IsRegistered && dirCount > Options.MaxContacts)
                {
                    RegisterWarning regWarn = new RegisterWarning();
                    regWarn.StartPosition = FormStartPosition.CenterParent;
                    regWarn.ShowDialog();
                    if (!IsRegistered)
                    {
                        dirCount = Options.MaxContacts;
                    }
                }   // Only the register up to X people
                // The progress range uses the full folder count even when loading is capped.
                loadWait.InitProgress(dir2List.Count);
                for (int i = 0; i < dirCount; i++)
                {
                    string path = dir2List[i];
                    Person person = new Person();
                    person.Load(path);
                    _Library._people.Add(person);
                    loadWait.SetProgress(i);
                }
                // A second pass runs VerifyData on every person in _people, including any present
                // before this load.
                loadWait.InitProgress(_Library._people.Count);
                // NOW VERIFY ALL THE DATA
                for (int i = 0; i < _Library._people.Count; i++)
                {
                    Person person = _Library._people[i];
                    person.VerifyData();
                    loadWait.SetProgress(i);
                }
                if (_Library._people.Count > 0) {
                    _Library.selectedPerson = _Library._people[0];
                }
                _Library._cacheStale = true;
            }   // If directory exists
        }   // LoadLibrary


        /// <summary>
        /// Static counterpart of BinTotal. ALPHA keeps no bin total, so asking for it logs
        /// PERF_ALPHA_IN_FREQ_TOTAL and yields 0.
        /// </summary>
        public static int FreqTotal(PerfType perfType)
        {
            switch (perfType)
            {
                case PerfType.PHOTO:
                    {
                        return (_Library._binTotalPhoto);
                    }

                case PerfType.NAME:
                    {
                        return (_Library._binTotalName);
                    }

                case PerfType.DESC:
                    {
                        return (_Library._binTotalDesc);
                    }

                case PerfType.ALPHA:
                    {
                        Error.LogError(ErrorType.PERF_ALPHA_IN_FREQ_TOTAL, "");
                        return (0);
                    }

                // Unknown types yield -1.
                default: return (-1);
            }
        }   // FreqTotal

        /// <summary>
        /// ALPHA and unknown types give -1, which SelectPeople's offset loop then uses as its
        /// starting total.
        /// </summary>
        public int BinTotal(PerfType sortType)
        {
            switch (sortType)
            {
                case PerfType.PHOTO:
                    {
                        return (_binTotalPhoto);
                    }

                case PerfType.NAME:
                    {
                        return (_binTotalName);
                    }

                case PerfType.DESC:
                    {
                        return (_binTotalDesc);
                    }
                case PerfType.ALPHA:
                    {
                        return (-1);
                    }
                default: return (-1);
            }
        }   // BinTotal

        /// <summary>
        /// ALPHA and unknown types are ignored, so their totals never change.
        /// </summary>
        public void SetBinTotal(PerfType sortType, int binTotal)
        {
            switch (sortType)
            {
                case PerfType.PHOTO:
                    {
                        _binTotalPhoto = binTotal;
                        break;
                    }

                case PerfType.NAME:
                    {
                        _binTotalName = binTotal;
                        break;
                    }

                case PerfType.DESC:
                    {
                        _binTotalDesc = binTotal;
                        break;
                    }

                case PerfType.ALPHA:
                    {
                        break;
                    }

                default: break;
            }
        }   // SetBinTotal

        public static Dictionary<String, Tag> TagList {
            get { return _Library._tagDic; }
        }

        /// <summary>
        /// Replaces the list instead of clearing it, so a list obtained earlier from GetTestFilters
        /// no longer tracks the filter.
        /// </summary>
        public static void ClearTestFilter() {
            _Library._tagFilters = new List<string>();
            _Library._cacheStale = true;
        }
        public static void AddTestFilter(String tag) {
            // Duplicates are ignored and leave the cache as it is. The list must already exist
            // from ClearTestFilter.
            if (!_Library._tagFilters.Contains(tag)) {
                _Library._tagFilters.Add(tag);
                _Library._cacheStale = true;
            }
        }

        public static List<string> GetTestFilters() {
            // Returns the live list; adding to it directly does not mark the cache stale.
            return _Library._tagFilters;
        }

        /// <summary>
        /// Changing the bias does not mark the cache stale, so new weights appear only after the
        /// next rebuild.
        /// </summary>
        public int Bias {
            get { return _bias; }
            set { _bias = value; }
        }

        public static void RegisterPeekaboo(string regID)
        {
            // The flag is re-read after saving, so it reflects whatever Register.IsRegistered
            // reports once the ID is stored.
            Register.SaveUserRegistry(regID);
            _Library._isRegistered = Register.IsRegistered();
        }
        public static bool IsRegistered {
            get { return _Library._isRegistered; }
        }

        public static void ExportLibrary(String saveFN) {
            // Zips the whole library folder, recursively, into saveFN.
            FastZip fastZip = new FastZip();
            fastZip.CreateZip(saveFN, Options.LibraryDirectory, true, "");
        }

        public static int ImportLibrary(String importFN) {
            // Extracts into the import folder and returns how many top-level folders it then
            // holds, counting any left there from before. Nothing is added to the library here.
            string outDir = Options.ImportDirectory;
            ExtractZipEntries(importFN, outDir);
            DirectoryInfo dir = new DirectoryInfo(outDir);
            if (dir.Exists) {
                DirectoryInfo[] dirs = dir.GetDirectories();
                return (dirs.Length);
            }
            else {
                return (0);
            }
        }   // ImportLibrary

        private static void ExtractZipEntries(string zipFN, string outDir) {
            // An empty outDir means the current directory. The separator appended to basePrefix
            // stops a sibling such as C:\imp2 from passing as inside C:\imp.
            string baseDir = Path.GetFullPath(String.IsNullOrEmpty(outDir) ? "." : outDir);
            string basePrefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            using (ZipFile zipFile = new ZipFile(zipFN)) {
                foreach (ZipEntry entry in zipFile) {
                    string entryPath = Path.GetFullPath(Path.Combine(baseDir, entry.Name));
                    // Entries whose resolved path falls outside the output folder, such as
                    // ../x.txt, are skipped; the prefix check ignores case.
                    if (!entryPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)) continue;
                    if (entry.IsDirectory) {
                        Directory.CreateDirectory(entryPath);
                        continue;
                    }
                    if (!entry.IsFile) continue;
                    // Parent folders are created even when the archive has no entry for them, and
                    // File.Create overwrites any existing file.
                    Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                    using (Stream input = zipFile.GetInputStream(entry))
                    using (FileStream output = File.Create(entryPath)) {
                        input.CopyTo(output);
                    }
                }
            }
        }



        #region Import

        // CSV Import
        static int GetCSVColumnNum(string header, string columnName) {
            // Splits the header on commas and matches names case-insensitively; returns -1 when
            // absent.
            string[] columns = header.Split(',');
            for (int col = 0; col < columns.Length; col++) {
                string column = columns[col];
                if (column.ToLower() == columnName.ToLower()) {
                    return col;
                }
            }
            return -1;
        }
        static string FirstNameFromFullName(string fullName) {
            // Returns the first space-separated token: "Ann Marie Lee" gives "Ann".
            string[] names = fullName.Split(' ');
            return (names[0]);
        }
        static string LastNameFromFullName(string fullName) {
            // Returns the last token, so middle names drop: "Ann Marie Lee" gives "Lee", and a
            // single word gives an empty last name.
            string[] names = fullName.Split(' ');
            if (names.Length < 2) return ("");
            return (names[names.Length - 1]);
        }

        static int GetCSVColumnNum(DataTable dTable, string columnName) {
            // Row 0 is treated as the header and matched exactly, case included; the table needs
            // at least one row.
            DataRow dRow = dTable.Rows[0];
            for (int i = 0; i < dRow.ItemArray.Length; i++) {
                string item = dRow.ItemArray[i].ToString();
                if (item == columnName) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The names start empty on each row, so a row without a valid name is skipped instead of
        /// taking the previous row's name.
        /// </summary>
        public static List<Person> GetPeopleFromCSV(string importFN) {
            List<Person> newPeople = new List<Person>();

            // The whole file is read into memory before CsvParser.Parse turns it into a table.
            StreamReader sReader = new StreamReader(importFN);
            string data = sReader.ReadToEnd();
            sReader.Close();
            DataTable dTable = CsvParser.Parse(data);

            // Missing columns give -1, and their values are then never read.
            int iFirstName =  GetCSVColumnNum(dTable, "First Name");
            int iLastName  =  GetCSVColumnNum(dTable, "Last Name");
            int iName =       GetCSVColumnNum(dTable, "Name");
            int iEmail =      GetCSVColumnNum(dTable, "E-mail Address");
            int iMobile =     GetCSVColumnNum(dTable, "Mobile Phone");
            int iEmployer =   GetCSVColumnNum(dTable, "Company");
            int iPosition =   GetCSVColumnNum(dTable, "Job Title");


            string firstName = "";
            string lastName = "";
            // These are set only when their column exists. With the column present, each row
            // overwrites them; without it, they stay empty.
            string fullName = "";
            string email = "";
            string mobile = "";
            string employer = "";
            string position = "";

            // loop through people
            for (int row = 1; row < dTable.Rows.Count; row++) {
                firstName = "";
                lastName = "";
                if (iFirstName  >= 0)  firstName   = (string)dTable.Rows[row][iFirstName];
                if (iLastName   >= 0)  lastName    = (string)dTable.Rows[row][iLastName];
                if (iName       >= 0)  fullName    = (string)dTable.Rows[row][iName];
                if (iEmail      >= 0)  email       = (string)dTable.Rows[row][iEmail];
                if (iMobile     >= 0)  mobile      = (string)dTable.Rows[row][iMobile];
                if (iEmployer   >= 0)  employer    = (string)dTable.Rows[row][iEmployer];
                if (iPosition   >= 0)  position    = (string)dTable.Rows[row][iPosition];

                // Generate first and last name from the full name
                if (fullName != "") {
                    firstName = FirstNameFromFullName(fullName);
                    lastName = LastNameFromFullName(fullName);
                }

                // If first name or last name is an email address then set to blank
                if (firstName.Contains("@")) firstName = "";
                if (lastName.Contains("@")) lastName = "";

                // Verify and Clean names
                if (firstName != "") firstName = Options.CleanString(firstName);
                if (lastName != "") lastName = Options.CleanString(lastName);

                // Person must have first and last name set.
                if (firstName != "" && lastName != "") {
                    Person newPerson = new Person();
                    newPerson.PersonType = PersonType.IMPORT;
                    newPerson.FirstName = firstName;
                    newPerson.LastName = lastName;

                    // Optional default tags.
                    if (email != "") {
                        KeyValue newKeyValue = new KeyValue("Email", email);
                        newPerson.AddKeyValue(newKeyValue);
                    }
                    if (mobile != "") {
                        KeyValue newKeyValue = new KeyValue("Mobile", mobile);
                        newPerson.AddKeyValue(newKeyValue);
                    }
                    if (employer != "") {
                        KeyValue newKeyValue = new KeyValue("Employer", employer);
                        newPerson.AddKeyValue(newKeyValue);
                    }
                    if (position != "") {
                        KeyValue newKeyValue = new KeyValue("Position", position);
                        newPerson.AddKeyValue(newKeyValue);
                    }

                    // People are only collected here; nothing is saved or added to the library.
                    newPeople.Add(newPerson);
                }   // If we have names
            }   // Loop through new table
            return newPeople;
        }   // GetPeopleFromCSV

        /// <summary>
        /// An existing person is kept only when HasChangedData is true; new people are always
        /// kept.
        /// </summary>
        public static List<Person> RemoveExistingPeopleWithNoChanges(List<Person> newList) {
            // Matching goes through PersonExists, and the imported object is the one kept, not the
            // existing one.
            List<Person> importList = new List<Person>();
            foreach (Person person in newList)
            {
                Person existPerson = PersonExists(person);
                // If it already exists then check for changed data
                if (existPerson != null)
                {
                    if (existPerson.HasChangedData(person))
                    {
                        importList.Add(person);
                    }
                }
                else // person is new
                {
                    importList.Add(person);
                }
            }
            return importList;
        }   // RemoveExistingPeopleWithNoChanges

        public static void DeleteFiltered()
        {
            // Runs only in debug mode with a test library. It deletes from disk every person
            // outside the FILTERED selection, iterating a copy because DeleteSelected removes from
            // _people. Each deletion marks the cache stale, so the next SelectPeople call rebuilds
            // with the same filter. If anyone is deleted, the selection ends on the first
            // remaining person.
            if (Error.DebugMode && Options.testLibrary) {
                // copy the list
                List<Person> peopleCopy = new List<Person>();
                foreach (Person person in _Library._people) {
                    peopleCopy.Add(person);
                }
                foreach (Person person in peopleCopy) {
                    if (!SelectPeople(PerfType.ALPHA, DisplayType.FILTERED).Contains(person)) {
                        SetSelected(person);
                        DeleteSelected();
                    }
                }   // for all people
            }
        }   // DeleteFiltered


        /// <summary>
        /// Lines starting with "}" begin a person and "{" lines append to their description; each
        /// person is saved when the next "}" line arrives, and the last one at the end of the file.
        /// </summary>
        public static void AddPeopleFromTextFile(string importFN) {
            // Reads the whole file; splitting on '\n' drops blank lines, and lines starting with
            // neither brace are ignored.
            StreamReader sReader = new StreamReader(importFN);
            string data = sReader.ReadToEnd();
            sReader.Close();
            string[] strLines = data.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Person lastPerson = null;

            for (int i = 0; i < strLines.Length; i++) {
                string line = strLines[i];

                // if it's a person
                if (line.StartsWith("}")) 
                {
                    if (lastPerson != null) {
                        lastPerson.Save();
                        // Save writes the person to disk before AddPerson puts them in the library
                        // and selects them.
                        AddPerson(lastPerson);
                        lastPerson = null;
                    }

                    // The whole line, brace included, goes to Options.CleanString. If that leaves
                    // nothing, no person is started, and any following "{" line aborts the import.
                    string name = Options.CleanString(line);
                    if (name != "") {
                        lastPerson = new Person();
                        lastPerson.PersonType = PersonType.LIVE;
                        lastPerson.FirstName = name;
                    }
                }   // If person
                    // else if info line
                else if (line.StartsWith("{")) 
                {
                    // Aborting here keeps every person already saved and added.
                    if (lastPerson == null) {
                        MessageBox.Show("Parse Error! No person.");
                        return;
                    }
                    // Spaces and braces are trimmed from both ends and double quotes become single
                    // quotes; description lines are joined with no separator.
                    string parsedLine = line.Trim(' ', '{');
                    parsedLine = parsedLine.Replace('"', '\'');

                    lastPerson.Description += (parsedLine);
                }   // if else if line attached to person

            }   // Loop through all lines
            // The last person has no following "}" line, so they are flushed here.
            if (lastPerson != null) {
                lastPerson.Save();
                AddPerson(lastPerson);
            }
        }   // AddPeopleFromTextFile
        #endregion

    }   // Library
}   // Peekaboo
