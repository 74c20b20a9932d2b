/*
 * Holds process-wide settings and file helpers as static members: a working folder under the
 * user's local application data, subfolders derived from it, a browse folder kept in an XML
 * options file, and recursive copy, touch and delete routines for folder trees.
 * SetWorkingDirectory changes the root that every path property and the options file build on, so
 * it needs to run before those are read. The browse folder is loaded from disk on first read and
 * written back on every assignment, and Init clears the loaded flag so the next read loads again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace Peekaboo
{
    public class Options
    {


        /// <summary>
        /// The root ends in a backslash so subfolder and file names are appended directly.
        /// </summary>
        private static string _workingDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)  + "\\Peekaboo\\";
        private static string _version = "Version 0.10 (Beta)";
       
        #region "Private Properties"

        /// <summary>
        /// Empty after Init until LoadOptions finds a stored value or a caller assigns one.
        /// </summary>
        private static string _browseDir;

        /// <summary>
        /// Checked by BrowseDirectory's getter so the options file is read once per Init.
        /// </summary>
        static bool _loaded;
        #endregion
        #region "Public Properties"
       

        public static int MaxContacts = 50;

        /// <summary>
        /// Becomes true when SetWorkingDirectory gets a non-empty suffix.
        /// </summary>
        public static bool testLibrary = false;
        /// <summary>
        /// Created on the first Rand call and reused afterwards.
        /// </summary>
        static Random randClass;


        /* Options Stuff */

        public static int Rand(int max)
        {
            // The seed is the current millisecond, so only 1000 distinct sequences are possible;
            // Next(max) returns 0 to max-1, and 0 when max is 0.
            if (randClass == null)
            {
                randClass = new Random(DateTime.UtcNow.Millisecond);
            }
            return randClass.Next(max);
        }

        public static string Version
        {
            get { return _version; }
        }
      
        public static void Init()
        {
            _loaded = false;
            _browseDir = "";
        }
       
         public static string ConvertToAscii(string workstr)
        {
            byte[] defaultBytes = System.Text.Encoding.Default.GetBytes(workstr);
            // Characters ASCII cannot hold come out as '?', which the next step turns into '_'.
            byte[] asciiBytes = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.ASCII, defaultBytes);
            String newString = System.Text.Encoding.ASCII.GetString(asciiBytes);
            // A '?' already present in the input is replaced too.
            newString = newString.Replace('?', '_');
            return newString;
        }
        public static string CleanString(string cleanstr)
        { 
            // Inner double quotes become spaces, and Trim then strips the listed characters only
            // from both ends, so "{ \"a:b\" }" gives "a:b" with the inner colon kept.
            string workstr = cleanstr.Replace('"', ' ');
            workstr = workstr.Trim('"',' ','}','{', '\t', '?', ':', '\\','/','\'');
            return workstr;
        }
        public static string WorkingDirectory
        {
            get { return _workingDir; }
        }

        public static string LibraryDirectory
        {
            get
            {
                // The folder is created on each read if absent, so callers can write into the
                // returned path at once.
                string directory = _workingDir + "LIBRARY\\";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }

        }
        public static string ImportDirectory
        {
            get
            {
                string directory = _workingDir + "IMPORT\\";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }

        }        
        public static string TempDirectory
        {
            get
            {
                string directory = _workingDir + "TEMP\\";
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                return directory;
            }

        }
        public static void ClearTempDirectory()
        {
            // Reading TempDirectory recreates the folder, so the check passes and the whole tree
            // is deleted; the next read of the property makes it again.
            if (Directory.Exists(TempDirectory))
                Directory.Delete(TempDirectory, true);
        }
        public static void ClearImportDirectory()
        {
            if (Directory.Exists(ImportDirectory))
                Directory.Delete(ImportDirectory, true);
        }
        
        public static string SVNDirectory
        {
            get
            {
                // Built from local application data directly, so SetWorkingDirectory does not move
                // it.
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\PeekabooSVN\\";
            }

        }
        public static void SetWorkingDirectory(string testDirName)
        {
            if (testDirName != "")
            {
                testLibrary = true;
            }
           
            // The suffix joins the folder name, so "Test" gives ...\PeekabooTest\ and an empty
            // string gives the default root.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Peekaboo" + testDirName + "\\";
            
            _workingDir = path;
        }
        public static Bitmap GetBitmapFromFile(string fileName)
        {
            // A missing file yields null instead of an exception.
            if (!File.Exists(fileName))
                return null;
            
            // GDI+ reads a bitmap's stream for the bitmap's whole life, so a copy is returned and
            // the file is closed, even when it is no image.
            using (StreamReader tr = new StreamReader(fileName))
            using (Bitmap fileBmp = new Bitmap(tr.BaseStream))
                return new Bitmap(fileBmp);
        }


        /// <summary>
        /// Returns the text of a regid element under the root of reg.pbr, or an empty string when
        /// the file or element is absent.
        /// </summary>
        private static string GetRegisterFromUser()
        {
            string workingDir = Options.WorkingDirectory;
            string fname = workingDir + "reg.pbr";
            if (File.Exists(fname))
            {
                XmlDocument myxml = new XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities.
                myxml.XmlResolver = null;
                myxml.Load(fname);
                XmlNode root = myxml.DocumentElement.SelectSingleNode("regid");
                if (root != null)
                {
                    return root.InnerText;

                }

            }
            else
                return "";
            return "";
        }

        public static string BrowseDirectory
        {
            // The first read after Init loads the options file.
            get { if (!_loaded)
                LoadOptions();
                return _browseDir; }
            set
            {
                // Doubled backslashes collapse to one, and every assignment rewrites the options
                // file immediately.
                _browseDir = value.Replace("\\\\", "\\");
                SaveOptions();
            }
        }

        
        /// <summary>
        /// When the file or its BrowseDir element is missing, _browseDir stays as it was but the
        /// loaded flag is still set, so no retry happens; a Load failure throws before the flag is
        /// set.
        /// </summary>
        static void LoadOptions()
        {
            string workingDir = Options.WorkingDirectory;
            string fname = workingDir + "opt.pbo";
            if(File.Exists(fname))
            {

                XmlDocument myxml = new XmlDocument();
                myxml.XmlResolver = null;
                myxml.Load(fname);
                XmlNode root = myxml.DocumentElement.SelectSingleNode("BrowseDir");
                if(root != null)
                {
                    Options._browseDir = root.InnerText;
                }
               
            }
            _loaded = true;
        }
        public static void SaveOptions()
        {
            // The document is built in memory first, so the file is opened and truncated by
            // FileMode.Create only once the XML is complete.
            MemoryStream ms = new MemoryStream(0);
            XmlTextWriter writer = new XmlTextWriter(ms, System.Text.Encoding.ASCII);
            FileStream fileStream = null;


            try
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("Options");
                writer.WriteElementString("BrowseDir", _browseDir);

                
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();

                string workingDir = WorkingDirectory;
                // A root chosen by SetWorkingDirectory may not exist yet.
                if (!Directory.Exists(workingDir))
                    Directory.CreateDirectory(workingDir);

                string fname = WorkingDirectory + "opt.pbo";


                fileStream = new FileStream(fname, FileMode.Create);

                ms.WriteTo(fileStream);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (ms != null)
                {
                    ms.Close();
                }
            }
        }

      /// <summary>
      /// Copies the tree recursively and overwrites existing files, skipping any folder named .svn
      /// at any depth, including the source itself; files already in the target but not in the
      /// source stay.
      /// </summary>
      public static void CopyDir(DirectoryInfo source, DirectoryInfo target)
        {
            if(source.Name == ".svn") 
                return;
            
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            
              foreach (FileInfo fi in source.GetFiles())
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);

              foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
              {
                  if (diSourceSubDir.Name == ".svn")
                      continue;
                  // CreateSubdirectory also succeeds when the folder already exists.
                  DirectoryInfo nextTargetSubDir =
                      target.CreateSubdirectory(diSourceSubDir.Name);
                  CopyDir(diSourceSubDir, nextTargetSubDir);
              }
            
        }



      public static void ResetAllTimeStamps()
      {
          
              // Every file under the working folder gets the current local time as its last write
              // time; folder timestamps are not set.
              DirectoryInfo source = new DirectoryInfo(WorkingDirectory);
              
                  ResetAllTimeStamps(source);
              
          
      }

      public static void ResetAllTimeStamps(DirectoryInfo directory)
      {
          

          foreach (FileInfo fi in directory.GetFiles())
          {
              fi.LastWriteTime = DateTime.Now;
              
          }


          foreach (DirectoryInfo nd in directory.GetDirectories())
          {
              ResetAllTimeStamps(nd);
          }
      }




      /// <summary>
      /// With top true, every folder at any depth under folderPath matching the pattern is emptied
      /// and deleted while folderPath stays; with top false, every entry of folderPath is deleted
      /// and then folderPath itself.
      /// </summary>
      public static void DeleteSubFolders(string folderPath, string wildcardPattern, bool top)
      {

          string[] filesOrFolders;

          if (top)
          {
              // The full list is taken before anything is deleted.
              filesOrFolders = Directory.GetDirectories(folderPath, wildcardPattern, SearchOption.AllDirectories);
          }
          else
          {
              filesOrFolders = Directory.GetFileSystemEntries(folderPath, wildcardPattern);
          }

          foreach (string filePath in filesOrFolders)
          {

              if (Directory.Exists(filePath))
              {
                  // The recursive call with top false empties and removes that folder.
                  DeleteSubFolders(filePath, "*", false);
                  continue;
              }

              // A matching folder inside another one went with it.
              if (!File.Exists(filePath))
                  continue;

              FileAttributes attr = File.GetAttributes(filePath);

              if ((attr & FileAttributes.ReadOnly) != 0)
              {
                  // File.Delete fails on read-only files, so the flag is cleared first.
                  File.SetAttributes(filePath, attr & ~FileAttributes.ReadOnly);
              }

              File.Delete(filePath);
          }

          if (!top)
          {
              // Only recursive calls remove their own folder.
              Directory.Delete(folderPath);
          }
      }
        #endregion


    }
}
