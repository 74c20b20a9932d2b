using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Asks for a person's first, last, nick and maiden names. An empty first name is refused,
    /// since the person's folder is named from its first letter.
    /// </summary>
    public class GetName : OkAbortDialog
    {
        public TextBox textFirstName;
        public TextBox textLastName;
        public TextBox textNickname;
        public TextBox textMaidenName;

        public GetName()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            NewLabel("First Name:", 8, 11, 130);
            this.textFirstName = NewTextBox(140, 8, 280);
            NewLabel("Last Name:", 8, 41, 130);
            this.textLastName = NewTextBox(140, 38, 280);
            NewLabel("Nickname:", 8, 71, 130);
            this.textNickname = NewTextBox(140, 68, 280);
            NewLabel("Maiden Name:", 8, 101, 130);
            this.textMaidenName = NewTextBox(140, 98, 280);
            InitializeButtons(140, 134);
            this.ClientSize = new System.Drawing.Size(432, 168);
            this.Name = "GetName";
            this.Text = "Name";
            this.ResumeLayout(false);
        }

        protected override bool CanAccept()
        {
            if (textFirstName.Text.Trim() == "")
            {
                MessageBox.Show("Please enter a first name.");
                return false;
            }
            return true;
        }
    }
}
