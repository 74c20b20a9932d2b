/*
 * Keeps a history of Snapshot records for each performance type, with one static instance each for
 * PHOTO, NAME and DESC. LoadSnapshots creates these instances and reads each one's XML file; until
 * it runs, the static AddSnapshot does nothing and Get returns null. The static AddSnapshot routes
 * to the matching instance, which appends a record, updates its running totals and rewrites the
 * whole file. Derived totals are cached and reset to -1 whenever the list changes.
 */
namespace Peekaboo
{
   using System;
   using System.Collections.Generic;
   using System.Windows.Forms;
   using System.Xml;
   using System.IO;
   using ICSharpCode.SharpZipLib.Zip;
   using System.Text;

   public class LibrarySnapshot
   {
      #region Fields

      /// <summary>
      /// Null until LoadSnapshots runs; each call replaces all three.
      /// </summary>
      static LibrarySnapshot _photoSnapshot;
      static LibrarySnapshot _nameSnapshot;
      static LibrarySnapshot _descSnapshot;
      /// <summary>
      /// -1 means "not computed yet". TotalTicks and TotalCount fill these lazily, and AddSnapshot
      /// and ClearSnapshots reset them.
      /// </summary>
      long totalTicks = -1;
      int totalCount = -1;
      public PerfType perfType;
      /// <summary>
      /// Stays null if Load finds no file, until the first AddSnapshot. Properties that index it
      /// throw when it is null or empty; only the date properties check for null.
      /// </summary>
      List<Snapshot> snapshots;

      /// <summary>
      /// Sums over the snapshots loaded and added; Load and AddSnapshot add onto them.
      /// </summary>
      long totalDuration = 0;
      int totalTrials = 0;

      #endregion Fields

      #region class public functions

      public LibrarySnapshot(PerfType pType)
      {
         perfType = pType;
      }

      #endregion class public functions
      #region Properties

      public List<Snapshot> Snapshots
      {
         get
         {
            return snapshots;
         }
      }

      public long FirstTick
      {
         get { return Snapshots[0].date.Ticks; }
      }
      public long TotalDuration
      {
         get { return totalDuration; }
      }

      public long TotalTrials
      {
         get { return totalTrials; }
      }

      public long TotalTicks
      {
         get {
            // Span from the first to the last record, for example first at tick 100 and last at
            // 400 gives 300. A single record gives 0.
            if (totalTicks == -1)
            {
               long first = Snapshots[0].date.Ticks;
               long last = Snapshots[Snapshots.Count - 1].date.Ticks;
               totalTicks = last - first;
            }
            return totalTicks; 
         }
      }

      public int TotalCount
      {
         get {
            // Holds the largest SnapshotSum, not a total. For sums 5, 12 and 9 the result is 12.
            // An empty list leaves it at -1, so the scan repeats on every call.
            if (totalCount == -1)
            {
               foreach (Snapshot snapshot in Snapshots)
               {
                  if (snapshot.SnapshotSum > totalCount)
                  {
                     totalCount = snapshot.SnapshotSum;
                  }
               }
            }
            return totalCount; 
         }
      }

      public DateTime FirstDate
      {
         get
         {
            if (Snapshots == null)
            {
               return DateTime.MinValue;
            }
            return Snapshots[0].date;
         }
      }

      public DateTime LastDate
      {
         get
         {
            if (Snapshots == null)
            {
               return DateTime.MinValue;
            }
            return Snapshots[Snapshots.Count-1].date;
         }
      }

      public DateTime MidDate
      {
         get
         {
            if (Snapshots == null)
            {
               return DateTime.MinValue;
            }
            else
            {
               // Midpoint of the first and last dates, for example ticks 1000 and 3000 give 2000.
               long ticks = (long)(FirstDate.Ticks + 0.5*(LastDate.Ticks - FirstDate.Ticks));
               return DateTime.FromBinary(ticks);
            }
         }
      }

      #endregion

      #region "Class private functions"

      /// <summary>
      /// Clear library snapshot.
      /// </summary>
      public void ClearSnapshots()
      {
         // Uses an empty list rather than null, so a later AddSnapshot does not insert the base
         // record that it adds when the list is null.
         snapshots = new List<Snapshot>();
         totalTicks = -1;
         totalCount = -1;
         totalDuration = 0;
         totalTrials = 0;
      }

      /// <summary>
      /// Used during development to initialze snapshot with 
      /// fake data.
      /// </summary>
      /// <returns></returns>
      private Snapshot CreateDummyData()
      {
         Snapshot snapshot = new Snapshot();

         if (snapshots.Count == 0)
         {
            snapshot.date = DateTime.Today;
            int sum = 0;
            for (int bin = 0; bin < numBins; ++bin)
            {
               int value = Options.Rand(25);
               snapshot.bins.Add(value);
               sum += value;
            }
         }
         else
         {
            snapshot.date = snapshots[snapshots.Count - 1].date.AddDays(snapshots.Count);
            Snapshot previousSnapshot = snapshots[snapshots.Count - 1];
            int sum = 0;
            for (int bin = 0; bin < numBins; ++bin)
            {
               int value = previousSnapshot.bins[bin] + Options.Rand(7)-3;
               if(value < 0)
               {
                  value = 0;
               }
               snapshot.bins.Add(value);
               sum += value;
            }
         }
         return snapshot;
      }

      private void AddSnapshot(long duration, int numTrials)
      {
         Snapshot s;
         // The first add on a missing history starts with a base record, so one add yields two
         // records.
         if (snapshots == null)
         {
            snapshots = new List<Snapshot>();
            s = new Snapshot();
            s.InitBase(perfType);
            snapshots.Add(s);
         }

         // The list is about to grow, so the cached span and maximum count are no longer valid.
         totalTicks = -1;
         totalCount = -1;
         s = new Snapshot();
         s.InitSnapshot(perfType, duration, numTrials);
         snapshots.Add(s);

         totalDuration += duration;
         totalTrials += numTrials;
         // Writes every record again, not only the new one.
         Save();
      }

      public void Load()
      {
         // The file name is the enum name plus "snp.pbo", for example PHOTOsnp.pbo, appended
         // directly to WorkingDirectory. If the file is missing, snapshots is left as it was.
         string fullPath = Options.WorkingDirectory + perfType.ToString() + "snp.pbo";
         if (File.Exists(fullPath))
         {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(fullPath);
            this.snapshots = new List<Snapshot>();

            // Reads only the Snapshot elements directly under the root, in file order, which the
            // date properties take as oldest to newest.
            XmlNodeList nodeList = xmlDocument.DocumentElement.SelectNodes("Snapshot");
            foreach (XmlNode node in nodeList)
            {
               Snapshot snapshot = new Snapshot();
               snapshot.Load(node);
               this.snapshots.Add(snapshot);

               totalDuration += snapshot.Duration;
               totalTrials += snapshot.NumTrials;
            }
         }
      }

      public void Save()
      {
         // Builds the full XML in memory before opening the file. FileMode.Create then truncates
         // any old file, so it is never left half-written by XML errors. Requires snapshots to be
         // non-null.
         MemoryStream memoryStream = new MemoryStream(0);
         XmlTextWriter xmlWriter = new XmlTextWriter(memoryStream, Encoding.ASCII);
         FileStream fileStream = null;

         try
         {
            xmlWriter.WriteStartDocument();

            xmlWriter.WriteStartElement("History");
            {
               foreach (Snapshot s in snapshots)
               {
                  xmlWriter.WriteStartElement("Snapshot");
                  s.Save(xmlWriter);
                  xmlWriter.WriteEndElement();
               }
            }
            

            xmlWriter.WriteEndDocument();
            xmlWriter.Flush();

            string directory = Options.WorkingDirectory;
            if (!Directory.Exists(directory))
            {
               Directory.CreateDirectory(directory);
            }
            string filePath = Options.WorkingDirectory + perfType.ToString() + "snp.pbo";
            fileStream = new FileStream(filePath, FileMode.Create);
            memoryStream.WriteTo(fileStream);

         }
         finally
         {
            if (xmlWriter != null)
            {
               xmlWriter.Close();
            }
            if (fileStream != null)
            {
               fileStream.Close();
            }
            if (memoryStream != null)
            {
               memoryStream.Close();
            }
         }
      }

      #endregion "Class private functions"
      #region Static members

      public static int numBins = 21;

      /// <summary>
      /// Load pbo file for library snapshot
      /// </summary>
      public static void LoadSnapshots()
      {
         // Replaces any existing instances, so references taken earlier from Get no longer receive
         // new records.
         _photoSnapshot = new LibrarySnapshot(PerfType.PHOTO);
         _nameSnapshot = new LibrarySnapshot(PerfType.NAME);
         _descSnapshot = new LibrarySnapshot(PerfType.DESC);

         _photoSnapshot.Load();
         _nameSnapshot.Load();
         _descSnapshot.Load();
      }

      private static LibrarySnapshot GetLibrarySnapshot(PerfType perfType)
      {
         // Only PHOTO, NAME and DESC have a history. ALPHA and any other value give null.
         switch (perfType)
         {
            case PerfType.PHOTO:
               return _photoSnapshot;
            case PerfType.NAME: 
               return _nameSnapshot; 
            case PerfType.DESC: 
               return _descSnapshot;
            case PerfType.ALPHA: 
               return null;
            default: 
               return null;
         }
      }

      public static void AddSnapshot(PerfType ptype, long duration, int numTrials)
      {
         LibrarySnapshot snapshot = GetLibrarySnapshot(ptype);

         // Types without a history, or calls before LoadSnapshots, are ignored.
         if (snapshot != null)
         {
            snapshot.AddSnapshot(duration, numTrials);
         }
      }

      /// <summary>
      /// Callers must handle null for types without a history or before LoadSnapshots.
      /// </summary>
      public static LibrarySnapshot Get(PerfType ptype)
      {
         return GetLibrarySnapshot(ptype);
      }

      #endregion Static 
   }
}
