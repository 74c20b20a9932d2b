/*
 * Drives a hidden WebBrowser through a step-by-step state machine that builds a queue of page URLs
 * and hands each loaded page to subclass hooks. TakeNextAction dispatches on nextBrowserAction.
 * Steps that need no page chain straight into the next call. Steps that navigate set
 * _waitingForBrowser and return; DocumentCompleted then starts timerDelay, whose tick resumes the
 * machine once a page body exists. A page that isn't logged in puts its URL back on the queue and
 * detours through the login page, which is shown to the user until its markup contains "Logout".
 * Subclasses supply URLs in AddScrapeURLs and parse pages in ParsePageData, returning false to end
 * the run; DONE calls Action_Done and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

// WebBrowser Control

namespace Peekaboo
{
    public class BaseScraper : Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Timer timerDelay;
        private System.Windows.Forms.Panel panelImporting;
        protected System.Windows.Forms.Label labelNum;
        protected System.Windows.Forms.Label labelFinding;
        private System.Windows.Forms.ListBox dataList;
        protected System.Windows.Forms.Label labelNumFound;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelDebugURL;
        private System.Windows.Forms.Label labelMode;
        private RolloverButton rolloverStop;
        private System.Windows.Forms.Label label1;
		
		/// <summary>
		/// Read by TakeNextAction and written only through SetNextAction, so debug mode can show
		/// the history of steps.
		/// </summary>
		private BrowserAction         nextBrowserAction;	// What anyone else wants right now

        /// <summary>
        /// True while a navigation is in flight; DocumentCompleted starts timerDelay only while it
        /// is set, and the tick or Stop clears it.
        /// </summary>
        private bool                _waitingForBrowser;     // When we put up the login dialog


        // These are protected and available to the inherited classes
        // like ScraperPeople and ScrapePhotos
		protected string              _profileID;           // All scraping based on profileName
		protected Person              _person;
		/// <summary>
		/// A new queue is made on each GET_SCRAPE_URLS step; pages that turn out to need login are
		/// put back at the end.
		/// </summary>
		protected Queue<string>       _scrapeURLs;			// Queue of _scrapeURLs
        protected int                 _scrapeCount;         // how many URLs scraped
        protected string              _lastURL;             // in case we login we go back here
        /// <summary>
        /// The constructor sets it to true; while true, a null Person closes the form and a missing
        /// profile ID sends the run through the profile lookup steps.
        /// </summary>
        protected bool                _personRequired;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseScraper));
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelImporting = new System.Windows.Forms.Panel();
            this.labelNum = new System.Windows.Forms.Label();
            this.labelNumFound = new System.Windows.Forms.Label();
            this.labelFinding = new System.Windows.Forms.Label();
            this.dataList = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.timerDelay = new System.Windows.Forms.Timer(this.components);
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelDebugURL = new System.Windows.Forms.Label();
            this.labelMode = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.rolloverStop = new RolloverButton();
            this.panel1.SuspendLayout();
            this.panelImporting.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Location = new System.Drawing.Point(-2, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(823, 600);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.panelImporting);
            this.panel1.Controls.Add(this.dataList);
            this.panel1.Controls.Add(this.webBrowser1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(824, 602);
            this.panel1.TabIndex = 76;
            // 
            // panelImporting
            // 
            this.panelImporting.BackColor = System.Drawing.Color.MediumBlue;
            this.panelImporting.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelImporting.Controls.Add(this.labelNum);
            this.panelImporting.Controls.Add(this.labelNumFound);
            this.panelImporting.Controls.Add(this.labelFinding);
            this.panelImporting.Location = new System.Drawing.Point(3, 3);
            this.panelImporting.Name = "panelImporting";
            this.panelImporting.Size = new System.Drawing.Size(814, 63);
            this.panelImporting.TabIndex = 1;
            this.panelImporting.Visible = false;
            // 
            // labelNum
            // 
            this.labelNum.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNum.ForeColor = System.Drawing.Color.White;
            this.labelNum.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelNum.Location = new System.Drawing.Point(602, 16);
            this.labelNum.Name = "labelNum";
            this.labelNum.Size = new System.Drawing.Size(198, 24);
            this.labelNum.TabIndex = 83;
            this.labelNum.Text = "photos found so far.";
            this.labelNum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelNumFound
            // 
            this.labelNumFound.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNumFound.ForeColor = System.Drawing.Color.White;
            this.labelNumFound.Location = new System.Drawing.Point(407, 11);
            this.labelNumFound.Name = "labelNumFound";
            this.labelNumFound.Size = new System.Drawing.Size(198, 35);
            this.labelNumFound.TabIndex = 82;
            this.labelNumFound.Text = "0";
            this.labelNumFound.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelFinding
            // 
            this.labelFinding.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFinding.ForeColor = System.Drawing.Color.White;
            this.labelFinding.Location = new System.Drawing.Point(21, 12);
            this.labelFinding.Name = "labelFinding";
            this.labelFinding.Size = new System.Drawing.Size(346, 35);
            this.labelFinding.TabIndex = 81;
            this.labelFinding.Text = "Please wait....  Finding photos.";
            this.labelFinding.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dataList
            // 
            this.dataList.BackColor = System.Drawing.Color.CornflowerBlue;
            this.dataList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dataList.ColumnWidth = 180;
            this.dataList.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dataList.ForeColor = System.Drawing.Color.Ivory;
            this.dataList.FormattingEnabled = true;
            this.dataList.ItemHeight = 12;
            this.dataList.Location = new System.Drawing.Point(3, 68);
            this.dataList.MultiColumn = true;
            this.dataList.Name = "dataList";
            this.dataList.Size = new System.Drawing.Size(814, 518);
            this.dataList.TabIndex = 84;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(358, 289);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 20);
            this.label2.TabIndex = 85;
            this.label2.Text = "Please wait....";
            // 
            // timerDelay
            // 
            this.timerDelay.Interval = 3000;
            this.timerDelay.Tick += new System.EventHandler(this.timerDelay_Tick);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(295, 636);
            this.progressBar.Maximum = 50;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(411, 16);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 86;
            // 
            // labelDebugURL
            // 
            this.labelDebugURL.AutoSize = true;
            this.labelDebugURL.ForeColor = System.Drawing.Color.White;
            this.labelDebugURL.Location = new System.Drawing.Point(14, 617);
            this.labelDebugURL.Name = "labelDebugURL";
            this.labelDebugURL.Size = new System.Drawing.Size(83, 13);
            this.labelDebugURL.TabIndex = 87;
            this.labelDebugURL.Text = "labelDebugURL";
            this.labelDebugURL.Visible = false;
            // 
            // labelMode
            // 
            this.labelMode.AutoSize = true;
            this.labelMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMode.ForeColor = System.Drawing.Color.White;
            this.labelMode.Location = new System.Drawing.Point(723, 617);
            this.labelMode.Name = "labelMode";
            this.labelMode.Size = new System.Drawing.Size(60, 36);
            this.labelMode.TabIndex = 88;
            this.labelMode.Text = "NEXT_ACTION\r\nNEXT\r\nNEXT\r\nNEXT";
            this.labelMode.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(154, 630);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 26);
            this.label1.TabIndex = 90;
            this.label1.Text = "Click \"Stop\" at any\r\ntime for partial results";
            // 
            // rolloverStop
            // 
            this.rolloverStop.BackColor = System.Drawing.Color.Transparent;
            this.rolloverStop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverStop.BackgroundImage")));
            this.rolloverStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverStop.FlatAppearance.BorderSize = 0;
            this.rolloverStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverStop.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverStop.Location = new System.Drawing.Point(13, 630);
            this.rolloverStop.Name = "rolloverStop";
            this.rolloverStop.Size = new System.Drawing.Size(136, 32);
            this.rolloverStop.TabIndex = 89;
            this.rolloverStop.Text = "&Stop";
            this.rolloverStop.UseVisualStyleBackColor = false;
            this.rolloverStop.Click += new System.EventHandler(this.rolloverStop_Click);
            // 
            // BaseScraper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(848, 670);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rolloverStop);
            this.Controls.Add(this.labelMode);
            this.Controls.Add(this.labelDebugURL);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.panel1);
            this.Name = "BaseScraper";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelImporting.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // This calls Close() if we don't
        public void ShowDialog(Person person)
        {
            // Closes and returns before the state machine starts, so nothing is navigated.
            if (_personRequired && person == null)
            {
               Close();
               return;
            }
            _person = person;

			// The state machine starts before the form is shown. ShowDialog then blocks until the
			// DONE step calls Close. A run that is already done has closed (and so disposed) the
			// form, which is then not shown.
			this.SetNextAction(BrowserAction.GET_SCRAPE_URLS);
			this.TakeNextAction();

            // parent runs modally
            if (!this.IsDisposed)
                this.ShowDialog();
        }

		// We do Scrapes like this:
		//    take GET_SCRAPE_URLS action - puts URLs in Queue
		//    take GET_NEXT_URL action
		//    take SCRAPE - scrape the webpages
		//    go back to "take GET_NEXT_URL action" until empty
		//    take DONE action - close

		public BaseScraper()
		{
            InitializeComponent();

            this.Cursor = Cursors.WaitCursor;

			// All three display areas start hidden; GET_SCRAPE_URLS shows the list and import
			// panel, and CHECK_LOGIN shows the browser only when a login is needed.
			webBrowser1.Visible     = false;
			panelImporting.Visible  = false;
			dataList.Visible        = false;

            _waitingForBrowser      = false;

			_profileID              = "";
            _personRequired         = true;

            labelNumFound.Text      = "0";
            _scrapeCount            = 0;

            // In debug mode labelMode starts empty, so SetNextAction's prepended history begins
            // with the first step.
            if (Error.DebugMode)
            {
                labelDebugURL.Visible = true;
                labelMode.Visible     = true;
                labelMode.Text        = "";
            }

            // Animate the progress bar a little
            progressBar.Value = (progressBar.Value + 1) % progressBar.Maximum;

            // If we see a javascript error suppress it

            webBrowser1.ScriptErrorsSuppressed = true;
        }

        // We don't want the list items too narrow
        // We'll have to override this to change the value
        protected void SetColumnWidth(int newWidth)
        {
            dataList.ColumnWidth = newWidth;
        }

		private void Navigate(String URL)
		{
            if ( Error.DebugMode )
            {
                labelDebugURL.Text = URL;
            }

            // _lastURL is what SCRAPE_DATA and Action_ScrapePage put back on the queue when the
            // loaded page needs login.
            _lastURL = URL;
			webBrowser1.Navigate(URL); 
		}

		protected string GetHTML()
		{
			// Returns the whole body element's markup, tags included, as it stands after the last
			// load.
			return webBrowser1.Document.Body.OuterHtml;
		}

        public int NumFound()
        {
            // Counts every item added through AddToDisplayList, which is the number of results
            // shown.
            return dataList.Items.Count;
        }

        public bool  PersonRequired
        {
            // Must be set before ShowDialog(Person), because both that method and GET_SCRAPE_URLS
            // read it and the constructor defaults it to true.
            set { _personRequired = value; }
        }

        protected void AddToDisplayList(object newObj)
        {
            dataList.Items.Add(newObj);
            // Refresh paints the new count at once rather than waiting for the message loop.
            labelNumFound.Text = dataList.Items.Count.ToString();
            labelNumFound.Refresh();
        }

        // state machine

		private void SetNextAction(BrowserAction nextStep)
        {
			nextBrowserAction = nextStep;

            if ( Error.DebugMode )
            {
			    // Newest step goes on top; after GET_SCRAPE_URLS then GOTO_NEXT_URL the label
			    // shows GOTO_NEXT_URL above GET_SCRAPE_URLS.
			    labelMode.Text = nextBrowserAction +"\n"+ labelMode.Text;
            }
		}

		private void Action_GotoNextURL()
		{
			// The Dequeue
			if (_scrapeURLs.Count == 0)
			{
				// An empty queue ends the run, including a queue that AddScrapeURLs left empty.
				SetNextAction(BrowserAction.DONE);
				TakeNextAction();
				return;
			}

			string url = _scrapeURLs.Dequeue();
			
			// A null entry is skipped by recursing into GOTO_NEXT_URL, which replaces the
			// SCRAPE_DATA set by TakeNextAction.
			if (url == null)
				{
                    // should NOT happen
					SetNextAction(BrowserAction.GOTO_NEXT_URL);
					TakeNextAction();
					return;
				}

			// Set before navigating so the following DocumentCompleted starts the delay timer; the
			// pending step stays SCRAPE_DATA until the tick.
			_waitingForBrowser = true;
			
			// Animate the progress bar a little
			progressBar.Value = (progressBar.Value + 1) % progressBar.Maximum;

			try
			{
				// Counted before navigating, so a navigation that throws still counts.
				_scrapeCount++;
				this.Navigate(url);
			}
			catch( Exception e)
			{
				// The URL is dropped after logging, and the run moves on to the next one in the
				// queue.
				Error.LogError(ErrorType.WEB_NAVIGATE_FAILURE, "");
				_waitingForBrowser = false;
				SetNextAction(BrowserAction.GOTO_NEXT_URL);
				TakeNextAction();
			}
		}

		private void Action_GotoLogin()
		{

            // oddly the secure URL doesn't work!
            string   url    = "http://www.facebook.com/login.php"; 

			// TakeNextAction set CHECK_LOGIN before calling this, so the tick after the login page
			// loads runs the login check.
			_waitingForBrowser = true;

			// Animate the progress bar a little
			progressBar.Value = (progressBar.Value + 1) % progressBar.Maximum;

			this.Navigate(url);
		}

        // These must be filled in by the children
        protected virtual void AddScrapeURLs()
        {
        }

        /// <summary>
        /// The default accepts every page and keeps going; an override that returns false ends the
        /// run after the current page.
        /// </summary>
        protected virtual bool ParsePageData(string parseString)
        {
            return true;
        }

        // DEFAULT - just close
        protected virtual void Action_Done()
        {
        }

        // the parent calls this when the URL is done loading. Children will override.

        protected virtual bool DoneLoadingURL(string pageHTML)
        {
            // Called only when a load completes while the delay timer is already running;
            // returning true returns before the Start call.
            return false;
        }

        // The parent calls this.
        private void Action_GetScrapeURLs()
        {
            this.Cursor = Cursors.WaitCursor;

            // When a required profile ID is missing, the run ends with this queue empty and
            // AddScrapeURLs is not called.
            _scrapeURLs = new Queue<string>();

			if ( _personRequired && _profileID == "" )
			{
				// DONE replaces the GOTO_NEXT_URL set by the caller, so the caller's following
				// TakeNextAction closes the form.
				SetNextAction(BrowserAction.DONE);
				return;
			}

            AddScrapeURLs();
        }

        // The WebBrowser loaded someting
        // We have to wait a little longer than this for dynamic pages to finish
		private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Animate the progress bar a little
			progressBar.Value = (progressBar.Value + 1) % progressBar.Maximum;

			// Each completed load hides the browser; CHECK_LOGIN shows it again while the user
			// still has to log in.
			webBrowser1.Visible = false;

            // Call children's version of this.
            if (timerDelay.Enabled &&
                DoneLoadingURL(webBrowser1.Document.Body.OuterHtml))
            {
                return;
            }

			// Starting the timer only while a navigation is pending keeps stray loads from
			// advancing the machine, and the 3000 ms interval gives script-built pages time to
			// finish.
			if ( _waitingForBrowser )
                timerDelay.Start();
		}

        private bool IsLoggedIn()
        {
            string bodyText = webBrowser1.Document.Body.OuterHtml;
            // A logged-in page is recognised by "Logout" appearing anywhere in the body markup.
            return bodyText.Contains("Logout");
        }

		// We should already have logged in
		// Go to the person's home page
		// Netscrape the Profile ID
		private void Action_GetProfileID()
		{
			// Go to the person's page

			string URL = _person.GetSocialNetURL(SocialNetType.FACEBOOK);
 
			// As with every step that navigates, this returns after the call; SET_PROFILE_ID runs
			// on the tick once the person's page has loaded.
			_waitingForBrowser = true;
			
			// Animate the progress bar a little
			progressBar.Value = (progressBar.Value + 1) % progressBar.Maximum;

			this.Navigate(URL); 
		}

        // wait till the document is loaded to call this guy.
		private void Action_SetProfileID()
		{
            String bodyText = webBrowser1.Document.Body.OuterHtml;
            _profileID = InfoBrowser.ProfileIDFromURLBody(SocialNetType.FACEBOOK, bodyText);

            // An empty ID is logged and ends the run, since GET_SCRAPE_URLS would only look it
            // up again.
            if (_profileID == "")
            {
                Error.LogError(ErrorType.MISSING_PROFILE_ID, webBrowser1.Url.ToString());
                SetNextAction(BrowserAction.DONE);
                return;
            }

            // The ID found is stored on the person and saved, so a later run reads it in
            // GET_SCRAPE_URLS and skips the lookup.
            _person.SetSocialNet(SocialNetType.FACEBOOK, null, _profileID);
			_person.Save();
		}


		/// <summary>
		/// Each case sets the next action before running its step. A step may then override it, as
		/// Action_ScrapePage does with DONE or GOTO_LOGIN and Action_SetProfileID with DONE, or a
		/// tick may resume it after navigation.
		/// </summary>
		private void TakeNextAction()
		{
			// Steps chain by recursion in one call stack until a navigation leaves the machine
			// waiting for the timer tick.
			switch (nextBrowserAction)
			{

			case BrowserAction.GOTO_LOGIN:
                SetNextAction(BrowserAction.CHECK_LOGIN);
				this.Action_GotoLogin();
				break;

			case BrowserAction.CHECK_LOGIN:
                // When not logged in, the browser is shown so the user can sign in, and the step
                // stays CHECK_LOGIN so each later tick checks again.
                if (!this.IsLoggedIn())
				{
					_waitingForBrowser = true;
					this.webBrowser1.BringToFront();
					this.webBrowser1.Visible = true;

                    // Don't set next action until we wait for the page!
				}
                else
                {
					// Login only comes up mid-run, so the queue (with the page that was sent back
					// to it) carries on.
					this.webBrowser1.Visible                    = false;
                    SetNextAction(BrowserAction.GOTO_NEXT_URL);
                    TakeNextAction();
                }
				break;

			case BrowserAction.GET_PROFILE_ID:
				SetNextAction(BrowserAction.SET_PROFILE_ID);
                this.Action_GetProfileID();
				break;

			case BrowserAction.SET_PROFILE_ID:
				SetNextAction(BrowserAction.GET_SCRAPE_URLS);
                this.Action_SetProfileID();
                // SET_PROFILE_ID needs no navigation, so the run goes straight on to
                // GET_SCRAPE_URLS, or to DONE when no ID was found.
                TakeNextAction();
				break;

			case BrowserAction.GET_SCRAPE_URLS:
                if (this._personRequired)
                {
				    // A stored profile ID skips the lookup; without one the run goes to
				    // GET_PROFILE_ID and comes back here through SET_PROFILE_ID.
				    this._profileID = _person.GetSocialNetProfileID(SocialNetType.FACEBOOK);

				    if (_profileID == "" || _profileID == null)
				    {
					    SetNextAction(BrowserAction.GET_PROFILE_ID);
					    this.TakeNextAction();
					    break;
				    }
                }

				this.webBrowser1.Visible = false;
				this.dataList.Visible    = true;
				this.panelImporting.Visible = true;
				SetNextAction(BrowserAction.GOTO_NEXT_URL);
                // GOTO_NEXT_URL is set first so that Action_GetScrapeURLs can replace it with
                // DONE.
                this.Action_GetScrapeURLs();
				this.TakeNextAction();
				break;

			case BrowserAction.GOTO_NEXT_URL:
				SetNextAction(BrowserAction.SCRAPE_DATA);
				this.Action_GotoNextURL();
				break;

			case BrowserAction.SCRAPE_DATA:
                if ( ! this.IsLoggedIn() )
					{
						// The page that just loaded needs login, so its URL goes to the end of the
						// queue and the run detours through the login steps.
						_scrapeURLs.Enqueue(_lastURL);
						SetNextAction(BrowserAction.GOTO_LOGIN);
						TakeNextAction();
						break;
					}
				SetNextAction(BrowserAction.GOTO_NEXT_URL);
				this.Action_ScrapePage();
				this.TakeNextAction();
				break;

			case BrowserAction.DONE:
                this.Action_Done();
				// Action_Done runs while the form and its list are still open; Close then ends the
				// modal ShowDialog.
				Close();
				break;
			}
		}

		private void timerDelay_Tick(object sender, EventArgs e)
		{
			// Animate the progress bar a little
			progressBar.Value = (progressBar.Value + 1) % progressBar.Maximum;

			// We've been waiting for the document to load
			if (this.webBrowser1.Document.Body == null)
				return;
            // Reached only once a body exists; a null body makes the tick return, and the next
            // tick 3000 ms later tries again.
            _waitingForBrowser = false;
			this.timerDelay.Stop();
			TakeNextAction();
		}

		private void Action_ScrapePage()
		{
			string url = this.webBrowser1.Url.ToString();

			// A redirect to the login page replaces the GOTO_NEXT_URL already set, and the page
			// goes to the back of the queue to be scraped after login.
			if (url.Contains("login.php"))
				{
					_scrapeURLs.Enqueue(_lastURL);
					SetNextAction(BrowserAction.GOTO_LOGIN);
					return;
				}
			panelImporting.Visible = true;

			// A page without a body is not parsed, and the run moves on with GOTO_NEXT_URL.
			if ( webBrowser1.Document.Body != null)
			{
				if ( ! ParsePageData(webBrowser1.Document.Body.OuterHtml) )
				{
					SetNextAction(BrowserAction.DONE);
				}
			}
		}

		private void rolloverStop_Click(object sender, EventArgs e)
		{
			// Stopping the timer and clearing the wait flag keeps a load or tick that is still
			// pending from resuming the machine after DONE.
			timerDelay.Stop();
            _waitingForBrowser = false;
			SetNextAction(BrowserAction.DONE);
			TakeNextAction();
		}

    }

}
