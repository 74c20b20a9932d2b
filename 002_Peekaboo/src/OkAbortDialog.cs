using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Base of the small dialogs, laid out like GetPerson (RoyalBlue, Ivory RolloverButtons):
    /// OK gives DialogResult.OK; Cancel and the window's close box give Abort, the only result
    /// the callers take as cancel.
    /// </summary>
    public class OkAbortDialog : Form
    {
        private protected RolloverButton butOK;
        private protected RolloverButton butAbort;

        // Adds the OK and Cancel buttons side by side with OK's top left corner at (x, y).
        protected void InitializeButtons(int x, int y)
        {
            this.butOK = NewButton("&OK", x, y);
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            this.butAbort = NewButton("&Cancel", x + 146, y);
            this.butAbort.Click += new System.EventHandler(this.butAbort_Click);
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.AcceptButton = null;
        }

        private protected RolloverButton NewButton(string text, int x, int y)
        {
            RolloverButton button = MakeButton(text, x, y, 136);
            this.Controls.Add(button);
            return button;
        }

        // A button in GetPerson's style, for the other new windows too.
        internal static RolloverButton MakeButton(string text, int x, int y, int width)
        {
            RolloverButton button = new RolloverButton();
            button.BackColor = System.Drawing.Color.Transparent;
            button.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
            button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            button.ForeColor = System.Drawing.Color.Ivory;
            button.Location = new System.Drawing.Point(x, y);
            button.Size = new System.Drawing.Size(width, 30);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
            return button;
        }

        // A yellow caption like GetPerson's.
        protected Label NewLabel(string text, int x, int y, int width)
        {
            Label label = new Label();
            label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label.ForeColor = System.Drawing.Color.Yellow;
            label.Location = new System.Drawing.Point(x, y);
            label.Size = new System.Drawing.Size(width, 20);
            label.Text = text;
            this.Controls.Add(label);
            return label;
        }

        protected TextBox NewTextBox(int x, int y, int width)
        {
            TextBox box = new TextBox();
            box.BackColor = System.Drawing.Color.AliceBlue;
            box.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            box.Location = new System.Drawing.Point(x, y);
            box.Size = new System.Drawing.Size(width, 22);
            this.Controls.Add(box);
            return box;
        }

        // Return false to keep the dialog open when OK is pressed.
        protected virtual bool CanAccept()
        {
            return true;
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            if (!CanAccept())
                return;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void butAbort_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The close box gives Cancel (or None), which the callers would take as OK.
            if (this.DialogResult != DialogResult.OK)
                this.DialogResult = DialogResult.Abort;
            base.OnFormClosing(e);
        }
    }
}
