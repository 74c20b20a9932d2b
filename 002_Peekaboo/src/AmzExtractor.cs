/*
 * Looks up library contacts one at a time in a web phonebook and merges what it finds back into
 * the library. Dump Names writes the filtered people to an XML file under TEMP, and Load Names
 * reads that file into the extractList queue. Extract Data then runs a loop driven by browser
 * events: ProcessNextInQueue dequeues a person and navigates, and webBrowser1_DocumentCompleted
 * scrapes the page, follows a results list or records a failure, then calls ProcessNextInQueue
 * again. Once the queue is empty, the scraped records and failed names are saved as XML. Load
 * Extractions reads the records back, and Merge Data rewrites job fields and boss/worker
 * relationships on the matching people.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.ComponentModel;
using System.Windows.Forms;

namespace Peekaboo
{
	public class AmzExtractor : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private WebBrowser webBrowser1;
		private RolloverButton rolloverClose;
		private Label labelLoading;
		private System.Windows.Forms.PictureBox picture;
		/// <summary>
		/// People still to look up. Load Names rebuilds it, and each finished page removes one
		/// entry.
		/// </summary>
		private Queue<Person> extractList;
		/// <summary>
		/// Scraped records, from the current run or from Load Extractions. Merge Data iterates this
		/// list.
		/// </summary>
		private List<AmzData> amzDataList;
		/// <summary>
		/// Names that produced no record. Extract Data creates it, so it is null before the first
		/// run.
		/// </summary>
		private List<string> failList;
		/// <summary>
		/// The person whose page is loading. The scrapers and the browser callback read it, so it
		/// must stay set until the next dequeue.
		/// </summary>
		private Person curPerson;
		private RolloverButton rolloverDumpNames;
		private RolloverButton rolloverExtractData;
		private RolloverButton rolloverMergeData;
		private RolloverButton rolloverLoadNames;
		private RolloverButton rolloverLoadExtractions;
		private Label labelProcessed;
		private Label label1;
		private Label label2;
		private Label labelFailed;
		private Label label4;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AmzExtractor));
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.labelLoading = new System.Windows.Forms.Label();
            this.picture = new System.Windows.Forms.PictureBox();
            this.labelProcessed = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rolloverLoadExtractions = new Peekaboo.RolloverButton();
            this.rolloverLoadNames = new Peekaboo.RolloverButton();
            this.rolloverMergeData = new Peekaboo.RolloverButton();
            this.rolloverExtractData = new Peekaboo.RolloverButton();
            this.rolloverDumpNames = new Peekaboo.RolloverButton();
            this.rolloverClose = new Peekaboo.RolloverButton();
            this.labelFailed = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Location = new System.Drawing.Point(293, 60);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(543, 602);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // labelLoading
            // 
            this.labelLoading.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLoading.ForeColor = System.Drawing.Color.White;
            this.labelLoading.Location = new System.Drawing.Point(13, 45);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new System.Drawing.Size(274, 26);
            this.labelLoading.TabIndex = 80;
            this.labelLoading.Text = "Loading Library....";
            this.labelLoading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picture
            // 
            this.picture.Location = new System.Drawing.Point(345, 98);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(145, 171);
            this.picture.TabIndex = 1;
            this.picture.TabStop = false;
            // 
            // labelProcessed
            // 
            this.labelProcessed.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProcessed.ForeColor = System.Drawing.Color.White;
            this.labelProcessed.Location = new System.Drawing.Point(14, 113);
            this.labelProcessed.Name = "labelProcessed";
            this.labelProcessed.Size = new System.Drawing.Size(273, 296);
            this.labelProcessed.TabIndex = 86;
            this.labelProcessed.Text = "Loading Library....";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Snow;
            this.label1.Location = new System.Drawing.Point(2, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 24);
            this.label1.TabIndex = 87;
            this.label1.Text = "Working On:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Snow;
            this.label2.Location = new System.Drawing.Point(2, 82);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(145, 24);
            this.label2.TabIndex = 88;
            this.label2.Text = "Just Completed:";
            // 
            // rolloverLoadExtractions
            // 
            this.rolloverLoadExtractions.BackColor = System.Drawing.Color.Transparent;
            this.rolloverLoadExtractions.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverLoadExtractions.BackgroundImage")));
            this.rolloverLoadExtractions.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverLoadExtractions.FlatAppearance.BorderSize = 0;
            this.rolloverLoadExtractions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverLoadExtractions.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverLoadExtractions.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverLoadExtractions.Location = new System.Drawing.Point(11, 551);
            this.rolloverLoadExtractions.Name = "rolloverLoadExtractions";
            this.rolloverLoadExtractions.Size = new System.Drawing.Size(136, 32);
            this.rolloverLoadExtractions.TabIndex = 85;
            this.rolloverLoadExtractions.Text = "L&oad Extractions";
            this.rolloverLoadExtractions.UseVisualStyleBackColor = false;
            this.rolloverLoadExtractions.Click += new System.EventHandler(this.rolloverLoadExtractions_Click);
            // 
            // rolloverLoadNames
            // 
            this.rolloverLoadNames.BackColor = System.Drawing.Color.Transparent;
            this.rolloverLoadNames.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverLoadNames.BackgroundImage")));
            this.rolloverLoadNames.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverLoadNames.FlatAppearance.BorderSize = 0;
            this.rolloverLoadNames.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverLoadNames.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverLoadNames.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverLoadNames.Location = new System.Drawing.Point(11, 475);
            this.rolloverLoadNames.Name = "rolloverLoadNames";
            this.rolloverLoadNames.Size = new System.Drawing.Size(136, 32);
            this.rolloverLoadNames.TabIndex = 84;
            this.rolloverLoadNames.Text = "&Load Names";
            this.rolloverLoadNames.UseVisualStyleBackColor = false;
            this.rolloverLoadNames.Click += new System.EventHandler(this.rolloverLoadNames_Click);
            // 
            // rolloverMergeData
            // 
            this.rolloverMergeData.BackColor = System.Drawing.Color.Transparent;
            this.rolloverMergeData.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverMergeData.BackgroundImage")));
            this.rolloverMergeData.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverMergeData.FlatAppearance.BorderSize = 0;
            this.rolloverMergeData.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverMergeData.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverMergeData.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverMergeData.Location = new System.Drawing.Point(11, 589);
            this.rolloverMergeData.Name = "rolloverMergeData";
            this.rolloverMergeData.Size = new System.Drawing.Size(136, 32);
            this.rolloverMergeData.TabIndex = 83;
            this.rolloverMergeData.Text = "&Merge Data";
            this.rolloverMergeData.UseVisualStyleBackColor = false;
            this.rolloverMergeData.Click += new System.EventHandler(this.rolloverMergeData_Click);
            // 
            // rolloverExtractData
            // 
            this.rolloverExtractData.BackColor = System.Drawing.Color.Transparent;
            this.rolloverExtractData.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverExtractData.BackgroundImage")));
            this.rolloverExtractData.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverExtractData.FlatAppearance.BorderSize = 0;
            this.rolloverExtractData.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverExtractData.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverExtractData.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverExtractData.Location = new System.Drawing.Point(11, 513);
            this.rolloverExtractData.Name = "rolloverExtractData";
            this.rolloverExtractData.Size = new System.Drawing.Size(136, 32);
            this.rolloverExtractData.TabIndex = 82;
            this.rolloverExtractData.Text = "&Extract Data";
            this.rolloverExtractData.UseVisualStyleBackColor = false;
            this.rolloverExtractData.Click += new System.EventHandler(this.rolloverExtractData_Click);
            // 
            // rolloverDumpNames
            // 
            this.rolloverDumpNames.BackColor = System.Drawing.Color.Transparent;
            this.rolloverDumpNames.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverDumpNames.BackgroundImage")));
            this.rolloverDumpNames.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverDumpNames.FlatAppearance.BorderSize = 0;
            this.rolloverDumpNames.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverDumpNames.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverDumpNames.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverDumpNames.Location = new System.Drawing.Point(12, 436);
            this.rolloverDumpNames.Name = "rolloverDumpNames";
            this.rolloverDumpNames.Size = new System.Drawing.Size(136, 32);
            this.rolloverDumpNames.TabIndex = 81;
            this.rolloverDumpNames.Text = "&Dump Names";
            this.rolloverDumpNames.UseVisualStyleBackColor = false;
            this.rolloverDumpNames.Click += new System.EventHandler(this.rolloverDumpNames_Click);
            // 
            // rolloverClose
            // 
            this.rolloverClose.BackColor = System.Drawing.Color.Transparent;
            this.rolloverClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverClose.BackgroundImage")));
            this.rolloverClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverClose.FlatAppearance.BorderSize = 0;
            this.rolloverClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverClose.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverClose.Location = new System.Drawing.Point(13, 630);
            this.rolloverClose.Name = "rolloverClose";
            this.rolloverClose.Size = new System.Drawing.Size(136, 32);
            this.rolloverClose.TabIndex = 74;
            this.rolloverClose.Text = "&Close";
            this.rolloverClose.UseVisualStyleBackColor = false;
            this.rolloverClose.Click += new System.EventHandler(this.rolloverClose_Click);
            // 
            // labelFailed
            // 
            this.labelFailed.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFailed.ForeColor = System.Drawing.Color.White;
            this.labelFailed.Location = new System.Drawing.Point(164, 436);
            this.labelFailed.Name = "labelFailed";
            this.labelFailed.Size = new System.Drawing.Size(114, 225);
            this.labelFailed.TabIndex = 89;
            this.labelFailed.Click += new System.EventHandler(this.labelFailed_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.Snow;
            this.label4.Location = new System.Drawing.Point(162, 408);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 24);
            this.label4.TabIndex = 90;
            this.label4.Text = "Failures:";
            // 
            // AmzExtractor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(848, 670);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labelFailed);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelProcessed);
            this.Controls.Add(this.rolloverLoadExtractions);
            this.Controls.Add(this.rolloverLoadNames);
            this.Controls.Add(this.rolloverMergeData);
            this.Controls.Add(this.rolloverExtractData);
            this.Controls.Add(this.rolloverDumpNames);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.labelLoading);
            this.Controls.Add(this.rolloverClose);
            this.Controls.Add(this.picture);
            this.Name = "AmzExtractor";
            this.ShowInTaskbar = false;
            this.Text = "AmzExtractor";
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Extract stays disabled until Load Names enables it. Merge stays disabled until
		/// LoadAmzData enables it.
		/// </summary>
		public AmzExtractor()
		{
			InitializeComponent();
			labelLoading.Text = "";
			rolloverMergeData.Enabled = false;
			rolloverExtractData.Enabled = false;
		}

		/// <summary>
		/// Fills the queue straight from the library's tagged people with DisplayType.COMPLETE,
		/// without going through the dump file.
		/// </summary>
		private void GetAmazonNames()
		{
			Library.ClearTestFilter();
			Library.AddTestFilter("Amazon");

			extractList = new Queue<Person>();
			foreach(Person p in Library.SelectPeople(PerfType.ALPHA, DisplayType.COMPLETE))
			{
				extractList.Enqueue(p);
			}
			labelLoading.Text = extractList.Count + " people to process";
		}

		/// <summary>
		/// Joins first and last name with "%20", so Ann Lee gives query=Ann%20Lee.
		/// </summary>
		private string GenerateExtractionURL()
		{
			return "http://phonebook.example/phone/phone.mhtml?query=" + curPerson.FirstName + "%20" + curPerson.LastName;
		}

		/// <summary>
		/// The whole document is built in memory before the file is opened, so an exception while
		/// writing leaves an earlier file untouched. TEMP is not created here; Dump Names creates
		/// it.
		/// </summary>
		private void SaveFailList()
		{
			MemoryStream ms = new MemoryStream(0);

			XmlTextWriter writer = new XmlTextWriter(ms, Encoding.ASCII);

			FileStream fs = null;
			try
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("FailData");

				foreach(string s in failList)
				{
					writer.WriteElementString("Name", s);
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();

				string fileName = Options.WorkingDirectory + "TEMP\\faildata.pbd";

				fs = new FileStream(fileName, FileMode.Create);
				ms.WriteTo(fs);
			}
			finally
			{
				if(writer != null) writer.Close();
				if(fs != null) fs.Close();
				if(ms != null) ms.Close();
			}
		}

		/// <summary>
		/// Each record goes inside an AmzPerson element whose contents AmzData.Save writes.
		/// LoadAmzData selects that same element name when reading back.
		/// </summary>
		private void SaveAmzData()
		{
			MemoryStream ms = new MemoryStream(0);

			XmlTextWriter writer = new XmlTextWriter(ms, Encoding.ASCII);

			FileStream fs = null;
			try
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("AmzData");

				foreach(AmzData amzData in amzDataList)
				{
					writer.WriteStartElement("AmzPerson");
					amzData.Save(writer);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();

				string fileName = Options.WorkingDirectory + "TEMP\\amzextracteddata.pbd";

				fs = new FileStream(fileName, FileMode.Create);
				ms.WriteTo(fs);
			}
			finally
			{
				if(writer != null) writer.Close();
				if(fs != null) fs.Close();
				if(ms != null) ms.Close();
				labelLoading.Text = "Extracted data has been saved...";
			}
		}

		/// <summary>
		/// A missing file is logged and changes nothing. Otherwise the list is replaced, records
		/// with an empty first name are dropped, and merging is enabled.
		/// </summary>
		private void LoadAmzData()
		{
			string fileName = Options.WorkingDirectory + "TEMP\\amzextracteddata.pbd";

			if(!File.Exists(fileName))
			{
				Error.LogError(ErrorType.MISSING_DATA_FILE, fileName);
				return;
			}

			amzDataList = new List<AmzData>();

			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);

			XmlNodeList nodeList = doc.DocumentElement.SelectNodes("AmzPerson");

			foreach(XmlNode node in nodeList)
			{
				AmzData amzData = new AmzData();
				amzData.Load(node);
				if(amzData._firstName != "") amzDataList.Add(amzData);
			}

			rolloverMergeData.Enabled = true;
		}

		/// <summary>
		/// Each call starts at most one navigation. The loop continues only because every branch of
		/// webBrowser1_DocumentCompleted ends in another call here or in a new navigation. The
		/// counts are taken after the dequeue: with 3 records saved and 10 people left, the label
		/// reads "name 3/10 (0 failures)".
		/// </summary>
		private void ProcessNextInQueue()
		{
			if(extractList.Count > 0)
			{
				curPerson = extractList.Dequeue();

				string url = GenerateExtractionURL();

				this.labelLoading.Text = curPerson.FullName + " " + amzDataList.Count + "/" + extractList.Count.ToString() + "   (" + failList.Count + " failures)";
				webBrowser1.Navigate(url);
			}
			else
			{
				// An empty queue ends the run: both files are written, and the failure list is
				// written first.
				this.labelLoading.Text = "Saving extracted data...";
				SaveFailList();
				SaveAmzData();
				this.labelLoading.Text = "Extracted data has been saved...";
			}
		}

		/// <summary>
		/// The names come from curPerson, not from the page. Title is read from a FONT element,
		/// while department and manager are read from anchors. _employeeNames is null when the page
		/// has no team section, and the label skips it in that case.
		/// </summary>
		public void CreatePerson(string URLString)
		{
			AmzData data = new AmzData();

			data._firstName = curPerson.FirstName;
			data._lastName = curPerson.LastName;
			data._title = ExtractByFont(URLString, "Title:");
			data._department = ExtractByA(URLString, "Department:");
			data._bossName = ExtractByA(URLString, "Manager:");
			data._employeeNames = ExtractTeam(URLString);

			this.labelProcessed.Text = "Name:\t" + data._firstName + " " + data._lastName + "\n";
			this.labelProcessed.Text += "Title:\t" + data._title + "\n";
			this.labelProcessed.Text += "Department:\t" + data._department + "\n";
			this.labelProcessed.Text += "Boss:\t" + data._bossName + "\n";
			if(data._employeeNames != null)
			{
				foreach(string s in data._employeeNames)
				{
					this.labelProcessed.Text += "Employee:    " + s + "\n";
				}
			}

			amzDataList.Add(data);
		}

		/// <summary>
		/// The uid is the text between "phone-image.cgi?uid=" and the next "&amp;". For example,
		/// "uid=abc&amp;x" gives "abc". Two image URLs, custom and badge, are built from it and
		/// saved under the person's full name. If either marker is missing, nothing is fetched.
		/// </summary>
		public void ExtractPhotos(string pageHTML)
		{
			string key1 = "phone-image.cgi?uid=";
			string key2 = "&";

			int start = pageHTML.IndexOf(key1);
			if(start == -1) return;

			int end = pageHTML.IndexOf(key2, start);
			if(end == -1) return;

			start += key1.Length;

			string guidHash = pageHTML.Substring(start, end - start);

			string customURL = "https://phonebook.example/phone/phone-image.cgi?uid=" + guidHash + 
					"&&type=custom";

			string badgeURL = "https://phonebook.example/phone/phone-image.cgi?uid=" + guidHash + 
					"&&type=badge";

			ImportImage(customURL, curPerson.FullName + "_custom.jpg");
			ImportImage(badgeURL, curPerson.FullName + "_badge.jpg");
		}

		/// <summary>
		/// If the request fails, a modal message shows the exception text and the method returns
		/// with nothing shown or saved.
		/// </summary>
		public void ImportImage(string ImageURL, string fileName)
		{
			HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(ImageURL);

			Stream stream;
			try
			{
				WebResponse res = req.GetResponse();
				stream = res.GetResponseStream();
			}
			catch(Exception e)
			{
				UserMessage um = new UserMessage();
				um.StartPosition = FormStartPosition.CenterParent;
				um.SetMessage(e.Message);
				um.EnableOK();
				um.ShowDialog();
				return;
			}

			// The image is shown first, then saved under TEMP\IMAGES. That directory is created
			// when absent. The image shown before is let go, and so is the response: GDI+ reads an
			// image's stream for the image's whole life, so the image is read from a copy.
			Image previous = picture.Image;
			MemoryStream copy = new MemoryStream();
			stream.CopyTo(copy);
			stream.Close();
			picture.Image = Image.FromStream(copy);
			if(previous != null) previous.Dispose();

			string dir = Options.WorkingDirectory + "TEMP\\IMAGES\\";
			if(!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			// The file name comes from the caller, for example "Ann Lee_custom.jpg" from
			// ExtractPhotos.
			picture.Image.Save(dir + fileName);
		}

		/// <summary>
		/// After the label, the value starts at the next "size=", skipping those 5 characters plus
		/// a fixed 3 more, and runs to the next "&lt;/FONT&gt;". Returns an empty string when the
		/// label or "size=" is absent.
		/// </summary>
		public string ExtractByFont(string searchString, string searchKey)
		{
			int start = searchString.IndexOf(searchKey);
			if(start == -1) return "";

			string key1 = "size=";
			string key2 = "</FONT>";

			start = searchString.IndexOf(key1, start);
			if(start == -1) return "";

			start += key1.Length;
			start += 3;

			int end = searchString.IndexOf(key2, start);

			string result = searchString.Substring(start, end - start);

			result = result.Replace('\n', ' ');
			// Ampersands become spaces rather than "&". Team member names only have "&nbsp;"
			// replaced.
			result = result.Replace("&amp;", " ");
			result = result.Trim();

			return result;
		}

		/// <summary>
		/// From the label, the method moves to the next "size=" and then past the next "\"&gt;",
		/// which closes the anchor's opening tag. The text up to "&lt;/A&gt;" is the value. Returns
		/// an empty string when the label is absent.
		/// </summary>
		public string ExtractByA(string searchString, string searchKey)
		{
			int start = searchString.IndexOf(searchKey);
			if(start == -1) return "";

			string key1 = "size=";
			string key2 = "\">";
			string key3 = "</A>";

			start = searchString.IndexOf(key1, start);
			start += key1.Length;

			start = searchString.IndexOf(key2, start);
			start += key2.Length;

			int end = searchString.IndexOf(key3, start);

			string result = searchString.Substring(start, end - start);

			result = result.Replace('\n', ' ');
			result = result.Replace("&amp;", " ");
			result = result.Trim();

			return result;
		}

		/// <summary>
		/// Returns null when there is no "Members:" label, and an empty list when the table has no
		/// anchors. The search is bounded by the first "&lt;TABLE" after the label and the next
		/// "&lt;/TABLE&gt;".
		/// </summary>
		public List<string> ExtractTeam(string searchString)
		{
			string searchKey = "Members:";
			int start = searchString.IndexOf(searchKey);
			if(start != -1)
			{
				string key0 = "<TABLE";
				string key2 = "</TABLE>";

				start = searchString.IndexOf(key0, start);
				start += key0.Length;

				int end = searchString.IndexOf(key2, start);

				List<string> members = new List<string>();

				while(start < end)
				{
					string key1 = "size=";
					string key2a = "\">";
					string key3 = "</A>";

					start = searchString.IndexOf(key1, start);
					// With no "size=" left anywhere, setting start to end stops the loop.
					if(start == -1) start = end;
					else
					{
						start += key1.Length;
						start += 3;

						start = searchString.IndexOf(key2a, start);
						start += key2a.Length;

						int sub_end = searchString.IndexOf(key3, start);

						// An anchor that closes past the table end lies outside the team table, so
						// it is not added.
						if(sub_end < end)
						{
							string teamMember = searchString.Substring(start, sub_end - start);

							teamMember = teamMember.Replace("&nbsp;", " ");
							teamMember = teamMember.Trim();
							members.Add(teamMember);

							start = sub_end;
						}
					}
				}
				return members;
			}
			return null;
		}

		/// <summary>
		/// Handles a results list whose entries read "Last, First". An entry matches when its comma
		/// sits exactly at the last name's length and the text after ", " equals the first name.
		/// For "Lee, Ann" and Ann Lee, the comma is at 3, which equals "Lee".Length, and the text
		/// from index 5 is "Ann". Only the comma position is compared against the last name, not
		/// its text.
		/// </summary>
		public void RedirectSubsearch(string searchString)
		{
			string searchKey = "Employee Records";
			int start = searchString.IndexOf(searchKey);
			if(start != -1)
			{
				string key0 = "<TABLE";
				string key2 = "</TABLE>";

				start = searchString.IndexOf(key0, start);

				int end = searchString.IndexOf(key2, start);

				while(start < end)
				{
					string key1 = "phone.mhtml";
					string key2a = "\">";
					string key3 = "</A>";

					start = searchString.IndexOf(key1, start);
					if(start == -1)
					{
						// No entry left: the failure below.
						break;
					}
					else
					{
						start += key1.Length;
						// Skips "phone.mhtml" plus 3 more characters before looking for the end of
						// the anchor's opening tag.
						start += 3;

						start = searchString.IndexOf(key2a, start);
						start += key2a.Length;

						int sub_end = searchString.IndexOf(key3, start);

						if(sub_end < end)
						{
							string teamMember = searchString.Substring(start, sub_end - start);

							teamMember = teamMember.Replace("&nbsp;", " ");
							teamMember = teamMember.Trim();

							int search_end = teamMember.IndexOf(",");
							if(search_end == curPerson.LastName.Length)
							{
								string first = teamMember.Substring(search_end + 2);
								if(first == curPerson.FirstName)
								{
									key1 = "mailto:";
									key3 = "@";

									// The uid is the text between the next "mailto:" and "@".
									// Navigating by uid leads back into
									// webBrowser1_DocumentCompleted, which scrapes the person
									// page.
									start = searchString.IndexOf(key1, start);
									start += key1.Length;

									end = searchString.IndexOf(key3, start);

									teamMember = searchString.Substring(start, end - start);

									string url = "https://phonebook.example/phone/phone.mhtml/?type=uid&query=" + teamMember;
									webBrowser1.Navigate(url);
									return;
								}
							}
						}
					}
				}
			}
			// No entry matched, or the page had no records section. A failure triggers no
			// navigation, so the queue has to be advanced by hand or extraction would stop.
			failList.Add(curPerson.FullName);
			this.labelFailed.Text += curPerson.FullName + "\n";
			ProcessNextInQueue();
		}

		private void rolloverClose_Click(object sender, System.EventArgs e)
		{
			this.Close(); 
		}

		/// <summary>
		/// Three outcomes keep exactly one page in flight: a results list goes to
		/// RedirectSubsearch, "No Records Found" counts as a failure and advances the queue, and
		/// any other page is scraped as a person page.
		/// </summary>
		private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			string docString = webBrowser1.Document.Body.OuterHtml;

			if(docString.IndexOf("Search Results") != -1)
			{
				RedirectSubsearch(docString);
				return;

			}

			if(docString.IndexOf("No Records Found") != -1)
			{
				this.labelFailed.Text += curPerson.FullName + "\n";
				failList.Add(curPerson.FullName);
				ProcessNextInQueue();
				return;
			}

			CreatePerson(docString);

			ProcessNextInQueue();
		}

		/// <summary>
		/// Writes the first and last name of each filtered person to TEMP\amzdata.pbd, creating
		/// TEMP if needed. It also empties extractList, so Load Names must run before Extract Data.
		/// </summary>
		private void rolloverDumpNames_Click(object sender, System.EventArgs e)
		{
			labelLoading.Text = "Dumping...";
			Library.ClearTestFilter();
			Library.AddTestFilter("Amazon");

			extractList = new Queue<Person>();

			MemoryStream ms = new MemoryStream(0);

			XmlTextWriter writer = new XmlTextWriter(ms, Encoding.ASCII);

			FileStream fs = null;
			try
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("AmzDump");

				foreach(Person p in Library.SelectPeople(PerfType.ALPHA, DisplayType.FILTERED))
				{
					writer.WriteStartElement("Person");
					writer.WriteElementString("FirstName", p.FirstName);
					writer.WriteElementString("LastName", p.LastName);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();

				string dirName = Options.WorkingDirectory + "TEMP\\";

				if(!Directory.Exists(dirName))
				{
					Directory.CreateDirectory(dirName);
				}

				string fileName = dirName + "amzdata.pbd";

				fs = new FileStream(fileName, FileMode.Create);
				ms.WriteTo(fs);
			}
			finally
			{
				if(writer != null) writer.Close();
				if(fs != null) fs.Close();
				if(ms != null) ms.Close();
				labelLoading.Text = "";
			}
		}

		/// <summary>
		/// The queue is replaced before the file check, so a missing file leaves it empty. The
		/// entries are new Person objects that carry only names, and entries missing either child
		/// are skipped.
		/// </summary>
		private void rolloverLoadNames_Click(object sender, System.EventArgs e)
		{
			extractList = new Queue<Person>();

			string fileName = Options.WorkingDirectory + "TEMP\\amzdata.pbd";

			if(!File.Exists(fileName))
			{
				Error.LogError(ErrorType.MISSING_DATA_FILE, fileName);
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);

			XmlNodeList nodeList = doc.DocumentElement.SelectNodes("Person");

			foreach(XmlNode node in nodeList)
			{
				XmlNode firstNameNode = node.SelectSingleNode("FirstName");
				XmlNode lastNameNode = node.SelectSingleNode("LastName");

				if((firstNameNode != null) && (lastNameNode != null))
				{
					Person p = new Person();
					p.FirstName = firstNameNode.InnerText;
					p.LastName = lastNameNode.InnerText;

					extractList.Enqueue(p);
				}
			}

			labelLoading.Text = "" + extractList.Count + " names loaded.";
			rolloverExtractData.Enabled = true;
		}

		/// <summary>
		/// Each run starts with fresh record and failure lists. This one call starts the loop, and
		/// the browser events carry it on from there.
		/// </summary>
		private void rolloverExtractData_Click(object sender, System.EventArgs e)
		{
			if((extractList == null) || (extractList.Count == 0))
			{
				labelLoading.Text = "No names have been loaded.";
				return;
			}

			amzDataList = new List<AmzData>();
			failList = new List<string>();

			ProcessNextInQueue();
		}

		private void rolloverLoadExtractions_Click(object sender, System.EventArgs e)
		{
			LoadAmzData();
		}

		/// <summary>
		/// Every tagged person is switched to the "-Ex" tag, and an Employer value equal to the tag
		/// is removed. The merge then restores both only for people found in the extracted data, so
		/// everyone else stays marked as former.
		/// </summary>
		private void MakeAllAmazonFormerEmployees()
		{
			Library.ClearTestFilter();
			Library.AddTestFilter("Amazon");

			foreach(Person p in Library.SelectPeople(PerfType.ALPHA, DisplayType.FILTERED))
			{
				KeyValue employer = p.GetKeyValue("Employer");
				if((employer != null) && (employer.Value == "Amazon"))
				{
					p.RemoveKeyValue(employer);
				}
				p.AddTag("Amazon-Ex");
				p.RemoveTag("Amazon");
				p.Save();
			}
		}

		/// <summary>
		/// Needs amzDataList, which only Load Extractions or a finished run fills. Each record is
		/// matched to a library person by "first last", and a record with no match shows one
		/// message box.
		/// </summary>
		private void rolloverMergeData_Click(object sender, System.EventArgs e)
		{
			MakeAllAmazonFormerEmployees();

			foreach(AmzData amzData in amzDataList)
			{
				string nameString = amzData._firstName + " " + amzData._lastName;

				Person p = Library.FindByName(nameString);
				if(p == null)
				{
					MessageBox.Show("Couldn't find:" + nameString);
				}
				else
				{
					// ReplaceKeyValue overwrites the fields, so an empty scraped value replaces an
					// old one.
					p.ReplaceKeyValue("Employer", "Amazon");
					p.ReplaceKeyValue("Position", amzData._title);
					p.ReplaceKeyValue("Department", amzData._department);

					// All "Boss of" links are dropped and then rebuilt from the scraped team. Team
					// members not found in the library get no link.
					List<Relationship> bossList = p.FindRelationships(RType.FindByName("Boss of"));
				    foreach(Relationship rel in bossList)
				    {
						p.RemoveRelationship(rel);
				    }

					foreach(string s in amzData._employeeNames)
					{
						Person worker = Library.FindByName(s);
	
						if(worker != null)
						{
							if(p.FindRelationship(RType.FindByName("Boss of"), worker) == null)
							{
								Relationship r = new Relationship(RType.FindByName("Boss of"), worker);
								p.AddRelationship(r);
							}
						}
					}

					// A "Works for" link to anyone other than the scraped manager becomes "Worked
					// for", and links with no target are dropped. A link to the scraped manager is
					// kept, which is why the add below checks for it first.
					bossList = p.FindRelationships(RType.FindByName("Works for"));
				    foreach(Relationship rel in bossList)
				    {
						if(rel.To == null)
						{
							p.RemoveRelationship(rel);
						}
						else if(!rel.To.FullName.Equals(amzData._bossName))
						{
							p.RemoveRelationship(rel);
							Relationship r = new Relationship(RType.FindByName("Worked for"), rel.To);
							p.AddRelationship(r);
						}
				    }

					Person boss = Library.FindByName(amzData._bossName);
					if(boss != null)
					{
						if(p.FindRelationship(RType.FindByName("Works for"), boss) == null)
						{
							Relationship rel = new Relationship(RType.FindByName("Works for"), boss);
							p.AddRelationship(rel);
						}
					}

					// Undoes the tag swap made by MakeAllAmazonFormerEmployees for this person.
					p.AddTag("Amazon");
					p.RemoveTag("Amazon-Ex");
					p.Save();

					labelLoading.Text = nameString;
				}
			}
		}

		private void labelFailed_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
