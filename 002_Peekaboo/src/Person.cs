/*
 * Holds one person's record for a face-and-name quiz library: names, description, tags, key/value
 * facts, events, relationships, social-network entries, photo files, and three Performance records
 * that track quiz timing. Each person is persisted as an XML file named data.pbd in a folder built
 * from the person's type and names. Save writes that file, and several mutators call it straight
 * away; Load rebuilds the object from the file and scans the same folder for photos. Import
 * support works in three steps: IsSame and HasChangedData compare a candidate with an existing
 * person, MergedPerson builds a TEMP copy combining both, and CommitImport turns that copy into a
 * LIVE person and registers it with Library. A static nickname table shared by all instances
 * supplies alternate first names, and tag changes are mirrored to Library through AddTag and
 * RemoveTag calls.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Peekaboo
{
    public class Person : IComparer, IComparable
    {
        /// <summary>
        /// Built lazily on the first GetAlternateName call and shared by every Person; each entry
        /// maps a first name to its short form and back again.
        /// </summary>
        static private Dictionary<string, string> _nicknameList;

        string _firstName;
        string _lastName;
        string _altName;
        /// <summary>
        /// Cleaned concatenation of first and last name used as the folder name; stays null until
        /// DirName computes it, and the name setters null it again.
        /// </summary>
        string _dirName;
        string _description;
        List<string> _photoFNs;
        /// <summary>
        /// Position in _photoFNs that GetNextPhoto returns next; it is written to and read back
        /// from the PhotoIndex element.
        /// </summary>
        int _nextPhotoIndex;
        List<string> _tags;
        List<KeyValue> _keyValues;
        /// <summary>
        /// One record per quiz type; GetPerformance also maps PerfType.ALPHA onto
        /// _photoPerformance, so those two types share statistics.
        /// </summary>
        Performance _photoPerformance;
        Performance _namePerformance;
        Performance _descPerformance;
        DateTime _creationDate;
        PersonType _personType;
        List<SocialNet> _socialNets;
        List<PEvent> _events;
        List<Relationship> _relationships;
        bool _isArchived = false;
        public string NickName        { get; set; }
        public string MaidenName      { get; set; }
        /// <summary>
        /// Each new instance gets a fresh GUID, which Load or MergedPerson may overwrite; IsSame
        /// treats equal GUIDs as the same person.
        /// </summary>
        public string MyGuid          { get; set; }

        /// <summary>
        /// Creates a new Person
        /// </summary>
        public Person()
        {
            // At construction _tags is still null, so ClearTags makes no Library calls here and
            // just creates the empty photo and tag lists.
            Clear();
            _photoPerformance = new Performance();
            _namePerformance = new Performance();
            _descPerformance = new Performance();

            // These defaults hold only until Load replaces the creation date and any other
            // elements present in the file.
            _creationDate = DateTime.Today;
            _personType = PersonType.LIVE;
            _nextPhotoIndex = 0;

            MyGuid = System.Guid.NewGuid().ToString();

            _socialNets = new List<SocialNet>();
            _keyValues = new List<KeyValue>();
            _events = new List<PEvent>();
            _relationships = new List<Relationship>();
            _firstName = "";
            _lastName = "";
            // Null rather than empty, so the first read of AlternateName performs the nickname
            // lookup.
            _altName = null;
            NickName = "";
            MaidenName = "";
        }
        /// <summary>
        /// Replaces the photo list with a new empty one without touching files on disk. Load
        /// appends tags to the existing list instead of replacing it, so RenamePerson calls Clear
        /// before Load.
        /// </summary>
        public void Clear()
        {
            _photoFNs = new List<string>();
            ClearTags();
        }
        /// <summary>
        /// Every current tag is passed to Library.RemoveTag before the list is replaced, mirroring
        /// the Library.AddTag call made when the tag was added or loaded.
        /// </summary>
        public void ClearTags()
        {
            if (_tags != null)
            {
                foreach (string tag in _tags)
                {
                    Library.RemoveTag(tag);
                }
            }
            _tags = new List<string>();
        }
        /// <summary>
        /// Looks the name up exactly and case-sensitively, returning its partner or "" if the name
        /// is not listed. Example: "Mike" gives "Michael", "Michael" gives "Mike", and "mike" gives
        /// "".
        /// </summary>
        static public string GetAlternateName(string name)
        {
            if (_nicknameList == null)
                InitNicknames();

            string altName = "";
            if (_nicknameList.TryGetValue(name, out altName))
                return altName;
            
            return "";
        }
        /// <summary>
        /// Stores the pair in both directions. Dictionary.Add throws ArgumentException on a
        /// repeated key, so a name may appear in only one pair in the table.
        /// </summary>
        static private void AddNickname(string name1, string name2)
        {
            _nicknameList.Add(name1, name2);
            _nicknameList.Add(name2, name1);
        }
        static private void InitNicknames()
        {
            _nicknameList = new Dictionary<string, string>();
            AddNickname("Charles",     "Chuck"     );
            AddNickname("Christopher", "Chris"     );
            AddNickname("Daniel",      "Dan"       );
            AddNickname("David"      , "Dave"      );
            AddNickname("Douglas"    , "Doug"      );
            AddNickname("Elizabeth"  , "Liz"       );
            AddNickname("Frederic"   , "Fred"      );
            AddNickname("Gregory"    , "Greg"      );
            AddNickname("Jacob"      , "Jake"      );
            AddNickname("Jonathan"   , "John"      );
            AddNickname("Joshua"     , "Josh"      );
            AddNickname("Jennifer"   , "Jen"       );
            AddNickname("Kimberly"   , "Kim"       );
            AddNickname("Matthew"    , "Matt"      );
            AddNickname("Michael"    , "Mike"      );
            AddNickname("Patrick"    , "Pat"       );
            AddNickname("Phillip"    , "Phil"      );
            AddNickname("Robert"     , "Rob"       );
            AddNickname("Russel"     , "Russ"      );
            AddNickname("Samantha"   , "Sam"       );
            AddNickname("Stephanie"  , "Steph"     );
            AddNickname("William"    , "Bill"      );
        }
        /// <summary>
        /// Updates the first entry of the same network type, overwriting only the fields passed as
        /// non-empty strings; otherwise it appends a new entry holding the values as given, null
        /// included. Both branches save to disk immediately.
        /// </summary>
        public void SetSocialNet(SocialNetType netType, string URL, string profileID)
        {
            foreach(SocialNet sn in _socialNets)
            {
                if(sn.netType == netType)
                {
                    if (URL != null && URL != "")
                        sn.URL = URL;
                    if (profileID != null && profileID != "")
                        sn.profileID = profileID;
                    Save();
                    return;
                }
            }
            {
                SocialNet sn = new SocialNet();
                sn.netType = netType;
                sn.URL = URL;
                sn.profileID = profileID;
                _socialNets.Add(sn);
                Save();
            }
        }
        /// <summary>
        /// Returns the URL of the first entry of that type, or null if this person has no such
        /// entry.
        /// </summary>
        public string GetSocialNetURL(SocialNetType netType)
        {
            foreach (SocialNet sn in _socialNets)
            {
                if (sn.netType == netType)
                    return sn.URL;
            }
            return null;
        }
        /// <summary>
        /// Returns the profile ID of the first entry of that type, or null if this person has no
        /// such entry.
        /// </summary>
        public string GetSocialNetProfileID(SocialNetType netType)
        {
            foreach (SocialNet sn in _socialNets)
            {
                if (sn.netType == netType)
                    return sn.profileID;
            }
            return null;
        }
        /// <summary>
        /// Any PerfType without a case returns null, and each caller below dereferences the result
        /// without checking it.
        /// </summary>
        Performance GetPerformance(PerfType perfType)
        {
            switch (perfType)
            {
                case PerfType.PHOTO: return _photoPerformance;
                case PerfType.NAME:  return _namePerformance;
                case PerfType.DESC:  return _descPerformance;
                case PerfType.ALPHA: return _photoPerformance;
                default:             return null;
            }
        }

        /// <summary>
        /// Assigning the flag also writes the file, unlike most other property setters.
        /// </summary>
        public bool IsArchived
        {
            get { return _isArchived; }
            set 
            {
                _isArchived = value;
                Save();
            }
        }

        public String FirstName 
        {
            get { return _firstName; }
            set 
            {
                // Setting a name resets the cached folder name and alternate name, so DirName and
                // AlternateName are recomputed.
                _firstName = Options.ConvertToAscii(value);
                _firstName = Options.CleanString(_firstName);
                _dirName = null; 
                _altName = null;
            }
        }
        /// <summary>
        /// Unlike FirstName, this setter leaves _altName alone, because the alternate name depends
        /// only on the first name.
        /// </summary>
        public String LastName  
        { 
            get { return _lastName; } 
            set 
            {
                _lastName = Options.ConvertToAscii(value);
                _lastName = Options.CleanString(_lastName);
                _dirName = null; 
            } 
        }
        public String FullName
        {
            get { return FirstName + " " + LastName; }
        }
        public String FullMaidenName
        {
            get { return FirstName + " " + MaidenName; }
        }
        public String FullNickName
        {
            get { return NickName + " " + MaidenName; }
        }
        /// <summary>
        /// The result of the lookup, including "" when the name has no pair, is cached until
        /// FirstName is set again.
        /// </summary>
        public String AlternateName
        {
            get { if (_altName == null) _altName = GetAlternateName(FirstName); return _altName; }
        }
        /// <summary>
        /// Example: "Michael Smith" gives "Mike Smith"; a first name with no pair gives "".
        /// </summary>
        public String FullAlternateName
        {
            get { if (AlternateName != "") return AlternateName + " " + LastName; return ""; }
        }
        /// <summary>
        /// Example: first name Elizabeth, nickname Liz, last name Jones and maiden name Brown give
        /// Elizabeth "Liz" Jones (Brown). An empty nickname or maiden name is left out.
        /// </summary>
        public String LongName
        {
            get
            {
                String longName = FirstName;
                if (NickName != "") longName += " \"" + NickName + "\"";
                longName += " " + LastName;
                if (MaidenName != "") longName += " (" + MaidenName + ")";
                return longName;
            }
        }
        public String DescriptionWithKeyValues
        {
            get { return Description + "\n" + AllKeyValues; }
        }
        /// <summary>
        /// Joins only the values, each followed by a newline; keys are not included, and an empty
        /// list gives "".
        /// </summary>
        public String AllKeyValues
        {
            get
            {
                string allKeyValues = "";
                foreach (KeyValue keyValue in _keyValues)
                {
                    allKeyValues += keyValue.Value + "\n";
                }
                return allKeyValues;
            }
        }
        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public PersonType PersonType
        {
            get { return _personType; }
            set { _personType = value; }
        }
        public long BestTime(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return perf.BestTime;
        }
        /// <summary>
        /// A person that Library says does not match the test type reports a fixed 20000 instead of
        /// the recorded average, which also fixes their place in the ordering made by Compare.
        /// </summary>
        public long AvgTime(PerfType perfType)
        {
            if (!Library.PersonMatchesTestType(this, perfType))
                return 20000;
            Performance perf = GetPerformance(perfType);
            return perf.AvgTime;
        }
        /// <summary>
        /// Days since the last test, times 333. Example: last tested 3 days ago gives 999. If
        /// LastTested is DateTime.MinValue, which LastQuizzed treats as never tested, the result is
        /// several hundred million but still fits in an int.
        /// </summary>
        public int AgeBias(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            DateTime lastTested = perf.LastTested;
            return (DateTime.Today - lastTested).Days * 333;
        }
        public int NumPresentations(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return perf.NumPresentations;
        }
        public string NumPresentationsString(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return perf.NumPresentations.ToString();
        }
        /// <summary>
        /// A LastTested of DateTime.MinValue means never tested and shows as ""; any other date
        /// uses the current culture's short date format.
        /// </summary>
        public string LastQuizzed(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            DateTime date = perf.LastTested;
            if (date == DateTime.MinValue)
                return "";
            return perf.LastTested.ToShortDateString();
        }
        public int Rank(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return perf.Rank;
        }
        public void SetRank(PerfType perfType, int value)
        {
            Performance perf = GetPerformance(perfType);
            perf.Rank = value;
        }
        /// <summary>
        /// Scales the stored fraction to a whole percentage by truncation; for example, 0.756
        /// becomes 75.
        /// </summary>
        public int Familiarity(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return (int)(perf.Familiarity * 100);
        }
        /// <summary>
        /// Maps myValue linearly so that minVal gives 1.0 and maxVal gives 0.0. Example: min 1000,
        /// max 5000 and value 2000 give 1 - 1000/4000 = 0.75. A value outside the range falls
        /// outside 0 to 1. Non-matching people get 0, and an equal min and max give 0.5 without
        /// dividing by zero.
        /// </summary>
        public void SetFamiliarity(PerfType perfType, long minVal, long maxVal, long myValue)
        {
            Performance perf = GetPerformance(perfType);
            if (!Library.PersonMatchesTestType(this, perfType))
            {
                perf.Familiarity = 0.0f;
                return;
            }
            if (maxVal == minVal)
            {
                perf.Familiarity = 0.5f;
                return;
            }
            long totalDif = (maxVal - minVal);
            long myDif = (myValue - minVal);
            perf.Familiarity = 1.0f - myDif / (float)totalDif;
        }
        public int Frequency(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return perf.Frequency;
        }
        public void SetFrequency(PerfType perfType, int value)
        {
            Performance perf = GetPerformance(perfType);
            perf.Frequency = value;
        }
        /// <summary>
        /// Shows this person's share of the Library total to two decimals; for example, 5 out of
        /// 200 gives "2.50%". A zero total returns "0.0", with no percent sign and no division.
        /// </summary>
        public string FrequencyString(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            int total = Library.FreqTotal(perfType);
            if(total == 0)
                return "0.0";
            return String.Format("{0:F2}%", 100.0f * perf.Frequency / Library.FreqTotal(perfType));
        }
        public int FrequencyOffset(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return perf.FrequencyOffset;
        }
        public void SetFrequencyOffset(PerfType perfType, int value)
        {
            Performance perf = GetPerformance(perfType);
            perf.FrequencyOffset = value;
        }
        public string FrequencyOffsetString(PerfType perfType)
        {
            Performance perf = GetPerformance(perfType);
            return perf.FrequencyOffset.ToString();
        }
        public string CreationDate
        {
            get { return _creationDate.ToShortDateString(); }
        }
        /// <summary>
        /// Builds base folder plus first initial plus cleaned name. Example: a LIVE person named
        /// Anna Lee whose name cleans unchanged gives LibraryDirectory + "A\AnnaLee\". Only the
        /// name part is cached, so a change of PersonType takes effect on the next read. The
        /// trailing backslash matters because Save and AddPhoto append file names directly. An
        /// empty FirstName makes FirstName[0] throw IndexOutOfRangeException.
        /// </summary>
        public string DirName
        {
            get
            {
                if (_dirName == null)
                {
                    String strName = Options.ConvertToAscii(FirstName + LastName);
                    _dirName = Options.CleanString(strName);
                }
                String relativePath = FirstName[0] + @"\" + _dirName + @"\";
                switch (PersonType)
                {
                    case PersonType.LIVE:
                        return Options.LibraryDirectory + relativePath;
                    case PersonType.IMPORT:
                        return Options.ImportDirectory + relativePath;
                    case PersonType.TEMP:
                        return Options.TempDirectory + relativePath;
                    default:
                        return "";
                }
            }
        }
        public override string ToString()
        {
            return FirstName + " " + LastName;
        }
        /// <summary>
        /// A null filter matches everyone, and an empty list also matches; otherwise every
        /// requested tag must be present.
        /// </summary>
        public bool HasTags(List<string> tags)
        {
            if (tags == null)
                return true;
            foreach (string tag in tags)
            {
                if (!_tags.Contains(tag))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Limits each person to six photos. The extension is chosen by a case-insensitive search
        /// anywhere in the path, checking .jpg before .gif. The copy is named after FullName, with
        /// 2, 3 and so on added until the name is free; for example, if Anna Lee.jpg exists the
        /// next copy is Anna Lee2.jpg. The DirName folder must already exist, which is why
        /// MergedPerson and CommitImport call Save first. Nothing is saved here.
        /// </summary>
        public void AddPhoto(string fullFileName)
        {
            if (NumPhotos() == 6)
            {
                MessageBox.Show("Only six photos allowed!");
                return;
            }
            string extension;
            if (fullFileName.ToLower().Contains(".jpg"))
                extension = ".jpg";
            else if (fullFileName.ToLower().Contains(".gif"))
                extension = ".gif";
            else
            {
                MessageBox.Show("AddPhoto() Error! Wrong file format. JPG or GIF expected.");
                return;
            }
            string newFN = DirName + FullName + extension;
            int index = 2;
            while(File.Exists(newFN))
            {
                newFN = DirName + FullName + index.ToString() + extension;
                ++index;
            }
            File.Copy(fullFileName, newFN, true);
            _photoFNs.Add(newFN);
        }
        /// <summary>
        /// Loads the candidate image once and compares it with each stored photo in turn, disposing
        /// each loaded bitmap after it is compared.
        /// </summary>
        bool AlreadyHasPhoto(string fullFileName)
        {
            using (Bitmap newImage = Options.GetBitmapFromFile(fullFileName))
            foreach (string myPhoto in _photoFNs)
            {
                using (Bitmap oldImage = Options.GetBitmapFromFile(myPhoto))
                if(SameImage(oldImage, newImage))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Images with different sizes never match. Otherwise only every tenth pixel in each
        /// direction is compared; for example, a 25×25 image is checked at x and y values of 0, 10
        /// and 20, which is nine pixels. Differences between sampled pixels go unnoticed.
        /// </summary>
        bool SameImage(Bitmap image1, Bitmap image2)
        {
            if(image1.Height != image2.Height)
                return false;
            if(image1.Width != image2.Width)
                return false;
            for (int x = 0; x < image1.Width; x += 10) 
            {
                for (int y = 0; y < image1.Height; y += 10) 
                {
                    if (image1.GetPixel(x, y) != image2.GetPixel(x, y))
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Resets the three stored records (ALPHA shares the photo one) and writes the result to
        /// disk.
        /// </summary>
        public void Reset()
        {
            _photoPerformance.Reset();
            _namePerformance.Reset();
            _descPerformance.Reset();
            Save();
        }
        /// <summary>
        /// Each recorded quiz result is saved straight away.
        /// </summary>
        public void AddResult(PerfType perfType, long elapsedTime)
        {
            Performance perf = GetPerformance(perfType);
            perf.AddResult(elapsedTime);
            Save();
        }
        public int NumPhotos()
        {
            return _photoFNs.Count;
        }
        /// <summary>
        /// Returns the live list rather than a copy, so a caller that changes it changes this
        /// person's photos.
        /// </summary>
        public List<string> PhotoFileNames()
        {
            return _photoFNs;
        }
        public String GetKeyValueString(String key)
        {
            KeyValue keyValue = GetKeyValue(key);
            if(keyValue != null)
                return keyValue.Value;
            return "";
        }
        public KeyValue GetKeyValue(String key)
        {
            foreach (KeyValue keyValue in _keyValues)
            {
                if (keyValue.Key == key)
                    return keyValue;
            }
            return null;
        }
        /// <summary>
        /// Edits the first entry with that key in place if there is one; otherwise it adds a new
        /// entry. This method does not save.
        /// </summary>
        public void ReplaceKeyValue(string key, string value)
        {
            KeyValue keyValue = GetKeyValue(key);
            if (keyValue != null)
                keyValue.Value = value;
            else
            {
                keyValue = new KeyValue(key, value);
                AddKeyValue(keyValue);
            }
        }
        /// <summary>
        /// An existing entry is removed only when both its key and value match, so a second value
        /// under the same key is appended as an extra entry. GetKeyValue then still returns the
        /// older one.
        /// </summary>
        public void AddKeyValue(KeyValue newKeyValue)
        {
            RemoveKeyValue(newKeyValue.Key, newKeyValue.Value);
            _keyValues.Add(newKeyValue);
        }
        public void RemoveKeyValue(KeyValue oldKeyValue)
        {
            _keyValues.Remove(oldKeyValue);
        }
        /// <summary>
        /// Only the first entry with the key is considered, and it is removed only if its value
        /// also matches.
        /// </summary>
        public void RemoveKeyValue(String key, String value)
        {
            KeyValue keyValue = GetKeyValue(key);
            if (keyValue != null && keyValue.Value == value)
                _keyValues.Remove(keyValue);
        }
        public List<KeyValue> KeyValues()
        {
            return _keyValues;
        }
        public void AddEvent(PEvent newEvent)
        {
            _events.Add(newEvent);
        }
        public void RemoveEvent(PEvent oldEvent)
        {
            _events.Remove(oldEvent);
        }
        public List<PEvent> Events()
        {
            return _events;
        }
        /// <summary>
        /// An entry with the same type and target as an existing one is skipped. After each
        /// addition the list is re-sorted using Relationship's own ordering.
        /// </summary>
        public void AddRelationship(Relationship newRel)
        {
            Relationship rel = FindRelationship(newRel.Type, newRel.To);
            if (rel == null)
            {
                _relationships.Add(newRel);
                _relationships.Sort();
            }
            else
            {
                if (Error.DebugMode)
                    MessageBox.Show("Not adding relationship " + newRel.ToString() + " as is duplicate.");
            }
        }
        public void RemoveRelationship(Relationship oldRelationship)
        {
            _relationships.Remove(oldRelationship);
        }
        /// <summary>
        /// Removes this side, then finds the reverse-typed link on the other person and saves that
        /// person. This person is not saved here.
        /// </summary>
        public void RemoveRelationshipPair(Relationship oldRelationship)
        {
            this._relationships.Remove(oldRelationship);
            Person otherPerson = oldRelationship.To;
            if (otherPerson != null)
            {
                Relationship reverseRelationship = otherPerson.FindRelationship(oldRelationship.Type.Reverse, this);
                if (reverseRelationship != null)
                {
                    otherPerson.RemoveRelationship(reverseRelationship);
                    otherPerson.Save();
                }
            }
        }
        public List<Relationship> FindRelationships(RType rtype)
        {
            List<Relationship> relationships = new List<Relationship>();
            foreach (Relationship rel in _relationships)
            {
                if (rel.Type == rtype)
                    relationships.Add(rel);
            }
            return relationships;
        }
        /// <summary>
        /// The target is compared with ==, which Person does not overload, so the match is by
        /// object reference. A null person never matches.
        /// </summary>
        public Relationship FindRelationship(RType rtype, Person person)
        {
            if (person == null)
                return null;
            foreach (Relationship rel in _relationships)
            {
                if (rel.Type == rtype && rel.To == person)
                    return rel;
            }
            return null;
        }
        /// <summary>
        /// Follows the first "Works for" link and recurses from that manager, putting the nearest
        /// manager first. Example: if A works for B and B works for C, A's chain is B then C. The
        /// list is empty when there is no such link.
        /// </summary>
        public List<string> ManagementChain()
        {
            List<string> names = new List<string>();
            RType worksFor = RType.FindByName("Works for");
            foreach(Relationship rel in Relationships())
            {
                if (rel.Type == worksFor && rel.To != null)
                {
                    names = rel.To.ManagementChain();
                    names.Insert(0, rel.To.FullName);
                    return names;
                }
            }
            return names;
        }
        public List<Relationship> Relationships()
        {
            return _relationships;
        }
        public List<string> Tags()
        {
            return _tags;
        }
        public void AddTag(string newTag)
        {
            if(!_tags.Contains(newTag))
            {
                _tags.Add(newTag);
                Library.AddTag(newTag);
            }
        }
        public void RemoveTag(string oldTag)
        {
            _tags.Remove(oldTag);
            Library.RemoveTag(oldTag);
        }
        /// <summary>
        /// Clamps the index into range; for example, with three photos an index of 7 gives the last
        /// photo and -1 gives the first. Returns null when there are no photos. Each call loads a
        /// new bitmap.
        /// </summary>
        public Bitmap GetPhoto(int photoIndex)
        {
            if (_photoFNs.Count == 0)
                return null;
            if (photoIndex >= _photoFNs.Count)
                photoIndex = _photoFNs.Count - 1;
            if (photoIndex < 0)
                photoIndex = 0;
            return Options.GetBitmapFromFile(_photoFNs[photoIndex]);
        }
        /// <summary>
        /// Deletes the file and removes it from the list. No save is needed, because photo paths
        /// are never written to the XML; Load finds photos again by scanning the folder.
        /// </summary>
        public void DeletePhoto(int photoIndex)
        {
            if (photoIndex < 0 || photoIndex >= _photoFNs.Count)
            {
                MessageBox.Show("DeletePhoto: Invalid photo index");
                return;
            }
            string fileName = _photoFNs[photoIndex];
            File.Delete(fileName);
            _photoFNs.Remove(fileName);
        }
        /// <summary>
        /// Cycles through the photos; with three photos the index goes 0, 1, 2, 0. An index left
        /// out of range, such as a saved index after a photo was deleted, restarts at 0. The
        /// advanced index is not saved here.
        /// </summary>
        public Bitmap GetNextPhoto()
        {
            if (_photoFNs.Count == 0)
                return null;
            if (_nextPhotoIndex < 0 || _nextPhotoIndex >= _photoFNs.Count)
                _nextPhotoIndex = 0;
            Bitmap bitmap = Options.GetBitmapFromFile(_photoFNs[_nextPhotoIndex]);
            ++_nextPhotoIndex;
            if (_nextPhotoIndex >= _photoFNs.Count)
                _nextPhotoIndex = 0;
            return bitmap;
        }
        /// <summary>
        /// In the first pass the earliest copy of each type and target is kept, and later copies,
        /// along with links to missing people, are collected. Removal waits until the loop over
        /// Relationships() has finished, because changing a List while enumerating it throws
        /// InvalidOperationException. Each removal shows a modal dialog, and the file is saved once
        /// if anything changed.
        /// </summary>
        public void VerifyData()
        {
            List<Relationship> okRels   = new List<Relationship>();
            List<Relationship> dupRels  = new List<Relationship>();
            List<Relationship> missRels = new List<Relationship>();
            bool addIt;
            foreach (Relationship rel in Relationships())
            {
                addIt = true;
                // A relationship whose person is gone is dropped, and so is a repeat of one kept.
                if(rel.To == null)
                {
                    missRels.Add(rel);
                    addIt = false;
                }
                foreach (Relationship rel2 in okRels)
                {
                    if(rel.Type == rel2.Type && rel.To == rel2.To)
                    {
                        dupRels.Add(rel);
                        addIt = false;
                    }
                }
                if(addIt)
                    okRels.Add(rel);
            }
            bool changed = false;
            foreach (Relationship rel in dupRels)
            {
                UserMessage message = new UserMessage();
                message.StartPosition = FormStartPosition.CenterParent;
                message.SetMessage("Removing duplicate relationship from\n" + FullName);
                message.SetMessage2(rel.ToString());
                message.EnableOK();
                message.ShowDialog();
                RemoveRelationship(rel); 
                changed = true;
            }
            foreach (Relationship rel in missRels)
            {
                UserMessage message = new UserMessage();
                message.StartPosition = FormStartPosition.CenterScreen;
                message.SetMessage("Removing relationship with missing link from\n" + FullName);
                message.SetMessage2(rel.ToString());
                message.EnableOK();
                message.ShowDialog();
                RemoveRelationship(rel);
                changed = true;
            }
            if (changed == true)
                Save();
        }
        /// <summary>
        /// Reads dirName plus \data.pbd. If the file is missing, an error is logged and every field
        /// stays unchanged. Each element is optional, and an absent element keeps the current
        /// value. Names go through the property setters, so they are converted to ASCII and cleaned
        /// again.
        /// </summary>
        public void Load(string dirName)
        {
            string fName = dirName + @"\data.pbd";
            if (!File.Exists(fName))
            {
                Error.LogError(ErrorType.MISSING_DATA_FILE, dirName);
                return;
            }
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmldoc.XmlResolver = null;
            xmldoc.Load(fName);

            XmlNode node;
            XmlNodeList xmlNodeList;

            node = xmldoc.DocumentElement.SelectSingleNode("FirstName");
            if (node != null)
                FirstName = node.InnerText;

            node = xmldoc.DocumentElement.SelectSingleNode("LastName");
            if (node != null)
                LastName = node.InnerText;

            node = xmldoc.DocumentElement.SelectSingleNode("NickName");
            if (node != null)
                NickName = node.InnerText;

            node = xmldoc.DocumentElement.SelectSingleNode("MaidenName");
            if (node != null)
                MaidenName = node.InnerText;

            node = xmldoc.DocumentElement.SelectSingleNode("Desc");
            if (node != null)
                _description = node.InnerText;

            node = xmldoc.DocumentElement.SelectSingleNode("Creation");
            // DateTime.Parse uses the current culture, matching the culture-dependent ToString in
            // Save; a malformed value throws FormatException.
            if (node != null)
                _creationDate = DateTime.Parse(node.InnerText);

            node = xmldoc.DocumentElement.SelectSingleNode("GUID");
            if (node != null)
                MyGuid = node.InnerText;

            node = xmldoc.DocumentElement.SelectSingleNode("Archived");
            if (node != null)
                _isArchived = Boolean.Parse(node.InnerText);

            node = xmldoc.DocumentElement.SelectSingleNode("PhotoIndex");
            if (node != null)
                _nextPhotoIndex = int.Parse(node.InnerText);

            _socialNets = new List<SocialNet>();
            xmlNodeList = xmldoc.DocumentElement.SelectNodes("SocialNet");
            foreach (XmlNode socialNode in xmlNodeList)
            {
                SocialNet sn = new SocialNet();
                sn.Load(socialNode);
                _socialNets.Add(sn);
            }

            node = xmldoc.DocumentElement.SelectSingleNode("PhotoPerf");
            if (node != null)
                _photoPerformance.Load(node);

            node = xmldoc.DocumentElement.SelectSingleNode("NamePerf");
            if (node != null)
                _namePerformance.Load(node);

            node = xmldoc.DocumentElement.SelectSingleNode("DescPerf");
            if (node != null)
                _descPerformance.Load(node);

            // Tags are appended to the existing list rather than replacing it, and each is
            // registered with Library; calling Load twice without Clear would list and register
            // them twice.
            xmlNodeList = xmldoc.DocumentElement.SelectNodes("Tag");
            foreach (XmlNode tagNode in xmlNodeList)
            {
                _tags.Add(tagNode.InnerText);
                Library.AddTag(tagNode.InnerText);
            }

            // Entries without a key are skipped. The rest go through AddKeyValue, so an exact
            // key-and-value repeat replaces the earlier copy.
            _keyValues = new List<KeyValue>();
            xmlNodeList = xmldoc.DocumentElement.SelectNodes("KeyValue");
            foreach (XmlNode keyValueNode in xmlNodeList)
            {
                KeyValue keyValue = new KeyValue();
                keyValue.Load(keyValueNode);
                if(keyValue.Key != null)
                    AddKeyValue(keyValue);
            }

            _events = new List<PEvent>();
            xmlNodeList = xmldoc.DocumentElement.SelectNodes("Event");
            foreach (XmlNode eventNode in xmlNodeList)
            {
                PEvent newEvent = new PEvent();
                newEvent.Load(eventNode);
                AddEvent(newEvent);
            }

            // Entries with no type are skipped. AddRelationship drops duplicates and keeps the
            // list sorted.
            _relationships = new List<Relationship>();
            xmlNodeList = xmldoc.DocumentElement.SelectNodes("Relationship");
            foreach (XmlNode relationshipNode in xmlNodeList)
            {
                Relationship rel = new Relationship();
                rel.Load(relationshipNode);
                if(rel.Type != null)
                    AddRelationship(rel);
            }

            // The photo list comes only from the folder contents: .jpg files first, then .gif,
            // each in the order GetFiles returns them. Other files, including data.pbd, are
            // ignored.
            _photoFNs = new List<string>();

            DirectoryInfo dirInfo = new DirectoryInfo(dirName);

            if (dirInfo.Exists)
            {
                FileInfo[] fileInfo = dirInfo.GetFiles("*.jpg");
                foreach (FileInfo file in fileInfo)
                {
                    _photoFNs.Add(file.FullName);
                }
                fileInfo = dirInfo.GetFiles("*.gif");
                foreach (FileInfo file in fileInfo)
                {
                    _photoFNs.Add(file.FullName);
                }
            }
        }
        /// <summary>
        /// The whole document is built in memory as ASCII before the disk is touched, so an
        /// exception during serialization leaves the existing data.pbd as it was. The file is then
        /// created or overwritten in the DirName folder for the current PersonType. Photo paths are
        /// not written.
        /// </summary>
        public void Save()
        {
            MemoryStream memStream = new MemoryStream(0);
            XmlTextWriter textWriter = new XmlTextWriter(memStream, Encoding.ASCII);
            FileStream fs = null;
            try
            {
                textWriter.WriteStartDocument();
                textWriter.WriteStartElement("Person");
                textWriter.WriteElementString("FirstName", FirstName);
                textWriter.WriteElementString("LastName", LastName);
                textWriter.WriteElementString("NickName", NickName);
                textWriter.WriteElementString("MaidenName", MaidenName);
                textWriter.WriteElementString("Desc", _description);
                textWriter.WriteElementString("Creation", _creationDate.ToString());
                textWriter.WriteElementString("GUID", MyGuid);
                textWriter.WriteElementString("Archived", _isArchived.ToString());
                textWriter.WriteElementString("PhotoIndex", _nextPhotoIndex.ToString());
                foreach (SocialNet sn in _socialNets)
                {
                    textWriter.WriteStartElement("SocialNet");
                    sn.Save(textWriter);
                    textWriter.WriteEndElement();
                }
                foreach (string tag in _tags)
                {
                    textWriter.WriteElementString("Tag", tag);
                }
                foreach (KeyValue keyValue in _keyValues)
                {
                    textWriter.WriteStartElement("KeyValue");
                    keyValue.Save(textWriter);
                    textWriter.WriteEndElement();
                }
                foreach (PEvent newEvent in _events)
                {
                    textWriter.WriteStartElement("Event");
                    newEvent.Save(textWriter);
                    textWriter.WriteEndElement();
                }
                foreach (Relationship relation in _relationships)
                {
                    textWriter.WriteStartElement("Relationship");
                    relation.Save(textWriter);
                    textWriter.WriteEndElement();
                }


                textWriter.WriteStartElement("PhotoPerf");
                _photoPerformance.Save(textWriter);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("NamePerf");
                _namePerformance.Save(textWriter);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("DescPerf");
                _descPerformance.Save(textWriter);
                textWriter.WriteEndElement();

                textWriter.WriteEndElement();
                textWriter.WriteEndDocument();
                textWriter.Flush();

                // The folder is created on the first save, which lets AddPhoto copy files into it
                // afterwards.
                if (!Directory.Exists(DirName))
                    Directory.CreateDirectory(DirName);

                string fName = DirName + "data.pbd";

                fs = new FileStream(fName, FileMode.Create);
                // Write the XmlTextWriter stream to the file.
                memStream.WriteTo(fs);
            }
            finally
            {
                if (textWriter != null) textWriter.Close();
                if (fs != null) fs.Close();
                if (memStream != null) memStream.Close();
            }
        }
        /// <summary>
        /// The old folder path is read before the setters clear the cached name, so it still names
        /// the current folder.
        /// </summary>
        public void RenamePerson(string firstName, string lastName, string nickName, string maidenName)
        {
            string oldDir = DirName;
            FirstName = firstName;
            LastName = lastName;
            NickName = nickName;
            MaidenName = maidenName;
            string newDir = DirName;
            // Paths are compared case-insensitively, so a change of case alone does not move the
            // folder. Example: for a new path of C:\Lib\B\BobSmith\, searching from Length-2 skips
            // the trailing backslash, and Remove leaves C:\Lib\B to create.
            if (oldDir.ToLower() != newDir.ToLower())
            {
                // The folder for a new initial exists only once someone with it has been saved.
                Directory.CreateDirectory(newDir.Remove(newDir.LastIndexOf('\\', newDir.Length - 2)));
                Directory.Move(oldDir, newDir);
            }
            // After the save writes the new names, Clear and Load rebuild the tags and photo paths
            // from the moved folder, so the photo paths point at the new location.
            Save();
            Clear();
            Load(DirName);
        }
        /// <summary>
        /// Any one matching identifier is enough, checked in order: GUID, full name ignoring case,
        /// Facebook URL or ID, LinkedIn URL or ID, then the Email or Mobile key value. Empty or
        /// null values never count as a match.
        /// </summary>
        public bool IsSame(Person person)
        {
            if (MyGuid == person.MyGuid)
                return true;
            if (FullName.ToLower() == person.FullName.ToLower())
                return true;
            string fbURL = GetSocialNetURL(SocialNetType.FACEBOOK);
            if (fbURL != "" && fbURL != null && fbURL == person.GetSocialNetURL(SocialNetType.FACEBOOK))
                return true;
            string fbID = GetSocialNetProfileID(SocialNetType.FACEBOOK);
            if (fbID != "" && fbID != null && fbID == person.GetSocialNetProfileID(SocialNetType.FACEBOOK))
                return true;
            string lnURL = GetSocialNetURL(SocialNetType.LINKEDIN);
            if (lnURL != "" && lnURL != null && lnURL == person.GetSocialNetURL(SocialNetType.LINKEDIN))
                return true;
            string lnID = GetSocialNetProfileID(SocialNetType.LINKEDIN);
            if (lnID != "" && lnID != null && lnID == person.GetSocialNetProfileID(SocialNetType.LINKEDIN))
                return true;
            string email1 = GetKeyValueString("Email");
            string email2 = person.GetKeyValueString("Email");
            if (email1 != "" && email2 != "" && email1 == email2)
                return true;
            string mobile1 = GetKeyValueString("Mobile");
            string mobile2 = person.GetKeyValueString("Mobile");
            if (mobile1 != "" && mobile2 != "" && mobile1 == mobile2)
                return true;
            
            return false;
        }
        /// <summary>
        /// Names are matched loosely. A first name counts as unchanged if it equals this first
        /// name, nickname or alternate name, if its own alternate equals this first name, or if it
        /// is empty; for example, an existing Michael and a new Mike match. Last names may also
        /// match through the maiden name. Other text counts only when the new value is non-empty
        /// and differs. A new tag, photo or differing social entry counts, but removals do not.
        /// </summary>
        public bool HasChangedData(Person newPerson)
        {
            if(newPerson == null)
                return true;

            bool changed = true;
            if(newPerson.FirstName == FirstName)
                changed = false;
            if(newPerson.FirstName == NickName)
                changed = false;
            if(newPerson.FirstName == AlternateName)
                changed = false;
            if(newPerson.AlternateName == FirstName )
                changed = false;
            if(newPerson.FirstName == "" )
                changed = false;
            if(changed)
                return true;

            changed = true;
            if (newPerson.LastName == LastName)
                changed = false;
            if (newPerson.MaidenName == LastName)
                changed = false;
            if (newPerson.LastName == MaidenName)
                changed = false;
            if (newPerson.LastName == "")
                changed = false;
            if (changed)
                return true;
            if (newPerson.MaidenName != "" && MaidenName != newPerson.MaidenName)
                return true;
            if (newPerson.NickName != "" && NickName != newPerson.NickName)
                return true;
            if (newPerson.Description != "" && Description != newPerson.Description)
                return true;

            foreach (string tag in newPerson.Tags())
            {
                if (!Tags().Contains(tag))
                    return true;
            }
            // Each new photo is loaded and pixel-sampled against every stored photo, so this check
            // reads image files from disk.
            foreach (string photoFN in newPerson._photoFNs)
            {
                if (!AlreadyHasPhoto(photoFN))
                    return true;
            }
            // Only network types present on both sides are compared; a network that only the new
            // person has is not treated as a change.
            foreach (SocialNet sn in newPerson._socialNets)
            {
                SocialNetType netType = sn.netType;
                foreach (SocialNet mySN in _socialNets)
                {
                    if (mySN.netType == netType)
                    {
                        if (sn.URL != null && sn.URL != "" && mySN.URL != null && sn.URL != mySN.URL)
                            return true;
                        if (sn.profileID != null && sn.profileID != "" && mySN.profileID != null && sn.profileID != mySN.profileID)
                            return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Builds a TEMP person. For each name, the old value wins unless it is empty. Performance
        /// records are not merged here; CommitImport copies them over.
        /// </summary>
        static public Person MergedPerson(Person personNew, Person personOld)
        {
            Person mergedPerson = new Person();
            mergedPerson.PersonType = PersonType.TEMP;
            mergedPerson.FirstName = personOld.FirstName != "" ? personOld.FirstName : personNew.FirstName;
            mergedPerson.LastName = personOld.LastName != "" ? personOld.LastName : personNew.LastName;
            mergedPerson.NickName = personOld.NickName != "" ? personOld.NickName : personNew.NickName;
            mergedPerson.MaidenName = personOld.MaidenName != "" ? personOld.MaidenName : personNew.MaidenName;
            // Descriptions are split on periods into trimmed sentences: old sentences first, then
            // new ones not already present, each followed by ".  ". Example: old "Likes tea. Runs"
            // and new "Runs. Has a dog" give "Likes tea.  Runs.  Has a dog.  ".
            string[] oldStrings = personOld.Description.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string[] newStrings = personNew.Description.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> mergedStrings = new List<string>();
            foreach (string desc in oldStrings)
            {
                mergedStrings.Add(desc.Trim());
            }
            foreach (string desc in newStrings)
            {
                if(!mergedStrings.Contains(desc.Trim()))
                    mergedStrings.Add(desc.Trim());
            }
            foreach (string desc in mergedStrings)
            {
                mergedPerson.Description += desc + ".  ";
            }
            // Old entries go in first. New entries then overwrite, field by field, any values they
            // supply as non-empty. Each call to SetSocialNet saves the TEMP person.
            foreach (SocialNet sn in personOld._socialNets)
            {
                mergedPerson.SetSocialNet(sn.netType, sn.URL, sn.profileID);
            }
            foreach (SocialNet sn in personNew._socialNets)
            {
                mergedPerson.SetSocialNet(sn.netType, sn.URL, sn.profileID);
            }
            foreach (string tag in personOld.Tags())
            {
                mergedPerson.AddTag(tag);
            }
            foreach (string tag in personNew.Tags())
            {
                if (!mergedPerson.Tags().Contains(tag))
                    mergedPerson.AddTag(tag);
            }
            // Only the old person's relationships are carried over, and the same Relationship
            // objects are reused.
            foreach (Relationship rel in personOld.Relationships())
            {
                mergedPerson.AddRelationship(rel);
            }
            foreach (KeyValue keyValue in personOld.KeyValues())
            {
                mergedPerson.AddKeyValue(keyValue);
            }
            // A new entry is skipped only when the first entry with its key already has the same
            // value; a different value is added as an extra entry under that key.
            foreach (KeyValue keyValue in personNew.KeyValues())
            {
                KeyValue alreadyHasKV = mergedPerson.GetKeyValue(keyValue.Key);
                if (alreadyHasKV == null || alreadyHasKV.Value != keyValue.Value)
                    mergedPerson.AddKeyValue(keyValue);
            }
            mergedPerson.MyGuid = personOld.MyGuid;


            // Copy old files then check new ones for duplication

            mergedPerson.Save();
            // The Save just above creates the TEMP folder that AddPhoto copies into. Old photos
            // are all copied, up to the six-photo limit; new ones are added only if they do not
            // pixel-match a photo already present.
            foreach (string oldFile in personOld._photoFNs)
            {
                mergedPerson.AddPhoto(oldFile);
            }

            foreach (string newFile in personNew._photoFNs)
            {
                if (!mergedPerson.AlreadyHasPhoto(newFile))
                    mergedPerson.AddPhoto(newFile);
            }
            mergedPerson.Save();
            return mergedPerson;
        }
        /// <summary>
        /// Only TEMP and IMPORT people can be committed. Any other type shows a message and changes
        /// nothing.
        /// </summary>
        public void CommitImport(Person oldPerson)
        {
            switch (PersonType)
            {
                case PersonType.TEMP:
                    if (oldPerson == null)
                    {
                        MessageBox.Show("Error: CommitImport missing old person!");
                        return;
                    }
                    // The merged person takes over the old person's performance objects
                    // themselves, keeping the quiz history, before the old person is deleted
                    // through Library.
                    _photoPerformance = oldPerson._photoPerformance;
                    _namePerformance  = oldPerson._namePerformance;
                    _descPerformance  = oldPerson._descPerformance;
                    Library.SetSelected(oldPerson);
                    Library.DeleteSelected();
                    // Falls through to the IMPORT steps once the old person has been removed.
                    goto case PersonType.IMPORT;
                default:
                    MessageBox.Show("Error: CommitImport called on person of wrong type!");
                    return;
                case PersonType.IMPORT:
                    // Switching to LIVE changes DirName to the library folder, and Save creates
                    // that folder before the photos are copied into it.
                    PersonType = PersonType.LIVE;
                    Save();
                    // The current paths are copied and the list is emptied, so AddPhoto copies
                    // each file into the LIVE folder and records the new paths. The six-photo
                    // limit counts from zero again.
                    List<string> photoFNs = new List<string>();
                    foreach (string fileName in _photoFNs)
                    {
                        photoFNs.Add(fileName);
                    }
                    _photoFNs = new List<string>();
                    foreach (string fileName in photoFNs)
                    {
                        AddPhoto(fileName);
                    }
                    Library.AddPerson(this);
                    break;
            }
        }
        #region IComparable Members
                /// <summary>
                /// Orders people by AvgTime for Library.CompareType, largest first. Example:
                /// averages of 3000 and 2000 return -1, so the 3000 person sorts ahead. Equal
                /// averages return 0, and a null x returns -1.
                /// </summary>
                public int Compare(object x, object y)
                {
                    if(x == null || ((Person)x).AvgTime(Library.CompareType) > ((Person)y).AvgTime(Library.CompareType))
                        return -1;
                    else if(y == null || ((Person)y).AvgTime(Library.CompareType) > ((Person)x).AvgTime(Library.CompareType))
                        return 1;
                    return 0;
                }
                /// <summary>
                /// Passes this as x, so sorting a list of Person objects puts the highest average
                /// first.
                /// </summary>
                public int CompareTo(object obj)
                {
                    return Compare(this, obj);
                }
        #endregion
    }
}
