/*
 * Keeps a process-wide list of names that is read lazily from an XML file in the working directory
 * and rewritten in full after each addition. Names triggers Load on first use. Add goes through
 * Names, so the file is read before Save overwrites it. Contains checks only the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;

namespace Peekaboo {
	public class IgnoreList {
		private static List<String> _ignoreList;
		public static List<String> Names {
			get {
				// The load runs once. A missing file leaves an empty list rather than null.
				if (_ignoreList == null) {
					Load();
				}
				return _ignoreList;
			}
		}
		public static void Add(string newName) {
			// Duplicates are not checked, so a repeated name is stored and saved twice.
			Names.Add(newName);
			Save();
		}
		public static bool Contains(string name) {
			// Uses List.Contains, so matching is exact and case-sensitive.
			return Names.Contains(name);
		}
		private static void Load() {
			_ignoreList = new List<string>();
			var saveFileName = Options.WorkingDirectory + "ignore.pbo";
			if (File.Exists(saveFileName)) {
				var newXmlDocument = new XmlDocument();
				// With no resolver, external DTDs and entities are not fetched while loading.
				newXmlDocument.XmlResolver = null;
				newXmlDocument.Load(saveFileName);
				var ignoreNodes = newXmlDocument.DocumentElement.SelectNodes("Ignore");
				foreach (XmlNode ignoreNode in ignoreNodes) {
					_ignoreList.Add(ignoreNode.InnerText);
				}
			}
		}
		private static void Save() {
			// The whole document is built in memory first, so the file is only truncated once the
			// XML is complete.
			MemoryStream newMemoryStream = new MemoryStream(0);
			var newXmlTextWriter = new XmlTextWriter(newMemoryStream, Encoding.ASCII);
			FileStream saveFileStream = null;
			try {
				newXmlTextWriter.WriteStartDocument();
				newXmlTextWriter.WriteStartElement("IgnoreList");
				foreach (var ignoreName in _ignoreList) {
					newXmlTextWriter.WriteElementString("Ignore", ignoreName);
				}
				newXmlTextWriter.WriteEndDocument();
				newXmlTextWriter.Flush();
				var saveDirectory = Options.WorkingDirectory;
				if (!Directory.Exists(saveDirectory)) {
					Directory.CreateDirectory(saveDirectory);
				}
				var saveFileName = Options.WorkingDirectory + "ignore.pbo";
				saveFileStream = new FileStream(saveFileName, FileMode.Create);
				newMemoryStream.WriteTo(saveFileStream);
			} finally {
				if (newXmlTextWriter != null) {
					newXmlTextWriter.Close();
				}
				if (saveFileStream != null) {
					saveFileStream.Close();
				}
				if (newMemoryStream != null) {
					newMemoryStream.Close();
				}
			}
		}
	}
}
