using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Shows a photo and asks whether to delete it; Yes gives OK.
    /// </summary>
    public class ConfirmPhotoDelete : OkAbortDialog
    {
        private PictureBox picture;

        public ConfirmPhotoDelete()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            NewLabel("Delete this photo?", 8, 8, 280);
            this.picture = new PictureBox();
            this.picture.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picture.Location = new System.Drawing.Point(72, 32);
            this.picture.Size = new System.Drawing.Size(148, 160);
            this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.Controls.Add(this.picture);
            InitializeButtons(8, 202);
            this.butOK.Text = "&Yes";
            this.butAbort.Text = "&No";
            this.ClientSize = new System.Drawing.Size(298, 236);
            this.Name = "ConfirmPhotoDelete";
            this.Text = "Delete Photo";
            this.ResumeLayout(false);
        }

        public void SetPhoto(Image photo)
        {
            picture.Image = photo;
        }
    }
}
