namespace Peekaboo
{
    partial class EditPersonPanel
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPersonPanel));
            this.label19 = new System.Windows.Forms.Label();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.relationshipList = new System.Windows.Forms.ListBox();
            this.label17 = new System.Windows.Forms.Label();
            this.eventList = new System.Windows.Forms.ListBox();
            this.label14 = new System.Windows.Forms.Label();
            this.tagList = new System.Windows.Forms.ListBox();
            this.labelFacebookCheck = new System.Windows.Forms.Label();
            this.labelLinkedInCheck = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.keyList = new System.Windows.Forms.ListBox();
            this.labelArchived = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.butPrevPic = new RolloverButton();
            this.buttonAddPhoto = new RolloverButton();
            this.labelPicCount = new System.Windows.Forms.Label();
            this.butNextPic = new RolloverButton();
            this.butDeletePhoto = new RolloverButton();
            this.labelCreationDate = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panelPerformance = new System.Windows.Forms.Panel();
            this.performancePanelPhoto = new PerformancePanel();
            this.performancePanelName = new PerformancePanel();
            this.performancePanelDesc = new PerformancePanel();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label33 = new System.Windows.Forms.Label();
            this.rolloverFacebook = new RolloverButton();
            this.rolloverGrabLinkedIn = new RolloverButton();
            this.rolloverLinkedIn = new RolloverButton();
            this.rolloverGrabFacebook = new RolloverButton();
            this.pictureLI = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.rolloverEditRelationship = new RolloverButton();
            this.rolloverGo = new RolloverButton();
            this.rolloverViewTree = new RolloverButton();
            this.butEditDesc = new RolloverButton();
            this.rolloverCutRelationship = new RolloverButton();
            this.buttonAddTag = new RolloverButton();
            this.rolloverEditEvent = new RolloverButton();
            this.rolloverEditKeyValue = new RolloverButton();
            this.rolloverAddRelationship = new RolloverButton();
            this.rolloverCutEvent = new RolloverButton();
            this.rolloverAddEvent = new RolloverButton();
            this.rolloverCutKeyValue = new RolloverButton();
            this.butEditName = new RolloverButton();
            this.rolloverAddKeyValue = new RolloverButton();
            this.butReset = new RolloverButton();
            this.panel1.SuspendLayout();
            this.panelPerformance.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label19
            // 
            this.label19.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label19.ForeColor = System.Drawing.Color.Yellow;
            this.label19.Location = new System.Drawing.Point(255, 38);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(92, 21);
            this.label19.TabIndex = 47;
            this.label19.Text = "Description:";
            this.label19.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // textDescription
            // 
            this.textDescription.BackColor = System.Drawing.Color.CornflowerBlue;
            this.textDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textDescription.ForeColor = System.Drawing.Color.Ivory;
            this.textDescription.Location = new System.Drawing.Point(257, 59);
            this.textDescription.Multiline = true;
            this.textDescription.Name = "textDescription";
            this.textDescription.ReadOnly = true;
            this.textDescription.Size = new System.Drawing.Size(360, 64);
            this.textDescription.TabIndex = 5;
            this.textDescription.Text = "one\r\ntwo\r\nthre\r\nfour\r\nfive\r\nsix\r\n";
            // 
            // label18
            // 
            this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.ForeColor = System.Drawing.Color.Yellow;
            this.label18.Location = new System.Drawing.Point(255, 291);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(105, 21);
            this.label18.TabIndex = 47;
            this.label18.Text = "Relationships:";
            this.label18.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // relationshipList
            // 
            this.relationshipList.BackColor = System.Drawing.Color.CornflowerBlue;
            this.relationshipList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.relationshipList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.relationshipList.ForeColor = System.Drawing.Color.Ivory;
            this.relationshipList.FormattingEnabled = true;
            this.relationshipList.ItemHeight = 15;
            this.relationshipList.Location = new System.Drawing.Point(258, 312);
            this.relationshipList.Name = "relationshipList";
            this.relationshipList.Size = new System.Drawing.Size(316, 62);
            this.relationshipList.TabIndex = 48;
            // 
            // label17
            // 
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.ForeColor = System.Drawing.Color.Yellow;
            this.label17.Location = new System.Drawing.Point(255, 208);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(92, 19);
            this.label17.TabIndex = 47;
            this.label17.Text = "Events:";
            this.label17.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // eventList
            // 
            this.eventList.BackColor = System.Drawing.Color.CornflowerBlue;
            this.eventList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.eventList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eventList.ForeColor = System.Drawing.Color.Ivory;
            this.eventList.FormattingEnabled = true;
            this.eventList.HorizontalScrollbar = true;
            this.eventList.ItemHeight = 15;
            this.eventList.Location = new System.Drawing.Point(258, 227);
            this.eventList.Name = "eventList";
            this.eventList.Size = new System.Drawing.Size(360, 62);
            this.eventList.TabIndex = 48;
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.ForeColor = System.Drawing.Color.Yellow;
            this.label14.Location = new System.Drawing.Point(254, 123);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(92, 21);
            this.label14.TabIndex = 47;
            this.label14.Text = "Tags:";
            this.label14.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // tagList
            // 
            this.tagList.BackColor = System.Drawing.Color.CornflowerBlue;
            this.tagList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tagList.ColumnWidth = 156;
            this.tagList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tagList.ForeColor = System.Drawing.Color.Ivory;
            this.tagList.FormattingEnabled = true;
            this.tagList.ItemHeight = 15;
            this.tagList.Location = new System.Drawing.Point(257, 144);
            this.tagList.Name = "tagList";
            this.tagList.Size = new System.Drawing.Size(360, 62);
            this.tagList.TabIndex = 48;
            // 
            // labelFacebookCheck
            // 
            this.labelFacebookCheck.Font = new System.Drawing.Font("Wingdings", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.labelFacebookCheck.ForeColor = System.Drawing.Color.Yellow;
            this.labelFacebookCheck.Location = new System.Drawing.Point(4, 46);
            this.labelFacebookCheck.Name = "labelFacebookCheck";
            this.labelFacebookCheck.Size = new System.Drawing.Size(20, 22);
            this.labelFacebookCheck.TabIndex = 69;
            this.labelFacebookCheck.Text = "\uF0FC";
            this.labelFacebookCheck.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelLinkedInCheck
            // 
            this.labelLinkedInCheck.Font = new System.Drawing.Font("Wingdings", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.labelLinkedInCheck.ForeColor = System.Drawing.Color.Yellow;
            this.labelLinkedInCheck.Location = new System.Drawing.Point(4, 12);
            this.labelLinkedInCheck.Name = "labelLinkedInCheck";
            this.labelLinkedInCheck.Size = new System.Drawing.Size(20, 22);
            this.labelLinkedInCheck.TabIndex = 68;
            this.labelLinkedInCheck.Text = "\uF0FC";
            this.labelLinkedInCheck.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Yellow;
            this.label1.Location = new System.Drawing.Point(9, 483);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 18);
            this.label1.TabIndex = 47;
            this.label1.Text = "Networks:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labelName
            // 
            this.labelName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelName.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.labelName.Location = new System.Drawing.Point(5, 3);
            this.labelName.Margin = new System.Windows.Forms.Padding(100, 10, 3, 0);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(612, 35);
            this.labelName.TabIndex = 71;
            this.labelName.Text = "00/00/00";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Yellow;
            this.label2.Location = new System.Drawing.Point(9, 369);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(339, 21);
            this.label2.TabIndex = 47;
            this.label2.Text = "Custom Fields:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // keyList
            // 
            this.keyList.BackColor = System.Drawing.Color.CornflowerBlue;
            this.keyList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.keyList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.keyList.ForeColor = System.Drawing.Color.MidnightBlue;
            this.keyList.FormattingEnabled = true;
            this.keyList.HorizontalScrollbar = true;
            this.keyList.ItemHeight = 15;
            this.keyList.Location = new System.Drawing.Point(10, 391);
            this.keyList.Name = "keyList";
            this.keyList.Size = new System.Drawing.Size(607, 92);
            this.keyList.TabIndex = 48;
            // 
            // labelArchived
            // 
            this.labelArchived.BackColor = System.Drawing.Color.Black;
            this.labelArchived.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelArchived.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelArchived.ForeColor = System.Drawing.Color.Red;
            this.labelArchived.Location = new System.Drawing.Point(7, 145);
            this.labelArchived.Name = "labelArchived";
            this.labelArchived.Size = new System.Drawing.Size(225, 24);
            this.labelArchived.TabIndex = 73;
            this.labelArchived.Text = "A R C H I V E D";
            this.labelArchived.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.butPrevPic);
            this.panel1.Controls.Add(this.buttonAddPhoto);
            this.panel1.Controls.Add(this.labelPicCount);
            this.panel1.Controls.Add(this.butNextPic);
            this.panel1.Controls.Add(this.butDeletePhoto);
            this.panel1.Location = new System.Drawing.Point(5, 307);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(230, 63);
            this.panel1.TabIndex = 74;
            // 
            // butPrevPic
            // 
            this.butPrevPic.BackColor = System.Drawing.Color.Transparent;
            this.butPrevPic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butPrevPic.BackgroundImage")));
            this.butPrevPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butPrevPic.FlatAppearance.BorderSize = 0;
            this.butPrevPic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butPrevPic.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butPrevPic.ForeColor = System.Drawing.Color.Ivory;
            this.butPrevPic.Location = new System.Drawing.Point(2, 3);
            this.butPrevPic.Name = "butPrevPic";
            this.butPrevPic.Size = new System.Drawing.Size(29, 24);
            this.butPrevPic.TabIndex = 30;
            this.butPrevPic.Text = "&<";
            this.butPrevPic.UseVisualStyleBackColor = false;
            this.butPrevPic.Click += new System.EventHandler(this.butPrevPic_Click);
            // 
            // buttonAddPhoto
            // 
            this.buttonAddPhoto.BackColor = System.Drawing.Color.Transparent;
            this.buttonAddPhoto.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonAddPhoto.BackgroundImage")));
            this.buttonAddPhoto.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonAddPhoto.FlatAppearance.BorderSize = 0;
            this.buttonAddPhoto.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAddPhoto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAddPhoto.ForeColor = System.Drawing.Color.Ivory;
            this.buttonAddPhoto.Location = new System.Drawing.Point(2, 30);
            this.buttonAddPhoto.Name = "buttonAddPhoto";
            this.buttonAddPhoto.Size = new System.Drawing.Size(108, 24);
            this.buttonAddPhoto.TabIndex = 17;
            this.buttonAddPhoto.Text = "&Add Photo";
            this.buttonAddPhoto.UseVisualStyleBackColor = false;
            this.buttonAddPhoto.Click += new System.EventHandler(this.buttonAddPhoto_Click);
            // 
            // labelPicCount
            // 
            this.labelPicCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPicCount.ForeColor = System.Drawing.Color.Ivory;
            this.labelPicCount.Location = new System.Drawing.Point(37, 3);
            this.labelPicCount.Name = "labelPicCount";
            this.labelPicCount.Size = new System.Drawing.Size(150, 24);
            this.labelPicCount.TabIndex = 28;
            this.labelPicCount.Text = "0 / 0";
            this.labelPicCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // butNextPic
            // 
            this.butNextPic.BackColor = System.Drawing.Color.Transparent;
            this.butNextPic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butNextPic.BackgroundImage")));
            this.butNextPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butNextPic.FlatAppearance.BorderSize = 0;
            this.butNextPic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butNextPic.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butNextPic.ForeColor = System.Drawing.Color.Ivory;
            this.butNextPic.Location = new System.Drawing.Point(193, 3);
            this.butNextPic.Name = "butNextPic";
            this.butNextPic.Size = new System.Drawing.Size(29, 24);
            this.butNextPic.TabIndex = 29;
            this.butNextPic.Text = "&>";
            this.butNextPic.UseVisualStyleBackColor = false;
            this.butNextPic.Click += new System.EventHandler(this.butNextPic_Click);
            // 
            // butDeletePhoto
            // 
            this.butDeletePhoto.BackColor = System.Drawing.Color.Transparent;
            this.butDeletePhoto.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butDeletePhoto.BackgroundImage")));
            this.butDeletePhoto.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butDeletePhoto.FlatAppearance.BorderSize = 0;
            this.butDeletePhoto.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butDeletePhoto.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butDeletePhoto.ForeColor = System.Drawing.Color.Ivory;
            this.butDeletePhoto.Location = new System.Drawing.Point(115, 30);
            this.butDeletePhoto.Name = "butDeletePhoto";
            this.butDeletePhoto.Size = new System.Drawing.Size(108, 24);
            this.butDeletePhoto.TabIndex = 40;
            this.butDeletePhoto.Text = "&Delete Photo";
            this.butDeletePhoto.UseVisualStyleBackColor = false;
            this.butDeletePhoto.Click += new System.EventHandler(this.butDeletePhoto_Click);
            // 
            // labelCreationDate
            // 
            this.labelCreationDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCreationDate.ForeColor = System.Drawing.Color.Ivory;
            this.labelCreationDate.Location = new System.Drawing.Point(113, 38);
            this.labelCreationDate.Name = "labelCreationDate";
            this.labelCreationDate.Size = new System.Drawing.Size(144, 10);
            this.labelCreationDate.TabIndex = 76;
            this.labelCreationDate.Text = "00/00/00";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.Yellow;
            this.label4.Location = new System.Drawing.Point(6, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(144, 12);
            this.label4.TabIndex = 75;
            this.label4.Text = "Contact Creation Date:";
            // 
            // panelPerformance
            // 
            this.panelPerformance.BackColor = System.Drawing.Color.RoyalBlue;
            this.panelPerformance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPerformance.Controls.Add(this.butReset);
            this.panelPerformance.Controls.Add(this.performancePanelPhoto);
            this.panelPerformance.Controls.Add(this.performancePanelName);
            this.panelPerformance.Controls.Add(this.performancePanelDesc);
            this.panelPerformance.Controls.Add(this.label9);
            this.panelPerformance.Controls.Add(this.label6);
            this.panelPerformance.Controls.Add(this.label13);
            this.panelPerformance.Controls.Add(this.label20);
            this.panelPerformance.Location = new System.Drawing.Point(224, 502);
            this.panelPerformance.Name = "panelPerformance";
            this.panelPerformance.Size = new System.Drawing.Size(446, 134);
            this.panelPerformance.TabIndex = 85;
            // 
            // performancePanelPhoto
            // 
            this.performancePanelPhoto.Location = new System.Drawing.Point(-10, 21);
            this.performancePanelPhoto.Name = "performancePanelPhoto";
            this.performancePanelPhoto.Size = new System.Drawing.Size(220, 137);
            this.performancePanelPhoto.TabIndex = 88;
            // 
            // performancePanelName
            // 
            this.performancePanelName.Location = new System.Drawing.Point(108, 22);
            this.performancePanelName.Name = "performancePanelName";
            this.performancePanelName.Size = new System.Drawing.Size(220, 137);
            this.performancePanelName.TabIndex = 89;
            // 
            // performancePanelDesc
            // 
            this.performancePanelDesc.Location = new System.Drawing.Point(228, 21);
            this.performancePanelDesc.Name = "performancePanelDesc";
            this.performancePanelDesc.Size = new System.Drawing.Size(220, 137);
            this.performancePanelDesc.TabIndex = 90;
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.Ivory;
            this.label9.Location = new System.Drawing.Point(214, -2);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(108, 26);
            this.label9.TabIndex = 34;
            this.label9.Text = "Name";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.Yellow;
            this.label6.Location = new System.Drawing.Point(12, 196);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(144, 18);
            this.label6.TabIndex = 8;
            this.label6.Text = "Best Time:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.ForeColor = System.Drawing.Color.Ivory;
            this.label13.Location = new System.Drawing.Point(329, -2);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(108, 26);
            this.label13.TabIndex = 35;
            this.label13.Text = "Description";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label20
            // 
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label20.ForeColor = System.Drawing.Color.Ivory;
            this.label20.Location = new System.Drawing.Point(98, -2);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(109, 26);
            this.label20.TabIndex = 33;
            this.label20.Text = "Photo";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label21
            // 
            this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label21.ForeColor = System.Drawing.Color.Yellow;
            this.label21.Location = new System.Drawing.Point(223, 484);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(92, 18);
            this.label21.TabIndex = 86;
            this.label21.Text = "Performance:";
            this.label21.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.RoyalBlue;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label33);
            this.panel2.Controls.Add(this.rolloverFacebook);
            this.panel2.Controls.Add(this.rolloverGrabLinkedIn);
            this.panel2.Controls.Add(this.rolloverLinkedIn);
            this.panel2.Controls.Add(this.rolloverGrabFacebook);
            this.panel2.Controls.Add(this.labelFacebookCheck);
            this.panel2.Controls.Add(this.labelLinkedInCheck);
            this.panel2.Controls.Add(this.pictureLI);
            this.panel2.Controls.Add(this.pictureBox2);
            this.panel2.Location = new System.Drawing.Point(10, 502);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(208, 134);
            this.panel2.TabIndex = 87;
            // 
            // label33
            // 
            this.label33.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label33.ForeColor = System.Drawing.Color.Yellow;
            this.label33.Location = new System.Drawing.Point(12, 196);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(144, 18);
            this.label33.TabIndex = 8;
            this.label33.Text = "Best Time:";
            this.label33.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // rolloverFacebook
            // 
            this.rolloverFacebook.BackColor = System.Drawing.Color.Transparent;
            this.rolloverFacebook.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverFacebook.BackgroundImage")));
            this.rolloverFacebook.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverFacebook.FlatAppearance.BorderSize = 0;
            this.rolloverFacebook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverFacebook.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverFacebook.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverFacebook.Location = new System.Drawing.Point(68, 47);
            this.rolloverFacebook.Name = "rolloverFacebook";
            this.rolloverFacebook.Size = new System.Drawing.Size(45, 20);
            this.rolloverFacebook.TabIndex = 67;
            this.rolloverFacebook.Text = "Visit";
            this.rolloverFacebook.UseVisualStyleBackColor = false;
            this.rolloverFacebook.Click += new System.EventHandler(this.rolloverFacebook_Click);
            // 
            // rolloverGrabLinkedIn
            // 
            this.rolloverGrabLinkedIn.BackColor = System.Drawing.Color.Transparent;
            this.rolloverGrabLinkedIn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverGrabLinkedIn.BackgroundImage")));
            this.rolloverGrabLinkedIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverGrabLinkedIn.FlatAppearance.BorderSize = 0;
            this.rolloverGrabLinkedIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverGrabLinkedIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverGrabLinkedIn.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverGrabLinkedIn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rolloverGrabLinkedIn.Location = new System.Drawing.Point(122, 13);
            this.rolloverGrabLinkedIn.Name = "rolloverGrabLinkedIn";
            this.rolloverGrabLinkedIn.Size = new System.Drawing.Size(75, 20);
            this.rolloverGrabLinkedIn.TabIndex = 70;
            this.rolloverGrabLinkedIn.Text = "Grab Photos";
            this.rolloverGrabLinkedIn.UseVisualStyleBackColor = false;
            this.rolloverGrabLinkedIn.Click += new System.EventHandler(this.rolloverGrabLinkedIn_Click);
            // 
            // rolloverLinkedIn
            // 
            this.rolloverLinkedIn.BackColor = System.Drawing.Color.Transparent;
            this.rolloverLinkedIn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverLinkedIn.BackgroundImage")));
            this.rolloverLinkedIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverLinkedIn.FlatAppearance.BorderSize = 0;
            this.rolloverLinkedIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverLinkedIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverLinkedIn.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverLinkedIn.Location = new System.Drawing.Point(68, 13);
            this.rolloverLinkedIn.Name = "rolloverLinkedIn";
            this.rolloverLinkedIn.Size = new System.Drawing.Size(45, 20);
            this.rolloverLinkedIn.TabIndex = 66;
            this.rolloverLinkedIn.Text = "Find";
            this.rolloverLinkedIn.UseVisualStyleBackColor = false;
            this.rolloverLinkedIn.Click += new System.EventHandler(this.rolloverLinkedIn_Click);
            // 
            // rolloverGrabFacebook
            // 
            this.rolloverGrabFacebook.BackColor = System.Drawing.Color.Transparent;
            this.rolloverGrabFacebook.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverGrabFacebook.BackgroundImage")));
            this.rolloverGrabFacebook.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverGrabFacebook.FlatAppearance.BorderSize = 0;
            this.rolloverGrabFacebook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverGrabFacebook.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverGrabFacebook.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverGrabFacebook.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rolloverGrabFacebook.Location = new System.Drawing.Point(122, 47);
            this.rolloverGrabFacebook.Name = "rolloverGrabFacebook";
            this.rolloverGrabFacebook.Size = new System.Drawing.Size(75, 20);
            this.rolloverGrabFacebook.TabIndex = 71;
            this.rolloverGrabFacebook.Text = "Grab Photos";
            this.rolloverGrabFacebook.UseVisualStyleBackColor = false;
            this.rolloverGrabFacebook.Click += new System.EventHandler(this.rolloverGrabFacebook_Click);
            // 
            // pictureLI
            // 
            this.pictureLI.BackgroundImage = global::Peekaboo.Properties.Resources.LI_LOGO;
            this.pictureLI.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureLI.Location = new System.Drawing.Point(26, 7);
            this.pictureLI.Name = "pictureLI";
            this.pictureLI.Size = new System.Drawing.Size(32, 32);
            this.pictureLI.TabIndex = 82;
            this.pictureLI.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = global::Peekaboo.Properties.Resources.F_LOGO;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureBox2.Location = new System.Drawing.Point(26, 41);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            this.pictureBox2.TabIndex = 83;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.MidnightBlue;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox1.Location = new System.Drawing.Point(5, 57);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(230, 250);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 72;
            this.pictureBox1.TabStop = false;
            // 
            // rolloverEditRelationship
            // 
            this.rolloverEditRelationship.BackColor = System.Drawing.Color.Transparent;
            this.rolloverEditRelationship.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverEditRelationship.BackgroundImage")));
            this.rolloverEditRelationship.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverEditRelationship.FlatAppearance.BorderSize = 0;
            this.rolloverEditRelationship.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverEditRelationship.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverEditRelationship.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverEditRelationship.Location = new System.Drawing.Point(624, 334);
            this.rolloverEditRelationship.Name = "rolloverEditRelationship";
            this.rolloverEditRelationship.Size = new System.Drawing.Size(38, 20);
            this.rolloverEditRelationship.TabIndex = 84;
            this.rolloverEditRelationship.Text = "Edit";
            this.rolloverEditRelationship.UseVisualStyleBackColor = false;
            this.rolloverEditRelationship.Click += new System.EventHandler(this.rolloverEditRelationship_Click);
            // 
            // rolloverGo
            // 
            this.rolloverGo.BackColor = System.Drawing.Color.Transparent;
            this.rolloverGo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverGo.BackgroundImage")));
            this.rolloverGo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverGo.FlatAppearance.BorderSize = 0;
            this.rolloverGo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverGo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverGo.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverGo.Location = new System.Drawing.Point(579, 313);
            this.rolloverGo.Name = "rolloverGo";
            this.rolloverGo.Size = new System.Drawing.Size(38, 20);
            this.rolloverGo.TabIndex = 78;
            this.rolloverGo.Text = "Go";
            this.rolloverGo.UseVisualStyleBackColor = false;
            this.rolloverGo.Click += new System.EventHandler(this.rolloverGo_Click);
            // 
            // rolloverViewTree
            // 
            this.rolloverViewTree.BackColor = System.Drawing.Color.Transparent;
            this.rolloverViewTree.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverViewTree.BackgroundImage")));
            this.rolloverViewTree.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverViewTree.FlatAppearance.BorderSize = 0;
            this.rolloverViewTree.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverViewTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverViewTree.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverViewTree.Location = new System.Drawing.Point(580, 334);
            this.rolloverViewTree.Name = "rolloverViewTree";
            this.rolloverViewTree.Size = new System.Drawing.Size(38, 20);
            this.rolloverViewTree.TabIndex = 79;
            this.rolloverViewTree.Text = "Plot";
            this.rolloverViewTree.UseVisualStyleBackColor = false;
            this.rolloverViewTree.Click += new System.EventHandler(this.rolloverViewTree_Click);
            // 
            // butEditDesc
            // 
            this.butEditDesc.BackColor = System.Drawing.Color.Transparent;
            this.butEditDesc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butEditDesc.BackgroundImage")));
            this.butEditDesc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butEditDesc.FlatAppearance.BorderSize = 0;
            this.butEditDesc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butEditDesc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butEditDesc.ForeColor = System.Drawing.Color.Ivory;
            this.butEditDesc.Location = new System.Drawing.Point(623, 59);
            this.butEditDesc.Name = "butEditDesc";
            this.butEditDesc.Size = new System.Drawing.Size(38, 20);
            this.butEditDesc.TabIndex = 31;
            this.butEditDesc.Text = "Edit";
            this.butEditDesc.UseVisualStyleBackColor = false;
            this.butEditDesc.Click += new System.EventHandler(this.butEditDesc_Click);
            // 
            // rolloverCutRelationship
            // 
            this.rolloverCutRelationship.BackColor = System.Drawing.Color.Transparent;
            this.rolloverCutRelationship.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverCutRelationship.BackgroundImage")));
            this.rolloverCutRelationship.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverCutRelationship.FlatAppearance.BorderSize = 0;
            this.rolloverCutRelationship.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverCutRelationship.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverCutRelationship.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverCutRelationship.Location = new System.Drawing.Point(624, 355);
            this.rolloverCutRelationship.Name = "rolloverCutRelationship";
            this.rolloverCutRelationship.Size = new System.Drawing.Size(38, 20);
            this.rolloverCutRelationship.TabIndex = 50;
            this.rolloverCutRelationship.Text = "Cut";
            this.rolloverCutRelationship.UseVisualStyleBackColor = false;
            this.rolloverCutRelationship.Click += new System.EventHandler(this.rolloverCutRelationship_Click);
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
            this.buttonAddTag.Location = new System.Drawing.Point(623, 144);
            this.buttonAddTag.Name = "buttonAddTag";
            this.buttonAddTag.Size = new System.Drawing.Size(38, 20);
            this.buttonAddTag.TabIndex = 49;
            this.buttonAddTag.Text = "Edit";
            this.buttonAddTag.UseVisualStyleBackColor = false;
            this.buttonAddTag.Click += new System.EventHandler(this.buttonAddTag_Click);
            // 
            // rolloverEditEvent
            // 
            this.rolloverEditEvent.BackColor = System.Drawing.Color.Transparent;
            this.rolloverEditEvent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverEditEvent.BackgroundImage")));
            this.rolloverEditEvent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverEditEvent.FlatAppearance.BorderSize = 0;
            this.rolloverEditEvent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverEditEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverEditEvent.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverEditEvent.Location = new System.Drawing.Point(624, 248);
            this.rolloverEditEvent.Name = "rolloverEditEvent";
            this.rolloverEditEvent.Size = new System.Drawing.Size(38, 20);
            this.rolloverEditEvent.TabIndex = 51;
            this.rolloverEditEvent.Text = "Edit";
            this.rolloverEditEvent.UseVisualStyleBackColor = false;
            this.rolloverEditEvent.Click += new System.EventHandler(this.rolloverEditEvent_Click);
            // 
            // rolloverEditKeyValue
            // 
            this.rolloverEditKeyValue.BackColor = System.Drawing.Color.Transparent;
            this.rolloverEditKeyValue.BackgroundImage = global::Peekaboo.Properties.Resources.ButtonSmall;
            this.rolloverEditKeyValue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverEditKeyValue.FlatAppearance.BorderSize = 0;
            this.rolloverEditKeyValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverEditKeyValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverEditKeyValue.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverEditKeyValue.Location = new System.Drawing.Point(623, 392);
            this.rolloverEditKeyValue.Name = "rolloverEditKeyValue";
            this.rolloverEditKeyValue.Size = new System.Drawing.Size(38, 20);
            this.rolloverEditKeyValue.TabIndex = 51;
            this.rolloverEditKeyValue.Text = "Edit";
            this.rolloverEditKeyValue.UseVisualStyleBackColor = false;
            this.rolloverEditKeyValue.Click += new System.EventHandler(this.rolloverEditKeyValue_Click);
            // 
            // rolloverAddRelationship
            // 
            this.rolloverAddRelationship.BackColor = System.Drawing.Color.Transparent;
            this.rolloverAddRelationship.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverAddRelationship.BackgroundImage")));
            this.rolloverAddRelationship.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverAddRelationship.FlatAppearance.BorderSize = 0;
            this.rolloverAddRelationship.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverAddRelationship.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverAddRelationship.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverAddRelationship.Location = new System.Drawing.Point(624, 313);
            this.rolloverAddRelationship.Name = "rolloverAddRelationship";
            this.rolloverAddRelationship.Size = new System.Drawing.Size(38, 20);
            this.rolloverAddRelationship.TabIndex = 49;
            this.rolloverAddRelationship.Text = "Add ";
            this.rolloverAddRelationship.UseVisualStyleBackColor = false;
            this.rolloverAddRelationship.Click += new System.EventHandler(this.rolloverAddRelationship_Click);
            // 
            // rolloverCutEvent
            // 
            this.rolloverCutEvent.BackColor = System.Drawing.Color.Transparent;
            this.rolloverCutEvent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverCutEvent.BackgroundImage")));
            this.rolloverCutEvent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverCutEvent.FlatAppearance.BorderSize = 0;
            this.rolloverCutEvent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverCutEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverCutEvent.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverCutEvent.Location = new System.Drawing.Point(624, 269);
            this.rolloverCutEvent.Name = "rolloverCutEvent";
            this.rolloverCutEvent.Size = new System.Drawing.Size(38, 20);
            this.rolloverCutEvent.TabIndex = 50;
            this.rolloverCutEvent.Text = "Cut";
            this.rolloverCutEvent.UseVisualStyleBackColor = false;
            this.rolloverCutEvent.Click += new System.EventHandler(this.rolloverCutEvent_Click);
            // 
            // rolloverAddEvent
            // 
            this.rolloverAddEvent.BackColor = System.Drawing.Color.Transparent;
            this.rolloverAddEvent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverAddEvent.BackgroundImage")));
            this.rolloverAddEvent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverAddEvent.FlatAppearance.BorderSize = 0;
            this.rolloverAddEvent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverAddEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverAddEvent.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverAddEvent.Location = new System.Drawing.Point(624, 227);
            this.rolloverAddEvent.Name = "rolloverAddEvent";
            this.rolloverAddEvent.Size = new System.Drawing.Size(38, 20);
            this.rolloverAddEvent.TabIndex = 49;
            this.rolloverAddEvent.Text = "Add";
            this.rolloverAddEvent.UseVisualStyleBackColor = false;
            this.rolloverAddEvent.Click += new System.EventHandler(this.rolloverAddEvent_Click);
            // 
            // rolloverCutKeyValue
            // 
            this.rolloverCutKeyValue.BackColor = System.Drawing.Color.Transparent;
            this.rolloverCutKeyValue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverCutKeyValue.BackgroundImage")));
            this.rolloverCutKeyValue.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.rolloverCutKeyValue.FlatAppearance.BorderSize = 0;
            this.rolloverCutKeyValue.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rolloverCutKeyValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rolloverCutKeyValue.ForeColor = System.Drawing.Color.Ivory;
            this.rolloverCutKeyValue.Location = new System.Drawing.Point(623, 434);
            this.rolloverCutKeyValue.Name = "rolloverCutKeyValue";
            this.rolloverCutKeyValue.Size = new System.Drawing.Size(38, 20);
            this.rolloverCutKeyValue.TabIndex = 50;
            this.rolloverCutKeyValue.Text = "Cut";
            this.rolloverCutKeyValue.UseVisualStyleBackColor = false;
            this.rolloverCutKeyValue.Click += new System.EventHandler(this.rolloverCutKeyValue_Click);
            // 
            // butEditName
            // 
            this.butEditName.BackColor = System.Drawing.Color.Transparent;
            this.butEditName.BackgroundImage = global::Peekaboo.Properties.Resources.ButtonSmall;
            this.butEditName.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butEditName.FlatAppearance.BorderSize = 0;
            this.butEditName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butEditName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butEditName.ForeColor = System.Drawing.Color.Ivory;
            this.butEditName.Location = new System.Drawing.Point(623, 3);
            this.butEditName.Name = "butEditName";
            this.butEditName.Size = new System.Drawing.Size(38, 20);
            this.butEditName.TabIndex = 48;
            this.butEditName.Text = "Edit";
            this.butEditName.UseVisualStyleBackColor = false;
            this.butEditName.Click += new System.EventHandler(this.butEditName_Click);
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
            this.rolloverAddKeyValue.Location = new System.Drawing.Point(623, 413);
            this.rolloverAddKeyValue.Name = "rolloverAddKeyValue";
            this.rolloverAddKeyValue.Size = new System.Drawing.Size(38, 20);
            this.rolloverAddKeyValue.TabIndex = 49;
            this.rolloverAddKeyValue.Text = "Add";
            this.rolloverAddKeyValue.UseVisualStyleBackColor = false;
            this.rolloverAddKeyValue.Click += new System.EventHandler(this.rolloverAddKeyValue_Click);
            // 
            // butReset
            // 
            this.butReset.BackColor = System.Drawing.Color.Transparent;
            this.butReset.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butReset.BackgroundImage")));
            this.butReset.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butReset.FlatAppearance.BorderSize = 0;
            this.butReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butReset.ForeColor = System.Drawing.Color.Ivory;
            this.butReset.Location = new System.Drawing.Point(1, 2);
            this.butReset.Name = "butReset";
            this.butReset.Size = new System.Drawing.Size(45, 20);
            this.butReset.TabIndex = 84;
            this.butReset.Text = "Reset";
            this.butReset.UseVisualStyleBackColor = false;
            this.butReset.Click += new System.EventHandler(this.butReset_Click);
            // 
            // EditPersonPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.panelPerformance);
            this.Controls.Add(this.rolloverEditRelationship);
            this.Controls.Add(this.rolloverGo);
            this.Controls.Add(this.rolloverViewTree);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.labelCreationDate);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelArchived);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.textDescription);
            this.Controls.Add(this.butEditDesc);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.tagList);
            this.Controls.Add(this.rolloverCutRelationship);
            this.Controls.Add(this.buttonAddTag);
            this.Controls.Add(this.rolloverEditEvent);
            this.Controls.Add(this.relationshipList);
            this.Controls.Add(this.rolloverEditKeyValue);
            this.Controls.Add(this.rolloverAddRelationship);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.rolloverCutEvent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.eventList);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.rolloverAddEvent);
            this.Controls.Add(this.rolloverCutKeyValue);
            this.Controls.Add(this.butEditName);
            this.Controls.Add(this.keyList);
            this.Controls.Add(this.rolloverAddKeyValue);
            this.Name = "EditPersonPanel";
            this.Size = new System.Drawing.Size(695, 642);
            this.panel1.ResumeLayout(false);
            this.panelPerformance.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureLI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox textDescription;
        private System.Windows.Forms.Label label18;
        private RolloverButton rolloverCutRelationship;
        private System.Windows.Forms.ListBox relationshipList;
        private RolloverButton rolloverAddRelationship;
        private RolloverButton rolloverEditEvent;
        private System.Windows.Forms.Label label17;
        private RolloverButton rolloverCutEvent;
        private System.Windows.Forms.ListBox eventList;
        private RolloverButton rolloverAddEvent;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ListBox tagList;
        private RolloverButton buttonAddTag;
        private System.Windows.Forms.Label labelFacebookCheck;
        private System.Windows.Forms.Label labelLinkedInCheck;
        private System.Windows.Forms.Label label1;
        private RolloverButton butEditName;
        private System.Windows.Forms.Label labelName;
        private RolloverButton rolloverEditKeyValue;
        private System.Windows.Forms.Label label2;
        private RolloverButton rolloverCutKeyValue;
        private System.Windows.Forms.ListBox keyList;
        private RolloverButton rolloverAddKeyValue;
        private RolloverButton butEditDesc;
        private System.Windows.Forms.Label labelArchived;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private RolloverButton butPrevPic;
        private RolloverButton buttonAddPhoto;
        private System.Windows.Forms.Label labelPicCount;
        private RolloverButton butNextPic;
        private RolloverButton butDeletePhoto;
        private System.Windows.Forms.Label labelCreationDate;
        private System.Windows.Forms.Label label4;
        private RolloverButton rolloverGo;
        private RolloverButton rolloverViewTree;
        private RolloverButton rolloverFacebook;
        private RolloverButton rolloverLinkedIn;
        private RolloverButton rolloverGrabFacebook;
        private RolloverButton rolloverGrabLinkedIn;
        private System.Windows.Forms.PictureBox pictureLI;
        private System.Windows.Forms.PictureBox pictureBox2;
        private RolloverButton rolloverEditRelationship;
        private System.Windows.Forms.Panel panelPerformance;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label33;
        private PerformancePanel performancePanelPhoto;
        private PerformancePanel performancePanelName;
        private PerformancePanel performancePanelDesc;
        private RolloverButton butReset;
    }
}
