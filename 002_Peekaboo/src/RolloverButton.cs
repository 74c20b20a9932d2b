/*
 * Gives a flat, borderless button whose background image swaps between a plain and a highlighted
 * bitmap as the mouse enters and leaves. The mouse handlers ask two lookup methods for the image
 * that matches the current roll type. That type is set by the caller, set by supplying custom
 * images, or worked out once from the button's size and then cached. Resizing after that first
 * lookup does not change the images, and no image is shown until the first mouse leave.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Peekaboo.Properties;

namespace Peekaboo
{
    class RolloverButton : Button
    {
        #region Variables

        /// <summary>
        /// Starts as UNKNOWN and is replaced on the first lookup by the size-based type.
        /// </summary>
        private RolloverButtonType _rollType;
        private Bitmap _plainImage;
        private Bitmap _rollImage;

        #endregion


        #region Methods

        public RolloverButton()
        {
            _rollType = RolloverButtonType.UNKNOWN;
            this.MouseLeave += rolloverButton_MouseLeave;
            this.MouseEnter += rolloverButton_MouseEnter;
            this.FlatAppearance.BorderSize = 0;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.FlatStyle = FlatStyle.Flat;
        }

        /// <summary>
        /// Switching to CUSTOM makes both lookups return these bitmaps instead of the built-in
        /// resources.
        /// </summary>
        public void SetImages(Bitmap plainImage, Bitmap rollImage)
        {
            _rollType = RolloverButtonType.CUSTOM;
            _plainImage = plainImage;
            _rollImage = rollImage;
        }

        /// <summary>
        /// Neither lookup has a case for PLAIN, so both return null and the button stays bordered
        /// with no image. Passing UNKNOWN makes the next hover work the type out from the size
        /// again.
        /// </summary>
        public void SetRollType(RolloverButtonType rollType)
        {
            _rollType = rollType;
            if (_rollType == RolloverButtonType.PLAIN)
            {
                this.BackgroundImage = null;
                this.FlatAppearance.BorderSize = 1;
            }
        }

        /// <summary>
        /// Only heights under 21 get a small image, chosen by width: 30x20 gives SMALL, 45x20 gives
        /// SMALL_MIDWIDE and 60x20 gives SMALL_WIDE. A size of 100x20, or any height of 21 or more,
        /// gives NORMAL.
        /// </summary>
        private RolloverButtonType FindRollType()
        {
            if (this.Size.Height < 21)
            {
                if (this.Size.Width < 40)
                {
                    return RolloverButtonType.SMALL;
                }
                if (this.Size.Width < 50)
                {
                    return RolloverButtonType.SMALL_MIDWIDE;
                }
                if (this.Size.Width < 90)
                {
                    return RolloverButtonType.SMALL_WIDE;
                }
            }
            return RolloverButtonType.NORMAL;
        }

        private Bitmap GetRollImage()
        {
            if (_rollType == RolloverButtonType.UNKNOWN)
            {
                _rollType = FindRollType();
            }
            switch (_rollType)
            {
                case RolloverButtonType.SMALL:
                    return Resources.ButtonSmallRoll;
                case RolloverButtonType.SMALL_WIDE:
                    return Resources.ButtonSmallWideRoll;
                case RolloverButtonType.SMALL_MIDWIDE:
                    return Resources.ButtonSmallMidWidthRoll;
                case RolloverButtonType.NORMAL:
                    return Resources.ButtonRoll;
                case RolloverButtonType.CUSTOM:
                    return _rollImage;
            }
            return null;
        }

        private Bitmap GetPlainImage()
        {
            if (_rollType == RolloverButtonType.UNKNOWN)
            {
                _rollType = FindRollType();
            }
            switch (_rollType)
            {
                case RolloverButtonType.SMALL:
                    return Resources.ButtonSmall;
                case RolloverButtonType.SMALL_WIDE:
                    return Resources.ButtonSmallWide;
                case RolloverButtonType.SMALL_MIDWIDE:
                    return Resources.ButtonSmallMidWidth;
                case RolloverButtonType.NORMAL:
                    return Resources.Button;
                case RolloverButtonType.CUSTOM:
                    return _plainImage;
            }
            return null;
        }

        #endregion


        #region EventHandlers

        void rolloverButton_MouseEnter(object sender, EventArgs e)
        {
            this.BackgroundImage = GetRollImage();
            this.BackColor = Color.Transparent;
            // Making the flat-style hover and press colors transparent keeps them from painting
            // over the image.
            this.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.FlatAppearance.MouseOverBackColor = Color.Transparent;
        }

        void rolloverButton_MouseLeave(object sender, EventArgs e)
        {
            this.BackgroundImage = GetPlainImage();
            this.BackColor = Color.Transparent;
        }

        #endregion
    }
}
