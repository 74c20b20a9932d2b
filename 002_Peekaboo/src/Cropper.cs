/*
 * Lets the user cut a region with a fixed 0.92 width-to-height ratio out of a series of source
 * pictures and add each cut to a person's photos, while nine thumbnails show that person's
 * existing photos and a click on one offers to delete it. SetPerson must be called first, then
 * SetImageQueue or SetImage hands over the sources; NextImage pulls them one at a time, loading
 * from the web or from disk and skipping failures, and closes the form once the queue is empty.
 * InitImage works out how the zoomed picture maps to image pixels, and the mouse handlers draw the
 * box with four thin panels, move it by a handle and refresh the preview. Accept saves the preview
 * and moves on.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Drawing;

namespace Peekaboo
{
    public partial class Cropper : Form
    {
        /// <summary>
        /// True only between a mouse-down on the main picture and its mouse-up; picture_Move
        /// reshapes the box only while it is set.
        /// </summary>
        bool cropping;
        bool moving;
        /// <summary>
        /// Drag anchor in form client coordinates, not picture coordinates, because the border
        /// panels are children of the form.
        /// </summary>
        int _clickX;
        int _clickY;
        /// <summary>
        /// Image pixels per control pixel along the axis that fills the box; an image 1160 wide
        /// shown 580 wide gives 2.0.
        /// </summary>
        float imageScale;
        /// <summary>
        /// Blank margin that Zoom mode leaves on the axis that does not fill the box; only one of
        /// the two offsets is non-zero.
        /// </summary>
        int xOffset;
        int yOffset;
        /// <summary>
        /// Grey-level step added on each timer tick; its sign flips at 0 and 255.
        /// </summary>
        int timerDir;

        /// <summary>
        /// Sources still to be shown; NextImage dequeues from it.
        /// </summary>
        private System.Collections.Generic.Queue<string> _imageQueue;
        private ImageSourceType _imageType;
        private Person _curPerson;
        /// <summary>
        /// Last four characters of the current source, for example ".jpg", used as the extension of
        /// the saved crop file.
        /// </summary>
        private string _curImageExtension;
        /// <summary>
        /// The thumbnails in display order; each one's Tag ("0" to "8") equals its index here and
        /// is read back as the photo number in picture_Delete.
        /// </summary>
        public System.Collections.Generic.List<PictureBox> pictureList;
     
        public Cropper()
        {
            InitializeComponent();
            cropping = false;
            moving = false;
            // The box, the move handle and Recrop/Accept stay hidden until a selection is drawn.
            pTop.Hide();
            pBottom.Hide();
            pLeft.Hide();
            pRight.Hide();
            pictureMove.Hide();
            rolloverRecrop.Hide();
            rolloverAccept.Hide();
            timerDir = 50;
            pictureList = new System.Collections.Generic.List<PictureBox>();
            pictureList.Add(picture1);
            pictureList.Add(picture2);
            pictureList.Add(picture3);
            pictureList.Add(picture4);
            pictureList.Add(picture5);
            pictureList.Add(picture6);
            pictureList.Add(picture7);
            pictureList.Add(picture8);
            pictureList.Add(picture9);
            foreach (PictureBox p in pictureList)
                p.Click += new EventHandler(picture_Delete);
        }

        public void SetPerson(Person person)
        {
            // A null person is ignored and the previous person, if any, stays current.
            if (person == null)
                return;

            _curPerson = person;
            labelName.Text = _curPerson.FullName;
            UpdatePhotos();

        }

        private void UpdatePhotos()
        {
            // Fills at most nine slots; a person with more photos shows only the first nine.
            for (int i = 0; i < Math.Min(_curPerson.NumPhotos(), pictureList.Count); i++)
                pictureList[i].Image = _curPerson.GetPhoto(i);

            // Clears the slots past the last photo, so with 3 photos slots 3 to 8 are emptied;
            // with nine or more photos this loop does nothing.
            for (int i = _curPerson.NumPhotos(); i < pictureList.Count; i++)
                pictureList[i].Image = null;
        }

        #region Setting/Changing Images
        public void SetImageQueue(System.Collections.Generic.Queue<string> sourceQueue, ImageSourceType imageType)
        {
            // The caller's queue is kept, not copied, and is drained as images are shown; an empty
            // queue closes the form at once.
            _imageQueue = sourceQueue;
            _imageType = imageType;
            NextImage();
        }

        public void SetImage(string imageSource, ImageSourceType imageType)
        {
            // The warning does not stop the call; the image is still queued and loaded.
            if (_curPerson == null)
            {
                MessageBox.Show("Cropper: SetPerson() must first be called to select who you are adding photos too!");
            }
            // A single-item queue, so Skip (relabelled Cancel) empties it and closes the form, and
            // Skip All is hidden as it would do the same.
            _imageQueue = new System.Collections.Generic.Queue<string>();
            _imageQueue.Enqueue(imageSource);
            _imageType = imageType;
            rolloverSkipAll.Hide();
            rolloverButtonCancel.Text = "&Cancel";
            NextImage();
        }

        private void NextImage()
        {
            if (_curPerson == null)
            { 
                MessageBox.Show("Cropper: SetPerson() must first be called to select who you are adding photos too!");
            }
            if (_imageQueue.Count == 0)
            {        
                Close();
                return;
            }

            // Drops any box and preview left from the previous image before the new one is shown.
            ClearCrop();
            string source = _imageQueue.Dequeue();
            _curImageExtension = source.Substring(source.Length - 4);

            switch (_imageType)
            {
                case ImageSourceType.WEB:
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(source);
                    try
                    {
                        // GDI+ reads an image's stream for the image's whole life, so the picture
                        // is read from a copy and the response is let go.
                        MemoryStream copy = new MemoryStream();
                        using (WebResponse webResponse = webRequest.GetResponse())
                        using (Stream responseStream = webResponse.GetResponseStream())
                            responseStream.CopyTo(copy);
                        picture.Image = Image.FromStream(copy);
                    }
                    catch (Exception)
                    {
                        // A source that cannot be fetched or decoded is dropped by calling
                        // NextImage again; the empty-queue check ends this chain.
                        this.NextImage();
                        return;
                    }
                    break;
                case ImageSourceType.FILE:
                    // A file that is no picture is skipped, as a web picture that fails is.
                    try
                    {
                        picture.Image = Options.GetBitmapFromFile(source);
                    }
                    catch (Exception)
                    {
                        this.NextImage();
                        return;
                    }

                    break;

            }
            // Pictures narrower than 50 pixels are passed over in the same way.
            if (picture.Image.Width < 50)
            {
                NextImage();
                return;
            }

            InitImage();
        }

        

        /// <summary>
        /// Portrait images fit the box by height, others (including square ones) by width. For a
        /// 1160x870 image in a 580x594 box: scale 1160/580 = 2.0, drawn height 870/2 = 435, yOffset
        /// = 0.5 * (594 - 435) = 79.
        /// </summary>
        private void InitImage()
        {
            // Find scale and cropping offsets
            if (picture.Image.Height > picture.Image.Width)
            {
                imageScale = (float)picture.Image.Height / picture.Height;
                yOffset = 0;
                xOffset = (int)(0.5f * (picture.Width - picture.Image.Width / imageScale));
            }
            else
            {
                imageScale = (float)picture.Image.Width / picture.Width;
                xOffset = 0;
                yOffset = (int)(0.5f * (picture.Height - picture.Image.Height / imageScale));
            }
            // Skip and Skip All come back here after Accept or Skip hid them.
            rolloverButtonCancel.Show();
            rolloverSkipAll.Show();
        }

        #endregion
        #region Move Square Controller
        private void move_MouseDown(object sender, MouseEventArgs e)
        {
            moving = true;
        }

        private void move_MouseUp(object sender, MouseEventArgs e)
        {
            // Recrops from the box's new position; cropping is cleared too so a stray picture move
            // cannot redraw it.
            UpdateCropPreview();
            moving = false;
            cropping = false;
        }
        private void move_Move(object sender, MouseEventArgs e)
        {
            if (moving)
            {
                int moveX, moveY;
                // e is relative to the handle, so adding its location and taking off half its size
                // puts the handle's centre under the cursor.
                moveX = e.X + this.pictureMove.Location.X - (int)(0.5 * this.pictureMove.Width);
                moveY = e.Y + this.pictureMove.Location.Y - (int)(0.5 * this.pictureMove.Height);

                // Check bounds
                if (moveY < yOffset + picture.Location.Y)
                    moveY = yOffset + picture.Location.Y;

                if (moveX < xOffset + picture.Location.X)
                    moveX = xOffset + picture.Location.X;

                int maxY = picture.Height + picture.Location.Y - pLeft.Height - yOffset;
                int maxX = picture.Width + picture.Location.X - pTop.Width - xOffset;
                if (moveY > maxY)
                    moveY = maxY;

                if (moveX > maxX)
                    moveX = maxX;

                // Figure movement amounts relative to previous position
                int deltaX = moveX - pictureMove.Location.X;
                // The same shift is applied to all four border panels so the box keeps its size.
                int deltaY = moveY - pictureMove.Location.Y;

                // Move pictureMove clicker
                this.pictureMove.Location = new System.Drawing.Point(moveX, moveY);


                // Move Border
                pTop.Location = new System.Drawing.Point(pTop.Location.X + deltaX, pTop.Location.Y + deltaY);
                pBottom.Location = new System.Drawing.Point(pBottom.Location.X + deltaX, pBottom.Location.Y + deltaY);
                pLeft.Location = new System.Drawing.Point(pLeft.Location.X + deltaX, pLeft.Location.Y + deltaY);
                pRight.Location = new System.Drawing.Point(pRight.Location.X + deltaX, pRight.Location.Y + deltaY);

                // Repaints now so the box follows the mouse during the drag.
                this.Update();
            }
        }
        #endregion
        #region Resize Square Control

        private void picture_MouseDown(object sender, MouseEventArgs e)
        {

            cropping = true;
            _clickX = e.X + picture.Location.X;
            _clickY = e.Y + picture.Location.Y;

            pictureMove.Hide();
            // Shrinking the panels to 1x1 hides the old box until the first mouse move gives it a
            // size.
            pTop.Width = 1;
            pTop.Height = 1;
            pBottom.Width = 1;
            pBottom.Height = 1;
            pLeft.Width = 1;
            pLeft.Height = 1;
            pRight.Width = 1;
            pRight.Height = 1;
            pTop.Show();
            pBottom.Show();
            pLeft.Show();
            pRight.Show();

        }

        /// <summary>
        /// Maps the box from form coordinates to source pixels: take off the picture's location and
        /// the margin, then multiply by the scale.
        /// </summary>
        private void UpdateCropPreview()
        {

            int width = (int)(imageScale * pTop.Width);
            int height = (int)(imageScale * pLeft.Height);

            // With scale 2.0, picture at (12, 61), yOffset 79 and pTop at (112, 200) 92 wide, the
            // crop starts at (200, 120) and is 184 pixels wide.
            int xPos = (int)(imageScale * (pTop.Location.X - picture.Location.X - xOffset));
            int yPos = (int)(imageScale * (pTop.Location.Y - picture.Location.Y - yOffset));

            // A click with no drag gives a zero-size box; the crop is skipped and the previous
            // preview stays.
            if (width > 0 && height > 0)
            {
                // The crop and the preview it replaces are let go once the scaled copy is shown.
                Image previous = pictureCropped.BackgroundImage;
                Image cropped = ImageResizer.CropImage(picture.Image, width, height, xPos, yPos);
                pictureCropped.BackgroundImage = ImageResizer.ScaleImage(cropped, pictureCropped.Width, pictureCropped.Height);
                cropped.Dispose();
                if (previous != null)
                    previous.Dispose();
            }
        }

        private void picture_MouseUp(object sender, MouseEventArgs e)
        {

            if (cropping)
            {
                UpdateCropPreview();
                cropping = false;

                // The move handle is placed on the box's top-left corner, the point move_Move
                // treats as its position.
                pictureMove.Location = new System.Drawing.Point(pLeft.Location.X, pTop.Location.Y);

                int width = (int)(imageScale * pTop.Width);
                int height = (int)(imageScale * pLeft.Height);
                // The handle is shown only for a box that maps to at least one image pixel each
                // way.
                if (width > 0 && height > 0)
                    pictureMove.Show();
            }
        }

        private void picture_Move(object sender, MouseEventArgs e)
        {
            if (cropping)
            {

                int xPos;
                int yPos;
                int rightX;
                int bottomY;

                int mouseX = e.X;
                int mouseY = e.Y;
                int maxY = picture.Height - yOffset;
                int maxX = picture.Width - xOffset;

                // Check positions is within image bounds
                if (mouseY < yOffset)
                    mouseY = yOffset;
                if (mouseX < xOffset)
                    mouseX = xOffset;

                if (mouseY > maxY)
                    mouseY = maxY;
                if (mouseX > maxX)
                    mouseX = maxX;

                mouseX += picture.Location.X;
                mouseY += picture.Location.Y;

                int deltaX = Math.Abs(_clickX - mouseX);
                int deltaY = Math.Abs(_clickY - mouseY);

                // The longer side is cut back to keep width/height at 0.92: a 100x50 drag becomes
                // 46x50, and a 46x100 drag becomes 46x50.
                double targetRatio = 0.92;
                // A purely horizontal drag gives an infinite ratio and so a zero-width box; with
                // no movement at all the ratio is NaN, both tests fail and the box stays 0x0.
                double ratio = (double)deltaX / deltaY;

                if (ratio < targetRatio)
                {
                    deltaY = (int)(deltaX / targetRatio);
                }
                else if (ratio > targetRatio)
                {
                    deltaX = (int)(deltaY * targetRatio);
                }

                // Update cropping borders
                if (mouseX > _clickX)
                {
                    xPos = _clickX;
                    rightX = _clickX + deltaX;
                }
                else
                {
                    xPos = _clickX - deltaX;
                    rightX = _clickX;
                }

                if (mouseY > _clickY)
                {
                    yPos = _clickY;
                    bottomY = _clickY + deltaY;
                }
                else
                {
                    yPos = _clickY - deltaY;
                    bottomY = _clickY;
                }

                pTop.Location = new System.Drawing.Point(xPos, yPos);
                pTop.Width = deltaX;
                pTop.Height = 1;

                pBottom.Location = new System.Drawing.Point(xPos, bottomY);
                pBottom.Width = deltaX;
                pBottom.Height = 1;

                pLeft.Location = new System.Drawing.Point(xPos, yPos);
                pLeft.Width = 1;
                pLeft.Height = deltaY;

                pRight.Location = new System.Drawing.Point(rightX, yPos);
                pRight.Width = 1;
                // One extra pixel so the right edge also covers the bottom-right corner pixel.
                pRight.Height = deltaY + 1;

                // Accept and Recrop appear as soon as a drag starts, before any preview exists.
                rolloverRecrop.Show();
                rolloverAccept.Show();
            }
        }
        #endregion

        private void Cropper_Load(object sender, EventArgs e)
        {

        }

        private void rolloverAccept_Click(object sender, EventArgs e)
        {
            rolloverButtonCancel.Hide();
            rolloverSkipAll.Hide();

            rolloverAccept.Hide();
            rolloverRecrop.Hide();

            // The path is joined by plain string concatenation, with no separator added after
            // WorkingDirectory.
            string dir = Options.WorkingDirectory + "TEMP" + "\\" + "IMAGES";
            // Every accepted crop is written to this same file name, replacing the previous one,
            // before it is handed to AddPhoto.
            string fileNameWithExt = "\\" + "tempcrop" + _curImageExtension;

            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // Saved through a stream so the backslash path goes through the same file layer as the
            // rest (under Mono a file name passed to the native encoder is taken literally). PNG is
            // what Save(name) wrote for this in-memory bitmap.
            using (FileStream cropFile = new FileStream(dir + fileNameWithExt, FileMode.Create))
                pictureCropped.BackgroundImage.Save(cropFile, System.Drawing.Imaging.ImageFormat.Png);

            // The thumbnails are refreshed so the new photo shows before the next source loads.
            _curPerson.AddPhoto(dir + fileNameWithExt);
            UpdatePhotos();
            rolloverButtonCancel.Show();
            rolloverSkipAll.Show();
            NextImage();
        }

        private void ClearCrop()
        {
            cropping = false;
            // Clearing the preview matters: UpdateCropPreview keeps the old preview whenever the
            // new box is empty.
            pictureCropped.BackgroundImage = null;
            rolloverRecrop.Hide();
            rolloverAccept.Hide();
            pictureMove.Hide();

            pTop.Hide();
            pBottom.Hide();
            pLeft.Hide();
            pRight.Hide();
        }

        private void rolloverRecrop_Click(object sender, EventArgs e)
        {
            ClearCrop();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Pulses the box between black and white: from 250 the next value is 300, so it is
            // held at 255 and the step turns to -50, giving 205 after that.
            int newR = pTop.BackColor.R + timerDir;

            if (newR > 255)
            {
                timerDir *= -1;
                newR = 255;
            }

            else if (newR < 0)
            {
                timerDir *= -1;
                newR = 0;
            }
            Color newColor = Color.FromArgb(newR, newR, newR);
            pTop.BackColor = newColor;
            pBottom.BackColor = newColor;
            pLeft.BackColor = newColor;
            pRight.BackColor = newColor;

        }

        private void rolloverButtonCancel_Click(object sender, EventArgs e)
        {
            // Skips the current image; InitImage shows Skip and Skip All again once the next one
            // loads.
            rolloverButtonCancel.Hide();
            rolloverSkipAll.Hide();
            rolloverAccept.Hide();
            rolloverRecrop.Hide();
            NextImage();
        }

        private void rolloverSkipAll_Click(object sender, EventArgs e)
        {
            // Closes the form; any sources still queued are never shown.
            Close();
        }

      


        private void picture_Delete(object sender, EventArgs args)
        {
            PictureBox pic = (PictureBox)sender;
            // The Tag holds the photo index; a click on an empty slot or with no person set does
            // nothing.
            int photoNum = int.Parse((string)pic.Tag);
            if (_curPerson == null || photoNum >= _curPerson.NumPhotos())
                return;

            var confDialog = new ConfirmPhotoDelete();
            confDialog.StartPosition = FormStartPosition.CenterParent;
            confDialog.SetPhoto(pic.Image);
            // Deletes only when the user confirms in the modal dialog showing the chosen photo.
            if (confDialog.ShowDialog() != DialogResult.OK)
                return;

            _curPerson.DeletePhoto(photoNum);
            UpdatePhotos();
        }

    }
}
