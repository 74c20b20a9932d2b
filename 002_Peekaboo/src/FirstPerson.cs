/*
 * A welcome panel with one button. A click on it presses the parent form's butNew button, then
 * calls the callback set through SetFirstPersonCallback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Welcome panel covering the library window while the library is empty. Its button runs the
    /// window's own "Add Person" command (licence limit, name, editor), then tells the window.
    /// </summary>
    public class FirstPerson : UserControl
    {
        private Label labelWelcome;
        private RolloverButton butFirst;
        /// <summary>
        /// Optional; while it is null, a click only presses the parent's add button.
        /// </summary>
        private FirstPersonCallbackType _firstPersonCallback;

        public FirstPerson()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelWelcome = new Label();
            this.butFirst = new RolloverButton();
            this.SuspendLayout();
            // 
            // labelWelcome
            // 
            this.labelWelcome.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelWelcome.ForeColor = Color.Ivory;
            this.labelWelcome.Location = new Point(178, 200);
            this.labelWelcome.Name = "labelWelcome";
            this.labelWelcome.Size = new Size(500, 120);
            this.labelWelcome.Text = "Welcome to Peekaboo!\r\n\r\nYour library is empty. Add the first person you want to remember.";
            this.labelWelcome.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // butFirst
            // 
            this.butFirst.BackColor = Color.Transparent;
            this.butFirst.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
            this.butFirst.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.butFirst.ForeColor = Color.Ivory;
            this.butFirst.Location = new Point(340, 340);
            this.butFirst.Name = "butFirst";
            this.butFirst.Size = new Size(176, 32);
            this.butFirst.Text = "Add Your First Person";
            this.butFirst.UseVisualStyleBackColor = false;
            this.butFirst.Click += new EventHandler(this.butFirst_Click);
            // 
            // FirstPerson
            // 
            this.BackColor = Color.MidnightBlue;
            this.Controls.Add(this.labelWelcome);
            this.Controls.Add(this.butFirst);
            this.Name = "FirstPerson";
            this.Size = new Size(856, 704);
            this.ResumeLayout(false);
        }

        public void SetFirstPersonCallback(FirstPersonCallbackType callback)
        {
            _firstPersonCallback = callback;
        }

        private void butFirst_Click(object sender, EventArgs e)
        {
            // The window's "Add Person" button lies under this panel; clicking it keeps one add path.
            Control[] found = ParentForm.Controls.Find("butNew", false);
            // Find searches only the form's direct children. Without a butNew there, nothing is
            // added, but the callback below still runs.
            if (found.Length > 0)
                ((Button)found[0]).PerformClick();
            if (_firstPersonCallback != null)
                _firstPersonCallback();
        }
    }
}
