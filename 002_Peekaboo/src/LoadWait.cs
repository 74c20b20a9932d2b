/*
 * A borderless progress splash: call InitProgress with the item count, then SetProgress with each
 * zero-based index as loading goes on.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Splash shown while Library.LoadLibrary reads the people. Loading runs on the UI thread, so
    /// each step repaints the form itself.
    /// </summary>
    public class LoadWait : Form
    {
        private Label labelLoading;
        private ProgressBar progressBar;

        public LoadWait()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelLoading = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // labelLoading
            // 
            this.labelLoading.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelLoading.ForeColor = Color.Yellow;
            this.labelLoading.Location = new Point(12, 12);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new Size(296, 24);
            this.labelLoading.Text = "Loading library...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 44);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(296, 20);
            // 
            // LoadWait
            // 
            this.BackColor = Color.RoyalBlue;
            this.ClientSize = new Size(320, 76);
            this.Controls.Add(this.labelLoading);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "LoadWait";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Loading";
            this.ResumeLayout(false);
        }

        public void InitProgress(int max)
        {
            progressBar.Minimum = 0;
            progressBar.Maximum = max;
            progressBar.Value = 0;
            Refresh();
        }

        public void SetProgress(int i)
        {
            // Index i counts as i+1 items done, capped at Maximum: with max 10, SetProgress(9)
            // fills the bar and SetProgress(12) stays at 10.
            progressBar.Value = System.Math.Min(i + 1, progressBar.Maximum);
            Refresh();
            // Lets waiting window messages run so the splash stays responsive between steps.
            Application.DoEvents();
        }
    }
}
