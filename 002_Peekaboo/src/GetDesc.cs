/*
 * A fixed dialog with one multiline, vertically scrolling description box above the shared OK and
 * Cancel buttons.
 */
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Edits a person's description; the caller keeps the text only on OK.
    /// </summary>
    public class GetDesc : OkAbortDialog
    {
        public TextBox textDescription;

        public GetDesc()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            NewLabel("Description:", 8, 8, 200);
            this.textDescription = NewTextBox(8, 30, 416);
            this.textDescription.Multiline = true;
            this.textDescription.ScrollBars = ScrollBars.Vertical;
            this.textDescription.Size = new System.Drawing.Size(416, 150);
            InitializeButtons(142, 190);
            this.ClientSize = new System.Drawing.Size(432, 224);
            this.Name = "GetDesc";
            this.Text = "Description";
            this.ResumeLayout(false);
        }
    }
}
