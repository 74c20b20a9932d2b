using System.Drawing;
using System.Drawing.Drawing2D;

namespace Peekaboo
{
    /// <summary>
    /// Cropping and scaling for Cropper, done with GDI+ DrawImage.
    /// </summary>
    public static class ImageResizer
    {
        // The w x h part of src whose top left corner is at (x, y).
        public static Image CropImage(Image src, int w, int h, int x, int y)
        {
            Bitmap bmp = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(src, new Rectangle(0, 0, w, h), new Rectangle(x, y, w, h), GraphicsUnit.Pixel);
            }
            return bmp;
        }

        // The whole of src stretched to w x h.
        public static Image ScaleImage(Image src, int w, int h)
        {
            Bitmap bmp = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(src, 0, 0, w, h);
            }
            return bmp;
        }
    }
}
