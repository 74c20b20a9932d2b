namespace Peekaboo
{
    partial class PersonReview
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonReview));
            this.tagList = new System.Windows.Forms.ListBox();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.textMaidenname = new System.Windows.Forms.TextBox();
            this.textNickname = new System.Windows.Forms.TextBox();
            this.textFirstname = new System.Windows.Forms.TextBox();
            this.textLastname = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.picture6 = new System.Windows.Forms.PictureBox();
            this.picture2 = new System.Windows.Forms.PictureBox();
            this.picture5 = new System.Windows.Forms.PictureBox();
            this.picture1 = new System.Windows.Forms.PictureBox();
            this.picture8 = new System.Windows.Forms.PictureBox();
            this.picture7 = new System.Windows.Forms.PictureBox();
            this.picture4 = new System.Windows.Forms.PictureBox();
            this.picture3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureLI = new System.Windows.Forms.PictureBox();
            this.checkLI = new System.Windows.Forms.Label();
            this.checkFB = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.labelURL = new System.Windows.Forms.Label();
            this.labelProfileID = new System.Windows.Forms.Label();
            this.keyValueList = new System.Windows.Forms.ListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.relationshipListbox = new Peekaboo.KeyValueListbox();
            this.rolloverAddKeyValue = new Peekaboo.RolloverButton();
            this.rolloverCutKeyValue = new Peekaboo.RolloverButton();
            this.rolloverGrabLI = new Peekaboo.RolloverButton();
            this.rolloverGrabFB = new Peekaboo.RolloverButton();
            this.rolloverFindLI = new Peekaboo.RolloverButton();
            this.rolloverFindFB = new Peekaboo.RolloverButton();
            this.buttonAddTag = new Peekaboo.RolloverButton();
            this.buttonCutTag = new Peekaboo.RolloverButton();
            ((System.ComponentModel.ISupportInitialize)(this.picture6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLI)).BeginInit();
            this.SuspendLayout();
            // 
            // tagList
            // 
            this.tagList.BackColor = System.Drawing.Color.CornflowerBlue;
            this.tagList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tagList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tagList.ForeColor = System.Drawing.Color.Ivory;
            this.tagList.FormattingEnabled = true;
            this.tagList.Location = new System.Drawing.Point(8, 321);
            this.tagList.Name = "tagList";
            this.tagList.Size = new System.Drawing.Size(206, 41);
            this.tagList.TabIndex = 58;
            // 
            // textDescription
            // 
            this.textDescription.BackColor = System.Drawing.Color.RoyalBlue;
            this.textDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDescription.ForeColor = System.Drawing.Color.Ivory;
            this.textDescription.Location = new System.Drawing.Point(9, 255);
            this.textDescription.Multiline = true;
            this.textDescription.Name = "textDescription";
            this.textDescription.ReadOnly = true;
            this.textDescription.Size = new System.Drawing.Size(245, 45);
            this.textDescription.TabIndex = 54;
            this.textDescription.Text = "1\r\n2\r\n3\r\n";
            // 
            // textMaidenname
            // 
            this.textMaidenname.BackColor = System.Drawing.Color.RoyalBlue;
            this.textMaidenname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textMaidenname.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textMaidenname.ForeColor = System.Drawing.Color.Ivory;
            this.textMaidenname.Location = new System.Drawing.Point(114, 79);
            this.textMaidenname.Name = "textMaidenname";
            this.textMaidenname.ReadOnly = true;
            this.textMaidenname.Size = new System.Drawing.Size(139, 22);
            this.textMaidenname.TabIndex = 67;
            this.textMaidenname.Text = "MaidenName";
            // 
            // textNickname
            // 
            this.textNickname.BackColor = System.Drawing.Color.RoyalBlue;
            this.textNickname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textNickname.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textNickname.ForeColor = System.Drawing.Color.White;
            this.textNickname.Location = new System.Drawing.Point(115, 55);
            this.textNickname.Name = "textNickname";
            this.textNickname.ReadOnly = true;
            this.textNickname.Size = new System.Drawing.Size(139, 22);
            this.textNickname.TabIndex = 68;
            this.textNickname.Text = "Nickname";
            // 
            // textFirstname
            // 
            this.textFirstname.BackColor = System.Drawing.Color.RoyalBlue;
            this.textFirstname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textFirstname.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textFirstname.ForeColor = System.Drawing.Color.White;
            this.textFirstname.Location = new System.Drawing.Point(115, 7);
            this.textFirstname.Name = "textFirstname";
            this.textFirstname.ReadOnly = true;
            this.textFirstname.Size = new System.Drawing.Size(139, 22);
            this.textFirstname.TabIndex = 69;
            this.textFirstname.Text = "Firstname";
            // 
            // textLastname
            // 
            this.textLastname.BackColor = System.Drawing.Color.RoyalBlue;
            this.textLastname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textLastname.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textLastname.ForeColor = System.Drawing.Color.White;
            this.textLastname.Location = new System.Drawing.Point(115, 31);
            this.textLastname.Name = "textLastname";
            this.textLastname.ReadOnly = true;
            this.textLastname.Size = new System.Drawing.Size(139, 22);
            this.textLastname.TabIndex = 70;
            this.textLastname.Text = "Lastname";
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.ForeColor = System.Drawing.Color.Yellow;
            this.label14.Location = new System.Drawing.Point(7, 10);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(108, 21);
            this.label14.TabIndex = 71;
            this.label14.Text = "First Name:";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Yellow;
            this.label1.Location = new System.Drawing.Point(7, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 21);
            this.label1.TabIndex = 72;
            this.label1.Text = "Last Name:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Yellow;
            this.label2.Location = new System.Drawing.Point(7, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 21);
            this.label2.TabIndex = 73;
            this.label2.Text = "Nickname:";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Yellow;
            this.label3.Location = new System.Drawing.Point(7, 79);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 21);
            this.label3.TabIndex = 74;
            this.label3.Text = "Maiden Name:";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.Yellow;
            this.label4.Location = new System.Drawing.Point(5, 303);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 18);
            this.label4.TabIndex = 75;
            this.label4.Text = "Tags:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.Yellow;
            this.label5.Location = new System.Drawing.Point(7, 233);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(243, 21);
            this.label5.TabIndex = 78;
            this.label5.Text = "Description:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // picture6
            // 
            this.picture6.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture6.Location = new System.Drawing.Point(71, 175);
            this.picture6.Name = "picture6";
            this.picture6.Size = new System.Drawing.Size(56, 61);
            this.picture6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture6.TabIndex = 66;
            this.picture6.TabStop = false;
            // 
            // picture2
            // 
            this.picture2.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture2.Location = new System.Drawing.Point(70, 108);
            this.picture2.Name = "picture2";
            this.picture2.Size = new System.Drawing.Size(56, 61);
            this.picture2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture2.TabIndex = 65;
            this.picture2.TabStop = false;
            // 
            // picture5
            // 
            this.picture5.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture5.Location = new System.Drawing.Point(8, 175);
            this.picture5.Name = "picture5";
            this.picture5.Size = new System.Drawing.Size(56, 61);
            this.picture5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture5.TabIndex = 64;
            this.picture5.TabStop = false;
            // 
            // picture1
            // 
            this.picture1.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture1.Location = new System.Drawing.Point(8, 108);
            this.picture1.Name = "picture1";
            this.picture1.Size = new System.Drawing.Size(56, 61);
            this.picture1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture1.TabIndex = 63;
            this.picture1.TabStop = false;
            // 
            // picture8
            // 
            this.picture8.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture8.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture8.Location = new System.Drawing.Point(195, 175);
            this.picture8.Name = "picture8";
            this.picture8.Size = new System.Drawing.Size(56, 61);
            this.picture8.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture8.TabIndex = 62;
            this.picture8.TabStop = false;
            // 
            // picture7
            // 
            this.picture7.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture7.Location = new System.Drawing.Point(133, 175);
            this.picture7.Name = "picture7";
            this.picture7.Size = new System.Drawing.Size(56, 61);
            this.picture7.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture7.TabIndex = 61;
            this.picture7.TabStop = false;
            // 
            // picture4
            // 
            this.picture4.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture4.Location = new System.Drawing.Point(194, 108);
            this.picture4.Name = "picture4";
            this.picture4.Size = new System.Drawing.Size(56, 61);
            this.picture4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture4.TabIndex = 60;
            this.picture4.TabStop = false;
            // 
            // picture3
            // 
            this.picture3.BackColor = System.Drawing.Color.MidnightBlue;
            this.picture3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picture3.Location = new System.Drawing.Point(132, 108);
            this.picture3.Name = "picture3";
            this.picture3.Size = new System.Drawing.Size(56, 61);
            this.picture3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picture3.TabIndex = 59;
            this.picture3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = global::Peekaboo.Properties.Resources.F_LOGO;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox2.Location = new System.Drawing.Point(48, 533);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            this.pictureBox2.TabIndex = 92;
            this.pictureBox2.TabStop = false;
            // 
            // pictureLI
            // 
            this.pictureLI.BackgroundImage = global::Peekaboo.Properties.Resources.LI_LOGO;
            this.pictureLI.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureLI.Location = new System.Drawing.Point(48, 499);
            this.pictureLI.Name = "pictureLI";
            this.pictureLI.Size = new System.Drawing.Size(32, 32);
            this.pictureLI.TabIndex = 91;
            this.pictureLI.TabStop = false;
            // 
            // checkLI
            // 
            this.checkLI.Font = new System.Drawing.Font("Wingdings", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.checkLI.ForeColor = System.Drawing.Color.Yellow;
            this.checkLI.Location = new System.Drawing.Point(26, 504);
            this.checkLI.Name = "checkLI";
            this.checkLI.Size = new System.Drawing.Size(20, 22);
            this.checkLI.TabIndex = 87;
            this.checkLI.Text = "\uF0FC";
            this.checkLI.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkLI.Visible = false;
            // 
            // checkFB
            // 
            this.checkFB.Font = new System.Drawing.Font("Wingdings", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.checkFB.ForeColor = System.Drawing.Color.Yellow;
            this.checkFB.Location = new System.Drawing.Point(26, 538);
            this.checkFB.Name = "checkFB";
            this.checkFB.Size = new System.Drawing.Size(20, 22);
            this.checkFB.TabIndex = 88;
            this.checkFB.Text = "\uF0FC";
            this.checkFB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkFB.Visible = false;
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.ForeColor = System.Drawing.Color.Yellow;
            this.label8.Location = new System.Drawing.Point(7, 476);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(92, 21);
            this.label8.TabIndex = 93;
            this.label8.Text = "Networks:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labelURL
            // 
            this.labelURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelURL.ForeColor = System.Drawing.Color.White;
            this.labelURL.Location = new System.Drawing.Point(93, 523);
            this.labelURL.Name = "labelURL";
            this.labelURL.Size = new System.Drawing.Size(92, 16);
            this.labelURL.TabIndex = 94;
            this.labelURL.Text = "Networks:";
            this.labelURL.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labelURL.Visible = false;
            // 
            // labelProfileID
            // 
            this.labelProfileID.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProfileID.ForeColor = System.Drawing.Color.White;
            this.labelProfileID.Location = new System.Drawing.Point(93, 557);
            this.labelProfileID.Name = "labelProfileID";
            this.labelProfileID.Size = new System.Drawing.Size(92, 13);
            this.labelProfileID.TabIndex = 95;
            this.labelProfileID.Text = "Networks:";
            this.labelProfileID.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.labelProfileID.Visible = false;
            // 
            // keyValueList
            // 
            this.keyValueList.BackColor = System.Drawing.Color.CornflowerBlue;
            this.keyValueList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.keyValueList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.keyValueList.ForeColor = System.Drawing.Color.Ivory;
            this.keyValueList.FormattingEnabled = true;
            this.keyValueList.Location = new System.Drawing.Point(8, 438);
            this.keyValueList.Name = "keyValueList";
            this.keyValueList.Size = new System.Drawing.Size(206, 41);
            this.keyValueList.TabIndex = 96;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.Yellow;
            this.label6.Location = new System.Drawing.Point(6, 421);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(181, 18);
            this.label6.TabIndex = 97;
            this.label6.Text = "Custom Fields:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.Yellow;
            this.label7.Location = new System.Drawing.Point(7, 363);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(181, 18);
            this.label7.TabIndex = 100;
            this.label7.Text = "Relationships:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // relationshipListbox
            // 
            this.relationshipListbox.BackColor = System.Drawing.Color.CornflowerBlue;
            this.relationshipListbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.relationshipListbox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.relationshipListbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.relationshipListbox.ForeColor = System.Drawing.Color.MidnightBlue;
            this.relationshipListbox.FormattingEnabled = true;
            this.relationshipListbox.HorizontalScrollbar = true;
            this.relationshipListbox.ItemHeight = 15;
            this.relationshipListbox.Location = new System.Drawing.Point(9, 380);
            this.relationshipListbox.Name = "relationshipListbox";
            this.relationshipListbox.Size = new System.Drawing.Size(206, 41);
            this.relationshipListbox.TabIndex = 103;
            // 
            // rolloverAddKeyValue
            // 
            this.rolloverAddKeyValue.BackColor = System.Drawing.Color.Transparent;
            this.rolloverAddKeyValue.BackgroundImage = global::Peekaboo.Properties.Resources.ButtonSmall;
            this.rolloverAddKeyValue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverAddKeyValue.FlatAppearance.BorderSize = 0;
            this.rolloverAddKeyValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverAddKeyValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverAddKeyValue.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverAddKeyValue.Location = new System.Drawing.Point(220, 437);
            this.rolloverAddKeyValue.Name = "rolloverAddKeyValue";
            this.rolloverAddKeyValue.Size = new System.Drawing.Size(38, 20);
            this.rolloverAddKeyValue.TabIndex = 98;
            this.rolloverAddKeyValue.Text = "Add";
            this.rolloverAddKeyValue.UseVisualStyleBackColor = false;
            this.rolloverAddKeyValue.Visible = false;
            this.rolloverAddKeyValue.Click += new System.EventHandler(this.rolloverAddKeyValue_Click);
            // 
            // rolloverCutKeyValue
            // 
            this.rolloverCutKeyValue.BackColor = System.Drawing.Color.Transparent;
            this.rolloverCutKeyValue.BackgroundImage = global::Peekaboo.Properties.Resources.ButtonSmall;
            this.rolloverCutKeyValue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverCutKeyValue.FlatAppearance.BorderSize = 0;
            this.rolloverCutKeyValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverCutKeyValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverCutKeyValue.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverCutKeyValue.Location = new System.Drawing.Point(220, 458);
            this.rolloverCutKeyValue.Name = "rolloverCutKeyValue";
            this.rolloverCutKeyValue.Size = new System.Drawing.Size(38, 20);
            this.rolloverCutKeyValue.TabIndex = 99;
            this.rolloverCutKeyValue.Text = "Cut";
            this.rolloverCutKeyValue.UseVisualStyleBackColor = false;
            this.rolloverCutKeyValue.Visible = false;
            this.rolloverCutKeyValue.Click += new System.EventHandler(this.rolloverCutKeyValue_Click);
            // 
            // rolloverGrabLI
            // 
            this.rolloverGrabLI.BackColor = System.Drawing.Color.Transparent;
            this.rolloverGrabLI.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverGrabLI.BackgroundImage")));
            this.rolloverGrabLI.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverGrabLI.FlatAppearance.BorderSize = 0;
            this.rolloverGrabLI.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverGrabLI.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverGrabLI.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverGrabLI.Location = new System.Drawing.Point(148, 505);
            this.rolloverGrabLI.Name = "rolloverGrabLI";
            this.rolloverGrabLI.Size = new System.Drawing.Size(89, 20);
            this.rolloverGrabLI.TabIndex = 89;
            this.rolloverGrabLI.Text = "Grab Photos";
            this.rolloverGrabLI.UseVisualStyleBackColor = false;
            this.rolloverGrabLI.Visible = false;
            // 
            // rolloverGrabFB
            // 
            this.rolloverGrabFB.BackColor = System.Drawing.Color.Transparent;
            this.rolloverGrabFB.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverGrabFB.BackgroundImage")));
            this.rolloverGrabFB.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverGrabFB.FlatAppearance.BorderSize = 0;
            this.rolloverGrabFB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverGrabFB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverGrabFB.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverGrabFB.Location = new System.Drawing.Point(148, 539);
            this.rolloverGrabFB.Name = "rolloverGrabFB";
            this.rolloverGrabFB.Size = new System.Drawing.Size(89, 20);
            this.rolloverGrabFB.TabIndex = 90;
            this.rolloverGrabFB.Text = "Grab Photos";
            this.rolloverGrabFB.UseVisualStyleBackColor = false;
            this.rolloverGrabFB.Visible = false;
            this.rolloverGrabFB.Click += new System.EventHandler(this.rolloverGrabFB_Click);
            // 
            // rolloverFindLI
            // 
            this.rolloverFindLI.BackColor = System.Drawing.Color.Transparent;
            this.rolloverFindLI.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverFindLI.BackgroundImage")));
            this.rolloverFindLI.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverFindLI.FlatAppearance.BorderSize = 0;
            this.rolloverFindLI.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverFindLI.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverFindLI.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverFindLI.Location = new System.Drawing.Point(93, 505);
            this.rolloverFindLI.Name = "rolloverFindLI";
            this.rolloverFindLI.Size = new System.Drawing.Size(49, 20);
            this.rolloverFindLI.TabIndex = 85;
            this.rolloverFindLI.Text = "Find";
            this.rolloverFindLI.UseVisualStyleBackColor = false;
            this.rolloverFindLI.Visible = false;
            this.rolloverFindLI.Click += new System.EventHandler(this.rolloverFindLI_Click);
            // 
            // rolloverFindFB
            // 
            this.rolloverFindFB.BackColor = System.Drawing.Color.Transparent;
            this.rolloverFindFB.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverFindFB.BackgroundImage")));
            this.rolloverFindFB.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverFindFB.FlatAppearance.BorderSize = 0;
            this.rolloverFindFB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverFindFB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverFindFB.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverFindFB.Location = new System.Drawing.Point(93, 539);
            this.rolloverFindFB.Name = "rolloverFindFB";
            this.rolloverFindFB.Size = new System.Drawing.Size(49, 20);
            this.rolloverFindFB.TabIndex = 86;
            this.rolloverFindFB.Text = "Visit";
            this.rolloverFindFB.UseVisualStyleBackColor = false;
            this.rolloverFindFB.Visible = false;
            this.rolloverFindFB.Click += new System.EventHandler(this.rolloverFindFB_Click);
            // 
            // buttonAddTag
            // 
            this.buttonAddTag.BackColor = System.Drawing.Color.Transparent;
            this.buttonAddTag.BackgroundImage = global::Peekaboo.Properties.Resources.ButtonSmall;
            this.buttonAddTag.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddTag.FlatAppearance.BorderSize = 0;
            this.buttonAddTag.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAddTag.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAddTag.ForeColor = System.Drawing.Color.Ivory;
            this.buttonAddTag.Location = new System.Drawing.Point(220, 321);
            this.buttonAddTag.Name = "buttonAddTag";
            this.buttonAddTag.Size = new System.Drawing.Size(38, 20);
            this.buttonAddTag.TabIndex = 76;
            this.buttonAddTag.Text = "Add";
            this.buttonAddTag.UseVisualStyleBackColor = false;
            this.buttonAddTag.Visible = false;
            this.buttonAddTag.Click += new System.EventHandler(this.buttonAddTag_Click);
            // 
            // buttonCutTag
            // 
            this.buttonCutTag.BackColor = System.Drawing.Color.Transparent;
            this.buttonCutTag.BackgroundImage = global::Peekaboo.Properties.Resources.ButtonSmall;
            this.buttonCutTag.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonCutTag.FlatAppearance.BorderSize = 0;
            this.buttonCutTag.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCutTag.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCutTag.ForeColor = System.Drawing.Color.Ivory;
            this.buttonCutTag.Location = new System.Drawing.Point(220, 342);
            this.buttonCutTag.Name = "buttonCutTag";
            this.buttonCutTag.Size = new System.Drawing.Size(38, 20);
            this.buttonCutTag.TabIndex = 77;
            this.buttonCutTag.Text = "Cut";
            this.buttonCutTag.UseVisualStyleBackColor = false;
            this.buttonCutTag.Visible = false;
            this.buttonCutTag.Click += new System.EventHandler(this.buttonCutTag_Click);
            // 
            // PersonReview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.relationshipListbox);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.rolloverAddKeyValue);
            this.Controls.Add(this.rolloverCutKeyValue);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureLI);
            this.Controls.Add(this.rolloverGrabLI);
            this.Controls.Add(this.checkLI);
            this.Controls.Add(this.checkFB);
            this.Controls.Add(this.rolloverGrabFB);
            this.Controls.Add(this.rolloverFindLI);
            this.Controls.Add(this.rolloverFindFB);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.textLastname);
            this.Controls.Add(this.textFirstname);
            this.Controls.Add(this.textNickname);
            this.Controls.Add(this.textMaidenname);
            this.Controls.Add(this.picture6);
            this.Controls.Add(this.picture2);
            this.Controls.Add(this.picture5);
            this.Controls.Add(this.picture1);
            this.Controls.Add(this.picture8);
            this.Controls.Add(this.picture7);
            this.Controls.Add(this.picture4);
            this.Controls.Add(this.picture3);
            this.Controls.Add(this.textDescription);
            this.Controls.Add(this.buttonAddTag);
            this.Controls.Add(this.tagList);
            this.Controls.Add(this.buttonCutTag);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.keyValueList);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labelProfileID);
            this.Controls.Add(this.labelURL);
            this.Controls.Add(this.label8);
            this.Name = "PersonReview";
            this.Size = new System.Drawing.Size(267, 573);
            ((System.ComponentModel.ISupportInitialize)(this.picture6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picture3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLI)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox tagList;
        private System.Windows.Forms.TextBox textDescription;
        private System.Windows.Forms.TextBox textMaidenname;
        private System.Windows.Forms.TextBox textNickname;
        private System.Windows.Forms.TextBox textFirstname;
        private System.Windows.Forms.TextBox textLastname;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label label4;
        private RolloverButton buttonCutTag;
        private RolloverButton buttonAddTag;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox picture2;
        private System.Windows.Forms.PictureBox picture5;
        private System.Windows.Forms.PictureBox picture7;
        private System.Windows.Forms.PictureBox picture1;
        private System.Windows.Forms.PictureBox picture3;
        private System.Windows.Forms.PictureBox picture4;
        private System.Windows.Forms.PictureBox picture8;
        private System.Windows.Forms.PictureBox picture6;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureLI;
        private RolloverButton rolloverGrabLI;
        private System.Windows.Forms.Label checkLI;
        private System.Windows.Forms.Label checkFB;
        private RolloverButton rolloverGrabFB;
        private RolloverButton rolloverFindLI;
        private RolloverButton rolloverFindFB;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label labelURL;
        private System.Windows.Forms.Label labelProfileID;
        private System.Windows.Forms.ListBox keyValueList;
        private System.Windows.Forms.Label label6;
        private RolloverButton rolloverAddKeyValue;
        private RolloverButton rolloverCutKeyValue;
        private System.Windows.Forms.Label label7;
        private KeyValueListbox relationshipListbox;
    }
}
