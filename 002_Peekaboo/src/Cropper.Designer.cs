namespace Peekaboo
{
    partial class Cropper
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Cropper));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pTop = new System.Windows.Forms.Panel();
            this.pBottom = new System.Windows.Forms.Panel();
            this.pLeft = new System.Windows.Forms.Panel();
            this.pRight = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pictureMove = new System.Windows.Forms.PictureBox();
            this.pictureCropped = new System.Windows.Forms.PictureBox();
            this.picture = new System.Windows.Forms.PictureBox();
            this.picture6 = new System.Windows.Forms.PictureBox();
            this.picture2 = new System.Windows.Forms.PictureBox();
            this.picture5 = new System.Windows.Forms.PictureBox();
            this.picture1 = new System.Windows.Forms.PictureBox();
            this.picture8 = new System.Windows.Forms.PictureBox();
            this.picture7 = new System.Windows.Forms.PictureBox();
            this.picture4 = new System.Windows.Forms.PictureBox();
            this.picture3 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.picture9 = new System.Windows.Forms.PictureBox();
            this.labelName = new System.Windows.Forms.Label();
            this.rolloverSkipAll = new RolloverButton();
            this.rolloverButtonCancel = new RolloverButton();
            this.rolloverRecrop = new RolloverButton();
            this.rolloverAccept = new RolloverButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureMove)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCropped)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture9)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Yellow;
            this.label1.Location = new System.Drawing.Point(600, 307);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(236, 24);
            this.label1.TabIndex = 64;
            this.label1.Text = "New Cropped Image";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Yellow;
            this.label2.Location = new System.Drawing.Point(12, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(580, 23);
            this.label2.TabIndex = 66;
            this.label2.Text = "Click and Drag on the Image Below to Select Which Part of to Use";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pTop
            // 
            this.pTop.ForeColor = System.Drawing.Color.White;
            this.pTop.Location = new System.Drawing.Point(95, 151);
            this.pTop.Name = "pTop";
            this.pTop.Size = new System.Drawing.Size(80, 10);
            this.pTop.TabIndex = 68;
            // 
            // pBottom
            // 
            this.pBottom.ForeColor = System.Drawing.Color.White;
            this.pBottom.Location = new System.Drawing.Point(95, 262);
            this.pBottom.Name = "pBottom";
            this.pBottom.Size = new System.Drawing.Size(80, 10);
            this.pBottom.TabIndex = 69;
            // 
            // pLeft
            // 
            this.pLeft.ForeColor = System.Drawing.Color.White;
            this.pLeft.Location = new System.Drawing.Point(80, 166);
            this.pLeft.Name = "pLeft";
            this.pLeft.Size = new System.Drawing.Size(10, 92);
            this.pLeft.TabIndex = 70;
            // 
            // pRight
            // 
            this.pRight.ForeColor = System.Drawing.Color.White;
            this.pRight.Location = new System.Drawing.Point(181, 166);
            this.pRight.Name = "pRight";
            this.pRight.Size = new System.Drawing.Size(10, 92);
            this.pRight.TabIndex = 71;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // pictureMove
            // 
            this.pictureMove.Image = global::Peekaboo.Properties.Resources.Move;
            this.pictureMove.InitialImage = global::Peekaboo.Properties.Resources.Move;
            this.pictureMove.Location = new System.Drawing.Point(127, 192);
            this.pictureMove.Name = "pictureMove";
            this.pictureMove.Size = new System.Drawing.Size(20, 20);
            this.pictureMove.TabIndex = 72;
            this.pictureMove.TabStop = false;
            this.pictureMove.MouseMove += new System.Windows.Forms.MouseEventHandler(this.move_Move);
            this.pictureMove.MouseDown += new System.Windows.Forms.MouseEventHandler(this.move_MouseDown);
            this.pictureMove.MouseUp += new System.Windows.Forms.MouseEventHandler(this.move_MouseUp);
            // 
            // pictureCropped
            // 
            this.pictureCropped.BackColor = System.Drawing.Color.MidnightBlue;
            this.pictureCropped.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureCropped.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureCropped.Location = new System.Drawing.Point(606, 331);
            this.pictureCropped.Name = "pictureCropped";
            this.pictureCropped.Size = new System.Drawing.Size(230, 250);
            this.pictureCropped.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureCropped.TabIndex = 63;
            this.pictureCropped.TabStop = false;
            // 
            // picture
            // 
            this.picture.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture.ImageLocation = "";
            this.picture.Location = new System.Drawing.Point(12, 61);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(580, 594);
            this.picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture.TabIndex = 61;
            this.picture.TabStop = false;
            this.picture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picture_Move);
            this.picture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picture_MouseDown);
            this.picture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picture_MouseUp);
            // 
            // picture6
            // 
            this.picture6.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture6.Location = new System.Drawing.Point(751, 140);
            this.picture6.Name = "picture6";
            this.picture6.Size = new System.Drawing.Size(74, 80);
            this.picture6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture6.TabIndex = 82;
            this.picture6.TabStop = false;
            this.picture6.Tag = "5";
            // 
            // picture2
            // 
            this.picture2.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture2.Location = new System.Drawing.Point(677, 61);
            this.picture2.Name = "picture2";
            this.picture2.Size = new System.Drawing.Size(74, 80);
            this.picture2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture2.TabIndex = 81;
            this.picture2.TabStop = false;
            this.picture2.Tag = "1";
            // 
            // picture5
            // 
            this.picture5.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture5.Location = new System.Drawing.Point(677, 140);
            this.picture5.Name = "picture5";
            this.picture5.Size = new System.Drawing.Size(74, 80);
            this.picture5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture5.TabIndex = 80;
            this.picture5.TabStop = false;
            this.picture5.Tag = "4";
            // 
            // picture1
            // 
            this.picture1.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture1.Location = new System.Drawing.Point(603, 61);
            this.picture1.Name = "picture1";
            this.picture1.Size = new System.Drawing.Size(74, 80);
            this.picture1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture1.TabIndex = 79;
            this.picture1.TabStop = false;
            this.picture1.Tag = "0";
            // 
            // picture8
            // 
            this.picture8.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture8.Location = new System.Drawing.Point(677, 219);
            this.picture8.Name = "picture8";
            this.picture8.Size = new System.Drawing.Size(74, 80);
            this.picture8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture8.TabIndex = 78;
            this.picture8.TabStop = false;
            this.picture8.Tag = "7";
            // 
            // picture7
            // 
            this.picture7.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture7.Location = new System.Drawing.Point(603, 219);
            this.picture7.Name = "picture7";
            this.picture7.Size = new System.Drawing.Size(74, 80);
            this.picture7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture7.TabIndex = 77;
            this.picture7.TabStop = false;
            this.picture7.Tag = "6";
            // 
            // picture4
            // 
            this.picture4.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture4.Location = new System.Drawing.Point(603, 140);
            this.picture4.Name = "picture4";
            this.picture4.Size = new System.Drawing.Size(74, 80);
            this.picture4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture4.TabIndex = 76;
            this.picture4.TabStop = false;
            this.picture4.Tag = "3";
            // 
            // picture3
            // 
            this.picture3.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture3.Location = new System.Drawing.Point(751, 61);
            this.picture3.Name = "picture3";
            this.picture3.Size = new System.Drawing.Size(74, 80);
            this.picture3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture3.TabIndex = 75;
            this.picture3.TabStop = false;
            this.picture3.Tag = "2";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Yellow;
            this.label3.Location = new System.Drawing.Point(598, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(246, 24);
            this.label3.TabIndex = 84;
            this.label3.Text = "Existing Images";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picture9
            // 
            this.picture9.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture9.Location = new System.Drawing.Point(751, 219);
            this.picture9.Name = "picture9";
            this.picture9.Size = new System.Drawing.Size(74, 80);
            this.picture9.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture9.TabIndex = 85;
            this.picture9.TabStop = false;
            this.picture9.Tag = "8";
            // 
            // labelName
            // 
            this.labelName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelName.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelName.Location = new System.Drawing.Point(12, 4);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(813, 30);
            this.labelName.TabIndex = 86;
            this.labelName.Text = "00/00/00";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // rolloverSkipAll
            // 
            this.rolloverSkipAll.BackColor = System.Drawing.Color.Transparent;
            this.rolloverSkipAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverSkipAll.BackgroundImage")));
            this.rolloverSkipAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverSkipAll.FlatAppearance.BorderSize = 0;
            this.rolloverSkipAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverSkipAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverSkipAll.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverSkipAll.Location = new System.Drawing.Point(598, 626);
            this.rolloverSkipAll.Name = "rolloverSkipAll";
            this.rolloverSkipAll.Size = new System.Drawing.Size(120, 32);
            this.rolloverSkipAll.TabIndex = 74;
            this.rolloverSkipAll.Text = "S&kip All";
            this.rolloverSkipAll.UseVisualStyleBackColor = false;
            this.rolloverSkipAll.Click += new System.EventHandler(this.rolloverSkipAll_Click);
            // 
            // rolloverButtonCancel
            // 
            this.rolloverButtonCancel.BackColor = System.Drawing.Color.Transparent;
            this.rolloverButtonCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverButtonCancel.BackgroundImage")));
            this.rolloverButtonCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverButtonCancel.FlatAppearance.BorderSize = 0;
            this.rolloverButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverButtonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverButtonCancel.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverButtonCancel.Location = new System.Drawing.Point(724, 626);
            this.rolloverButtonCancel.Name = "rolloverButtonCancel";
            this.rolloverButtonCancel.Size = new System.Drawing.Size(120, 32);
            this.rolloverButtonCancel.TabIndex = 73;
            this.rolloverButtonCancel.Text = "&Skip";
            this.rolloverButtonCancel.UseVisualStyleBackColor = false;
            this.rolloverButtonCancel.Click += new System.EventHandler(this.rolloverButtonCancel_Click);
            // 
            // rolloverRecrop
            // 
            this.rolloverRecrop.BackColor = System.Drawing.Color.Transparent;
            this.rolloverRecrop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverRecrop.BackgroundImage")));
            this.rolloverRecrop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverRecrop.FlatAppearance.BorderSize = 0;
            this.rolloverRecrop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverRecrop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverRecrop.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverRecrop.Location = new System.Drawing.Point(724, 588);
            this.rolloverRecrop.Name = "rolloverRecrop";
            this.rolloverRecrop.Size = new System.Drawing.Size(120, 32);
            this.rolloverRecrop.TabIndex = 67;
            this.rolloverRecrop.Text = "&Re-Crop";
            this.rolloverRecrop.UseVisualStyleBackColor = false;
            this.rolloverRecrop.Click += new System.EventHandler(this.rolloverRecrop_Click);
            // 
            // rolloverAccept
            // 
            this.rolloverAccept.BackColor = System.Drawing.Color.Transparent;
            this.rolloverAccept.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverAccept.BackgroundImage")));
            this.rolloverAccept.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverAccept.FlatAppearance.BorderSize = 0;
            this.rolloverAccept.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverAccept.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverAccept.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverAccept.Location = new System.Drawing.Point(599, 588);
            this.rolloverAccept.Name = "rolloverAccept";
            this.rolloverAccept.Size = new System.Drawing.Size(120, 32);
            this.rolloverAccept.TabIndex = 65;
            this.rolloverAccept.Text = "&Accept";
            this.rolloverAccept.UseVisualStyleBackColor = false;
            this.rolloverAccept.Click += new System.EventHandler(this.rolloverAccept_Click);
            // 
            // Cropper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(848, 670);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.picture9);
            this.Controls.Add(this.picture1);
            this.Controls.Add(this.picture3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.picture6);
            this.Controls.Add(this.picture4);
            this.Controls.Add(this.rolloverSkipAll);
            this.Controls.Add(this.picture2);
            this.Controls.Add(this.rolloverButtonCancel);
            this.Controls.Add(this.picture7);
            this.Controls.Add(this.pictureMove);
            this.Controls.Add(this.picture5);
            this.Controls.Add(this.pRight);
            this.Controls.Add(this.picture8);
            this.Controls.Add(this.pLeft);
            this.Controls.Add(this.pBottom);
            this.Controls.Add(this.pTop);
            this.Controls.Add(this.rolloverRecrop);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.rolloverAccept);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureCropped);
            this.Controls.Add(this.picture);
            this.Name = "Cropper";
            this.ShowInTaskbar = false;
            this.Text = "Photo Cropper";
            this.Load += new System.EventHandler(this.Cropper_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureMove)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureCropped)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture9)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox picture;
        private System.Windows.Forms.PictureBox pictureCropped;
        private System.Windows.Forms.Label label1;
        private RolloverButton rolloverAccept;
        private System.Windows.Forms.Label label2;
        private RolloverButton rolloverRecrop;
        private System.Windows.Forms.Panel pTop;
        private System.Windows.Forms.Panel pBottom;
        private System.Windows.Forms.Panel pLeft;
        private System.Windows.Forms.Panel pRight;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.PictureBox pictureMove;
        private RolloverButton rolloverButtonCancel;
        private RolloverButton rolloverSkipAll;
        private System.Windows.Forms.PictureBox picture6;
        private System.Windows.Forms.PictureBox picture2;
        private System.Windows.Forms.PictureBox picture5;
        private System.Windows.Forms.PictureBox picture1;
        private System.Windows.Forms.PictureBox picture8;
        private System.Windows.Forms.PictureBox picture7;
        private System.Windows.Forms.PictureBox picture4;
        private System.Windows.Forms.PictureBox picture3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox picture9;
        private System.Windows.Forms.Label labelName;
    }
}
