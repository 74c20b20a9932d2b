/*
 * A window that hosts the full person editor panel with a Close button beneath it. SetPerson makes
 * a person the Library's selection and refreshes the panel, and OnLoad then resizes the window to
 * fit the panel.
 */
using System;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// The full person editor in its own window: the EditPersonPanel, showing the selected
    /// person, and a Close button.
    /// </summary>
    public class EditPerson : Form
    {
        private EditPersonPanel editPanel;
        private RolloverButton rolloverClose;

        public EditPerson()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.editPanel = new EditPersonPanel();
            this.rolloverClose = OkAbortDialog.MakeButton("&Close", 8, 648, 136);
            this.rolloverClose.Click += new System.EventHandler(this.rolloverClose_Click);
            this.SuspendLayout();
            // 
            // editPanel
            // 
            this.editPanel.Location = new System.Drawing.Point(0, 0);
            this.editPanel.Name = "editPanel";
            // 
            // EditPerson
            // 
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(720, 680);
            this.Controls.Add(this.editPanel);
            this.Controls.Add(this.rolloverClose);
            this.Name = "EditPerson";
            this.ShowInTaskbar = false;
            this.Text = "Edit Person";
            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The panel sizes itself to its fonts, so the window follows it.
            rolloverClose.Top = editPanel.Bottom + 6;
            // The width matches the panel's right edge, and the height leaves the same 6-pixel gap
            // below the button as above it.
            ClientSize = new System.Drawing.Size(editPanel.Right, rolloverClose.Bottom + 6);
            base.OnLoad(e);
        }

        public void SetPerson(Person person)
        {
            // The panel shows the Library's selected person, so the selection must change before
            // UpdateDisplay runs, or the previous person would be shown.
            Library.SetSelected(person);
            editPanel.UpdateDisplay();
        }

        private void rolloverClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
