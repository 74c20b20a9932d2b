using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Peekaboo {
    public class QuickPic : UserControl {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.Label labelFirst;

        /// <summary>
        /// Parent link, set only through SetParent, which also registers this node in the parent's
        /// _children list so the tree is linked both ways.
        /// </summary>
        private QuickPic _parent;
        private List<QuickPic> _children;
        /// <summary>
        /// Colour handed down by this node: its children use it as their background, and PanelPaint
        /// fills the fan below this node with it.
        /// </summary>
        public Color childColor;

        public Point BasePosition { get; set; }
        /// <summary>
        /// Set from outside and never compared with _children.Count; Update uses it to scale the
        /// width.
        /// </summary>
        public int NumChildren { get; set; }

        public QuickPic() {
            InitializeComponent();
            this.Paint += new PaintEventHandler(PanelPaint);
            childColor = Color.FromArgb(255, 255, 255);
            _children = new List<QuickPic>();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.labelFirst = new System.Windows.Forms.Label();
            this.picture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            this.SuspendLayout();
            // 
            // labelFirst
            // 
            this.labelFirst.BackColor = System.Drawing.Color.Transparent;
            this.labelFirst.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFirst.ForeColor = System.Drawing.Color.Black;
            this.labelFirst.Location = new System.Drawing.Point(1, 1);
            this.labelFirst.Name = "labelFirst";
            this.labelFirst.Size = new System.Drawing.Size(80, 13);
            this.labelFirst.TabIndex = 81;
            this.labelFirst.Text = "First Name";
            this.labelFirst.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picture
            // 
            this.picture.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picture.Location = new System.Drawing.Point(4, 16);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(74, 80);
            this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture.TabIndex = 80;
            this.picture.TabStop = false;
            this.picture.Tag = "0";
            // 
            // QuickPic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SkyBlue;
            this.Controls.Add(this.labelFirst);
            this.Controls.Add(this.picture);
            this.Name = "QuickPic";
            this.Size = new System.Drawing.Size(81, 99);
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public void SetPerson(Person person) {
            picture.Image = person.GetNextPhoto();
            labelFirst.Text = person.FullName;
        }

        public void SetParent(QuickPic qPic) {
            if (qPic != null) {
                _parent = qPic;
                qPic.AddChild(this);
            }
        }

        /// <summary>
        /// Each child's colour is derived from only the red channel of this node's childColor,
        /// alternating by the new child count. With white (255): the first child gets
        /// (225,225,255), the second (255,255,225). If red is below 30, Color.FromArgb throws.
        /// </summary>
        public void AddChild(QuickPic qPic) {
            _children.Add(qPic);
            int baseColor = childColor.R;
            if (_children.Count % 2 == 0) {
                qPic.childColor = Color.FromArgb(baseColor, baseColor, baseColor-30);
            }
            else {
                qPic.childColor = Color.FromArgb(baseColor-30, baseColor-30, baseColor);
            }
        }

        public void SetText(string text) {
            labelFirst.Text = text;
        }

        /// <summary>
        /// The width grows with NumChildren, with a floor of one step. For example, with stepWidth
        /// 90 and NumChildren 3 the width is 270, and the 74-wide picture is centred at X = 135 -
        /// 37 = 98.
        /// </summary>
        public void Update(int stepWidth) {
            this.Width = stepWidth * Math.Max(1, NumChildren);
            picture.Location = new Point((int)(0.5*this.Width - 0.5*picture.Width), picture.Location.Y);
            labelFirst.Location = new Point((int)(0.5*this.Width - 0.5*labelFirst.Width), labelFirst.Location.Y);
            if (_parent != null) {
                this.BackColor = _parent.childColor;
            }
        }

        private void PanelPaint(object sender, PaintEventArgs e) {

            // Leaf nodes draw nothing beyond their background.
            if (_children.Count == 0) return;

            Graphics g = e.Graphics;
            
            if (_parent != null) {
                this.BackColor = _parent.childColor;
            }

            // This draws a trapezoid from the bottom corners up to mid-height at the picture's
            // edges, fanning out towards the children. pts[4] repeats pts[0] to close it.
            Point[] pts = new Point[5];
            int qWidth = this.Width;
            int qHeight = this.Height;
            int midPtY = (int)((double)qHeight * .5);
            pts[0] = new Point(0, qHeight);
            pts[1] = new Point(picture.Location.X, midPtY);
            pts[2] = new Point(picture.Location.X + picture.Width, midPtY);
            pts[3] = new Point(qWidth, qHeight);
            pts[4] = new Point(0, qHeight);
            Brush b = new SolidBrush(childColor);
            g.FillPolygon(b, pts);
            b.Dispose();
            // The edges start at qHeight - 1 so they fall inside the client area.
            g.DrawLine(Pens.DarkBlue, new Point(0, qHeight - 1), pts[1]);
            g.DrawLine(Pens.DarkBlue, new Point(qWidth, qHeight - 1), pts[2]);
        }
    }
}
