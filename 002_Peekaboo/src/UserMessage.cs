using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// A message of one or two lines. The OK button shows only after EnableOK.
    /// </summary>
    public class UserMessage : OkAbortDialog
    {
        private Label labelMessage;
        private Label labelMessage2;

        public UserMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both buttons start hidden. Only EnableOK brings OK back, and nothing in this class shows
        /// Abort.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.labelMessage = NewLabel("", 8, 8, 416);
            this.labelMessage.Size = new System.Drawing.Size(416, 48);
            this.labelMessage2 = NewLabel("", 8, 60, 416);
            this.labelMessage2.ForeColor = System.Drawing.Color.Ivory;
            this.labelMessage2.Size = new System.Drawing.Size(416, 40);
            InitializeButtons(148, 106);
            this.butOK.Hide();
            this.butAbort.Hide();
            this.ClientSize = new System.Drawing.Size(432, 140);
            this.Name = "UserMessage";
            this.Text = "Peekaboo";
            this.ResumeLayout(false);
        }

        public void SetMessage(string message)
        {
            labelMessage.Text = message;
        }

        public void SetMessage2(string message)
        {
            labelMessage2.Text = message;
        }

        public void EnableOK()
        {
            butOK.Show();
        }
    }
}
