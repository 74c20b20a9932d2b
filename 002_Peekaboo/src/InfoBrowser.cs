/*
 * Shows one person's social network page in an embedded browser and, on accept, stores the page
 * address and a profile id scraped from its HTML on that person. The constructor opens the stored
 * URL or a name search. Navigate and the Navigated handler keep the address box in step with the
 * page. The accept and cancel buttons close the form with OK or Abort.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// A web page on LinkedIn or Facebook for one person, in the WinForms WebBrowser with its
    /// address shown. With no page stored yet it searches the network for the person's name
    /// ("Find"); otherwise it opens the stored page ("Visit"). "Use This Page" stores the page's
    /// address and the profile id found in it on the person.
    /// </summary>
    public class InfoBrowser : Form
    {
        private TextBox textAddress;
        private RolloverButton rolloverGo;
        private WebBrowser webBrowser1;
        private RolloverButton rolloverAccept;
        private RolloverButton rolloverCancel;

        /// <summary>
        /// Fixed in the constructor and used by the accept handler to store the result.
        /// </summary>
        private SocialNetType _netType;
        private Person _person;

        public InfoBrowser(SocialNetType netType, Person person)
        {
            InitializeComponent();
            _netType = netType;
            _person = person;
            // Without this, script errors on the pages would pop up error dialogs.
            webBrowser1.ScriptErrorsSuppressed = true;

            string url = person.GetSocialNetURL(netType);
            // An empty stored URL counts the same as none.
            if (url == null || url == "")
                url = SearchURL(netType, person.FullName);
            this.Text = netType.ToString() + ": " + person.FullName;
            Navigate(url);
        }

        private void InitializeComponent()
        {
            this.textAddress = new TextBox();
            this.rolloverGo = OkAbortDialog.MakeButton("&Go", 776, 7, 56);
            this.webBrowser1 = new WebBrowser();
            this.rolloverAccept = OkAbortDialog.MakeButton("&Use This Page", 550, 628, 136);
            this.rolloverCancel = OkAbortDialog.MakeButton("&Cancel", 696, 628, 136);
            this.SuspendLayout();
            // 
            // textAddress
            // 
            this.textAddress.BackColor = System.Drawing.Color.AliceBlue;
            this.textAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textAddress.Location = new System.Drawing.Point(8, 8);
            this.textAddress.Name = "textAddress";
            this.textAddress.Size = new System.Drawing.Size(760, 22);
            this.textAddress.KeyDown += new KeyEventHandler(this.textAddress_KeyDown);
            this.rolloverGo.Click += new System.EventHandler(this.rolloverGo_Click);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Location = new System.Drawing.Point(8, 38);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(824, 580);
            this.webBrowser1.Navigated += new WebBrowserNavigatedEventHandler(this.webBrowser1_Navigated);
            this.rolloverAccept.Click += new System.EventHandler(this.rolloverAccept_Click);
            this.rolloverCancel.Click += new System.EventHandler(this.rolloverCancel_Click);
            // 
            // InfoBrowser
            // 
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(840, 660);
            this.Controls.Add(this.textAddress);
            this.Controls.Add(this.rolloverGo);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.rolloverAccept);
            this.Controls.Add(this.rolloverCancel);
            this.Name = "InfoBrowser";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static string SearchURL(SocialNetType netType, string name)
        {
            // Escaping turns a name like "Ann Lee" into Ann%20Lee, so spaces and symbols cannot
            // break the query string.
            string query = Uri.EscapeDataString(name);
            // Any network type other than LINKEDIN gets the Facebook search.
            if (netType == SocialNetType.LINKEDIN)
                return "http://www.linkedin.com/search/results/people/?keywords=" + query;
            return "http://www.facebook.com/search/people/?q=" + query;
        }

        /// <summary>
        /// The numeric profile id in a profile page's HTML, or "" when there is none.
        /// </summary>
        public static string ProfileIDFromURLBody(SocialNetType netType, string html)
        {
            if (html == null)
                return "";
            string[] patterns;
            if (netType == SocialNetType.LINKEDIN)
                patterns = new string[] { @"profile/view\?id=(\d+)", @"""memberId""\s*:\s*""?(\d+)" };
            else
                patterns = new string[] { @"profile\.php\?id=(\d+)", @"""profile_id""\s*:\s*""?(\d+)", @"""userID""\s*:\s*""?(\d+)" };
            // Patterns are tried in order and the first match wins; group 1 holds only the digits,
            // so profile.php?id=12345 gives 12345.
            foreach (string pattern in patterns)
            {
                Match match = Regex.Match(html, pattern);
                if (match.Success)
                    return match.Groups[1].Value;
            }
            return "";
        }

        private void Navigate(string url)
        {
            textAddress.Text = url;
            // A failed navigation is logged, not thrown, and the address box keeps the URL so the
            // user can correct it.
            try
            {
                webBrowser1.Navigate(url);
            }
            catch (Exception)
            {
                Error.LogError(ErrorType.WEB_NAVIGATE_FAILURE, url);
            }
        }

        private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Redirects and clicked links update the box, so accepting stores the page actually
            // reached.
            textAddress.Text = e.Url.ToString();
        }

        private void textAddress_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter navigates; other keys just edit the address.
            if (e.KeyCode == Keys.Enter)
                Navigate(textAddress.Text);
        }

        private void rolloverGo_Click(object sender, EventArgs e)
        {
            Navigate(textAddress.Text);
        }

        private void rolloverAccept_Click(object sender, EventArgs e)
        {
            // The address box holds the page shown, or what the user typed where the browser
            // shows nothing. SetSocialNet saves the person.
            string html = webBrowser1.Document == null ? null : webBrowser1.DocumentText;
            // With no document loaded, html is null and the stored profile id is "".
            _person.SetSocialNet(_netType, textAddress.Text, ProfileIDFromURLBody(_netType, html));
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void rolloverCancel_Click(object sender, EventArgs e)
        {
            // Closing returns Abort, the same result the OkAbortDialog Cancel button gives.
            this.DialogResult = DialogResult.Abort;
            Close();
        }
    }
}
