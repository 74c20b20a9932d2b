/*
 * Shows a window for browsing the people held by the static Library: a combo box lists the
 * filtered people in the chosen sort order, and an edit panel shows the selected person. Sort
 * radios, the archive checkbox, panel callbacks and the person buttons all end in UpdateDisplay,
 * which rebuilds the combo list when a resort is needed. It also keeps Library's selection and the
 * combo's selection in step. Library owns the selection, and the form mirrors it. While the
 * library is empty, a first-person panel covers the form until its callback asks for a redisplay.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Peekaboo
{
	public class ViewLibrary : System.Windows.Forms.Form
	{
		private RolloverButton butNew;
		private System.Windows.Forms.ComboBox comboPeople;
		private System.Windows.Forms.OpenFileDialog openImageDialog;
		private System.Windows.Forms.RadioButton radioAlphaSort;
		private System.Windows.Forms.RadioButton radioPhotoSort;
		private System.Windows.Forms.RadioButton radioNameSort;
		private System.Windows.Forms.RadioButton radioDescSort;
		private RolloverButton butDelete;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelFilter;
		private RolloverButton buttonPrev;
		private RolloverButton buttonNext;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label labelPersonIndex;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.CheckBox checkArchive;
		private RolloverButton rolloverArchive;
		private RolloverButton rolloverClose;
		private RolloverButton rolloverGraph;
		private EditPersonPanel editPersonPanel1;
		private PerfType _sortType;
		private Filter filterPanel;
		private System.Windows.Forms.Label labelNoMatch;
		private FirstPerson firstPersonPanel;
		private RolloverButton rolloverDeleteFilter;
		private System.ComponentModel.Container components;

 		public ViewLibrary()
		{
			InitializeComponent();

			// The callbacks can only be registered after InitializeComponent, because the panels
			// exist only from then on.
			editPersonPanel1.SetPersonChangeCallback(new PersonChangedCallbackType(PersonChanged));
			filterPanel.SetFilterChangeCallback(new FilterChangedCallbackType(FilterChanged));
			firstPersonPanel.SetFirstPersonCallback(new FirstPersonCallbackType(this.FirstPerson));

			// Archived people start out excluded, which matches checkArchive being unchecked by
			// default.
			Library.SetIncludeArchive(false);

			comboPeople.Sorted = true;

			// The results of these three calls are discarded; only their effect inside Library
			// matters before the first display.
			Library.SelectPeople(PerfType.DESC, DisplayType.COMPLETE);
			Library.SelectPeople(PerfType.NAME, DisplayType.COMPLETE);
			Library.SelectPeople(PerfType.PHOTO, DisplayType.COMPLETE);

			// The Delete By Filter button is created hidden and only appears in debug mode with
			// the test library.
			if (Error.DebugMode && Options.testLibrary)
			{
				rolloverDeleteFilter.Visible = true;
			}
			
			// ALPHA matches radioAlphaSort.Checked and comboPeople.Sorted, so the first
			// UpdateDisplay does not see a sort change; passing true still fills the combo.
			_sortType = PerfType.ALPHA;
			UpdateDisplay(true);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.comboPeople = new System.Windows.Forms.ComboBox();
			this.openImageDialog = new System.Windows.Forms.OpenFileDialog();
			this.radioAlphaSort = new System.Windows.Forms.RadioButton();
			this.radioPhotoSort = new System.Windows.Forms.RadioButton();
			this.radioNameSort = new System.Windows.Forms.RadioButton();
			this.radioDescSort = new System.Windows.Forms.RadioButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.label1 = new System.Windows.Forms.Label();
			this.labelFilter = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.labelPersonIndex = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.checkArchive = new System.Windows.Forms.CheckBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.labelNoMatch = new System.Windows.Forms.Label();
			this.rolloverDeleteFilter = new Peekaboo.RolloverButton();
			this.filterPanel = new Peekaboo.Filter();
			this.rolloverGraph = new Peekaboo.RolloverButton();
			this.buttonPrev = new Peekaboo.RolloverButton();
			this.rolloverClose = new Peekaboo.RolloverButton();
			this.buttonNext = new Peekaboo.RolloverButton();
			this.rolloverArchive = new Peekaboo.RolloverButton();
			this.butDelete = new Peekaboo.RolloverButton();
			this.butNew = new Peekaboo.RolloverButton();
			this.editPersonPanel1 = new Peekaboo.EditPersonPanel();
			this.firstPersonPanel = new Peekaboo.FirstPerson();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// comboPeople
			// 
			this.comboPeople.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.comboPeople.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboPeople.BackColor = System.Drawing.Color.AliceBlue;
			this.comboPeople.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.comboPeople.Location = new System.Drawing.Point(6, 105);
			this.comboPeople.Name = "comboPeople";
			this.comboPeople.Size = new System.Drawing.Size(149, 21);
			this.comboPeople.TabIndex = 0;
			this.comboPeople.SelectedIndexChanged += new System.EventHandler(this.comboPeople_SelectedIndexChanged);
			// 
			// openImageDialog
			// 
			this.openImageDialog.Filter = "Image Files | *.jpg";
			// 
			// radioAlphaSort
			// 
			this.radioAlphaSort.Checked = true;
			this.radioAlphaSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioAlphaSort.ForeColor = System.Drawing.Color.Ivory;
			this.radioAlphaSort.Location = new System.Drawing.Point(3, 73);
			this.radioAlphaSort.Name = "radioAlphaSort";
			this.radioAlphaSort.Size = new System.Drawing.Size(117, 24);
			this.radioAlphaSort.TabIndex = 10;
			this.radioAlphaSort.TabStop = true;
			this.radioAlphaSort.Text = "Alpha&betically";
			this.radioAlphaSort.CheckedChanged += new System.EventHandler(this.sort_CheckedChanged);
			// 
			// radioPhotoSort
			// 
			this.radioPhotoSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioPhotoSort.ForeColor = System.Drawing.Color.Ivory;
			this.radioPhotoSort.Location = new System.Drawing.Point(3, -1);
			this.radioPhotoSort.Name = "radioPhotoSort";
			this.radioPhotoSort.Size = new System.Drawing.Size(136, 24);
			this.radioPhotoSort.TabIndex = 11;
			this.radioPhotoSort.Text = "P&hoto Familiarity";
			this.radioPhotoSort.CheckedChanged += new System.EventHandler(this.sort_CheckedChanged);
			// 
			// radioNameSort
			// 
			this.radioNameSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioNameSort.ForeColor = System.Drawing.Color.Ivory;
			this.radioNameSort.Location = new System.Drawing.Point(3, 24);
			this.radioNameSort.Name = "radioNameSort";
			this.radioNameSort.Size = new System.Drawing.Size(131, 24);
			this.radioNameSort.TabIndex = 14;
			this.radioNameSort.Text = "Na&me Familiarity";
			this.radioNameSort.CheckedChanged += new System.EventHandler(this.sort_CheckedChanged);
			// 
			// radioDescSort
			// 
			this.radioDescSort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.radioDescSort.ForeColor = System.Drawing.Color.Ivory;
			this.radioDescSort.Location = new System.Drawing.Point(3, 48);
			this.radioDescSort.Name = "radioDescSort";
			this.radioDescSort.Size = new System.Drawing.Size(136, 24);
			this.radioDescSort.TabIndex = 15;
			this.radioDescSort.Text = "C&ontext Familiarity";
			this.radioDescSort.CheckedChanged += new System.EventHandler(this.sort_CheckedChanged);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.RoyalBlue;
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Controls.Add(this.radioPhotoSort);
			this.panel2.Controls.Add(this.radioAlphaSort);
			this.panel2.Controls.Add(this.radioDescSort);
			this.panel2.Controls.Add(this.radioNameSort);
			this.panel2.ForeColor = System.Drawing.Color.White;
			this.panel2.Location = new System.Drawing.Point(12, 184);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(141, 103);
			this.panel2.TabIndex = 17;
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "*.pbz";
			this.saveFileDialog.Filter = "Peekaboo Library|*.pbz";
			this.saveFileDialog.Title = "Export Peekaboo Libarry:";
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "*.pbk";
			this.openFileDialog.FileName = "openFileDialog1";
			this.openFileDialog.Filter = "Peekaboo Data | *.pbk";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.Yellow;
			this.label1.Location = new System.Drawing.Point(8, 156);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(141, 28);
			this.label1.TabIndex = 55;
			this.label1.Text = "Sort By:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelFilter
			// 
			this.labelFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelFilter.ForeColor = System.Drawing.Color.Yellow;
			this.labelFilter.Location = new System.Drawing.Point(10, 298);
			this.labelFilter.Name = "labelFilter";
			this.labelFilter.Size = new System.Drawing.Size(141, 27);
			this.labelFilter.TabIndex = 57;
			this.labelFilter.Text = "Filter By Tags:";
			this.labelFilter.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label12
			// 
			this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label12.ForeColor = System.Drawing.Color.Yellow;
			this.label12.Location = new System.Drawing.Point(10, 54);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(141, 28);
			this.label12.TabIndex = 60;
			this.label12.Text = "Viewing:";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelPersonIndex
			// 
			this.labelPersonIndex.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelPersonIndex.ForeColor = System.Drawing.Color.Ivory;
			this.labelPersonIndex.Location = new System.Drawing.Point(48, 76);
			this.labelPersonIndex.Name = "labelPersonIndex";
			this.labelPersonIndex.Size = new System.Drawing.Size(64, 26);
			this.labelPersonIndex.TabIndex = 60;
			this.labelPersonIndex.Text = "0 / 0";
			this.labelPersonIndex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.Color.DarkBlue;
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBox1.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.textBox1.Location = new System.Drawing.Point(175, 655);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(649, 11);
			this.textBox1.TabIndex = 65;
			this.textBox1.Text = "Facebook and LinkedIn are trademarks of the respective companies with which they are associated and are NOT associated in ANY way with Peekaboo.\r\n" +
				". \r\n";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// checkArchive
			// 
			this.checkArchive.AutoSize = true;
			this.checkArchive.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.checkArchive.ForeColor = System.Drawing.Color.White;
			this.checkArchive.Location = new System.Drawing.Point(6, 127);
			this.checkArchive.Name = "checkArchive";
			this.checkArchive.Size = new System.Drawing.Size(157, 19);
			this.checkArchive.TabIndex = 59;
			this.checkArchive.Text = "Include Archived People";
			this.checkArchive.UseVisualStyleBackColor = true;
			this.checkArchive.CheckedChanged += new System.EventHandler(this.checkArchive_CheckedChanged);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::Peekaboo.Properties.Resources.LibraryLogo1;
			this.pictureBox2.Location = new System.Drawing.Point(1, 7);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(156, 48);
			this.pictureBox2.TabIndex = 62;
			this.pictureBox2.TabStop = false;
			// 
			// labelNoMatch
			// 
			this.labelNoMatch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelNoMatch.ForeColor = System.Drawing.Color.Ivory;
			this.labelNoMatch.Location = new System.Drawing.Point(283, 184);
			this.labelNoMatch.Name = "labelNoMatch";
			this.labelNoMatch.Size = new System.Drawing.Size(464, 158);
			this.labelNoMatch.TabIndex = 73;
			this.labelNoMatch.Text = "No contacts meet the currently selected filter criteria.\r\n\r\n\r\nTry clearing or chan" +
				"ging the selected filter.";
			this.labelNoMatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// rolloverDeleteFilter
			// 
			this.rolloverDeleteFilter.BackColor = System.Drawing.Color.MidnightBlue;
			this.rolloverDeleteFilter.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.rolloverDeleteFilter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.rolloverDeleteFilter.FlatAppearance.BorderSize = 0;
			this.rolloverDeleteFilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rolloverDeleteFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rolloverDeleteFilter.ForeColor = System.Drawing.Color.PeachPuff;
			this.rolloverDeleteFilter.Location = new System.Drawing.Point(8, 455);
			this.rolloverDeleteFilter.Name = "rolloverDeleteFilter";
			this.rolloverDeleteFilter.Size = new System.Drawing.Size(145, 23);
			this.rolloverDeleteFilter.TabIndex = 75;
			this.rolloverDeleteFilter.Text = "&Delete By Filter";
			this.rolloverDeleteFilter.UseVisualStyleBackColor = false;
			this.rolloverDeleteFilter.Visible = false;
			this.rolloverDeleteFilter.Click += new System.EventHandler(this.rolloverDeleteFilter_Click);
			// 
			// filterPanel
			// 
			this.filterPanel.Location = new System.Drawing.Point(7, 322);
			this.filterPanel.Name = "filterPanel";
			this.filterPanel.Size = new System.Drawing.Size(150, 137);
			this.filterPanel.TabIndex = 71;
			// 
			// rolloverGraph
			// 
			this.rolloverGraph.BackColor = System.Drawing.Color.MidnightBlue;
			this.rolloverGraph.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.rolloverGraph.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.rolloverGraph.FlatAppearance.BorderSize = 0;
			this.rolloverGraph.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rolloverGraph.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rolloverGraph.ForeColor = System.Drawing.Color.Ivory;
			this.rolloverGraph.Location = new System.Drawing.Point(8, 484);
			this.rolloverGraph.Name = "rolloverGraph";
			this.rolloverGraph.Size = new System.Drawing.Size(145, 32);
			this.rolloverGraph.TabIndex = 56;
			this.rolloverGraph.Text = "&Graph";
			this.rolloverGraph.UseVisualStyleBackColor = false;
			this.rolloverGraph.Click += new System.EventHandler(this.rolloverGraph_Click);
			// 
			// buttonPrev
			// 
			this.buttonPrev.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.buttonPrev.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.buttonPrev.FlatAppearance.BorderColor = System.Drawing.Color.MidnightBlue;
			this.buttonPrev.FlatAppearance.BorderSize = 0;
			this.buttonPrev.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonPrev.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonPrev.ForeColor = System.Drawing.Color.White;
			this.buttonPrev.Location = new System.Drawing.Point(15, 80);
			this.buttonPrev.Name = "buttonPrev";
			this.buttonPrev.Size = new System.Drawing.Size(20, 20);
			this.buttonPrev.TabIndex = 58;
			this.buttonPrev.Text = "/\\";
			this.buttonPrev.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonPrev.UseVisualStyleBackColor = true;
			this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
			// 
			// rolloverClose
			// 
			this.rolloverClose.BackColor = System.Drawing.Color.Transparent;
			this.rolloverClose.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.rolloverClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.rolloverClose.FlatAppearance.BorderSize = 0;
			this.rolloverClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rolloverClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rolloverClose.ForeColor = System.Drawing.Color.Ivory;
			this.rolloverClose.Location = new System.Drawing.Point(4, 633);
			this.rolloverClose.Name = "rolloverClose";
			this.rolloverClose.Size = new System.Drawing.Size(145, 32);
			this.rolloverClose.TabIndex = 67;
			this.rolloverClose.Text = "&Close";
			this.rolloverClose.UseVisualStyleBackColor = false;
			this.rolloverClose.Click += new System.EventHandler(this.rolloverClose_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.buttonNext.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.buttonNext.FlatAppearance.BorderColor = System.Drawing.Color.MidnightBlue;
			this.buttonNext.FlatAppearance.BorderSize = 0;
			this.buttonNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonNext.ForeColor = System.Drawing.Color.White;
			this.buttonNext.Location = new System.Drawing.Point(119, 80);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(20, 20);
			this.buttonNext.TabIndex = 59;
			this.buttonNext.Text = "\\/";
			this.buttonNext.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// rolloverArchive
			// 
			this.rolloverArchive.BackColor = System.Drawing.Color.Transparent;
			this.rolloverArchive.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.rolloverArchive.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.rolloverArchive.FlatAppearance.BorderSize = 0;
			this.rolloverArchive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rolloverArchive.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rolloverArchive.ForeColor = System.Drawing.Color.Ivory;
			this.rolloverArchive.Location = new System.Drawing.Point(7, 521);
			this.rolloverArchive.Name = "rolloverArchive";
			this.rolloverArchive.Size = new System.Drawing.Size(145, 32);
			this.rolloverArchive.TabIndex = 66;
			this.rolloverArchive.Text = "Archive Person";
			this.rolloverArchive.UseVisualStyleBackColor = false;
			this.rolloverArchive.Click += new System.EventHandler(this.rolloverArchive_Click);
			// 
			// butDelete
			// 
			this.butDelete.BackColor = System.Drawing.Color.Transparent;
			this.butDelete.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.butDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.butDelete.FlatAppearance.BorderSize = 0;
			this.butDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.butDelete.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.butDelete.ForeColor = System.Drawing.Color.Ivory;
			this.butDelete.Location = new System.Drawing.Point(5, 559);
			this.butDelete.Name = "butDelete";
			this.butDelete.Size = new System.Drawing.Size(145, 32);
			this.butDelete.TabIndex = 41;
			this.butDelete.Text = "Dele&te Person";
			this.butDelete.UseVisualStyleBackColor = false;
			this.butDelete.Click += new System.EventHandler(this.butDelete_Click);
			// 
			// butNew
			// 
			this.butNew.BackColor = System.Drawing.Color.Transparent;
			this.butNew.BackgroundImage = global::Peekaboo.Properties.Resources.Button;
			this.butNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.butNew.FlatAppearance.BorderSize = 0;
			this.butNew.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.butNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.butNew.ForeColor = System.Drawing.Color.Ivory;
			this.butNew.Location = new System.Drawing.Point(4, 596);
			this.butNew.Name = "butNew";
			this.butNew.Size = new System.Drawing.Size(145, 32);
			this.butNew.TabIndex = 8;
			this.butNew.Text = "Add &Person";
			this.butNew.UseVisualStyleBackColor = false;
			this.butNew.Click += new System.EventHandler(this.butNew_Click);
			// 
			// editPersonPanel1
			// 
			this.editPersonPanel1.AutoSize = true;
			this.editPersonPanel1.BackColor = System.Drawing.Color.RoyalBlue;
			this.editPersonPanel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.editPersonPanel1.Location = new System.Drawing.Point(168, 4);
			this.editPersonPanel1.Name = "editPersonPanel1";
			this.editPersonPanel1.Size = new System.Drawing.Size(678, 645);
			this.editPersonPanel1.TabIndex = 69;
			// 
			// firstPersonPanel
			// 
			this.firstPersonPanel.BackColor = System.Drawing.Color.MidnightBlue;
			this.firstPersonPanel.Location = new System.Drawing.Point(0, 0);
			this.firstPersonPanel.Name = "firstPersonPanel";
			this.firstPersonPanel.Size = new System.Drawing.Size(856, 704);
			this.firstPersonPanel.TabIndex = 74;
			// 
			// ViewLibrary
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.MidnightBlue;
			this.ClientSize = new System.Drawing.Size(848, 670);
			this.Controls.Add(this.rolloverDeleteFilter);
			this.Controls.Add(this.filterPanel);
			this.Controls.Add(this.rolloverGraph);
			this.Controls.Add(this.labelPersonIndex);
			this.Controls.Add(this.buttonPrev);
			this.Controls.Add(this.rolloverClose);
			this.Controls.Add(this.buttonNext);
			this.Controls.Add(this.checkArchive);
			this.Controls.Add(this.rolloverArchive);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.butDelete);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.comboPeople);
			this.Controls.Add(this.butNew);
			this.Controls.Add(this.labelFilter);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.editPersonPanel1);
			this.Controls.Add(this.firstPersonPanel);
			this.Controls.Add(this.labelNoMatch);
			this.Name = "ViewLibrary";
			this.ShowInTaskbar = false;
			this.Text = "Peekaboo Library";
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private void UpdateDisplay()
		{
			UpdateDisplay(false);
		}
		/// <summary>
		/// With forceResort false, the combo is refilled only when the checked radio differs from
		/// _sortType. For example, switching from ALPHA to PHOTO sets Sorted to false, so the combo
		/// keeps Library's order instead of sorting alphabetically.
		/// </summary>
		private void UpdateDisplay(bool forceResort)
		{
			// An empty library returns early; the selection and combo code below is not run until
			// a person exists.
			if (Library.LibrarySize() == 0)
			{
				firstPersonPanel.Visible = true;
				firstPersonPanel.BringToFront();
				rolloverClose.BringToFront();
				editPersonPanel1.Hide();
				butDelete.Hide();
				butNew.Focus();
				rolloverArchive.Hide();
			
				return;
			}
			// The radios share panel2, so at most one is checked and at most one branch runs.
			if ((radioPhotoSort.Checked) && (_sortType != PerfType.PHOTO))
			{
				_sortType = PerfType.PHOTO;
				comboPeople.Sorted = false;
				forceResort = true;
			}
			else if ((radioNameSort.Checked) && (_sortType != PerfType.NAME))
			{
				_sortType = PerfType.NAME;
				comboPeople.Sorted = false;
				forceResort = true;
			}
			else if ((radioDescSort.Checked) && (_sortType != PerfType.DESC))
			{
				_sortType = PerfType.DESC;
				comboPeople.Sorted = false;
				forceResort = true;
			}
			else if ((radioAlphaSort.Checked) && (_sortType != PerfType.ALPHA))
			{
				_sortType = PerfType.ALPHA;
				comboPeople.Sorted = true;
				forceResort = true;
			}
			if (forceResort)
			{
				comboPeople.Items.Clear();
				foreach(Person p in Library.SelectPeople(_sortType, DisplayType.FILTERED))
				{
					comboPeople.Items.Add(p);
				}
				// If a filter or archive change dropped the selected person from the list, the
				// selection moves to Library's first person.
				if (!Library.SelectPeople(_sortType, DisplayType.FILTERED).Contains(Library.GetSelected()))
				{
					Library.SelectFirst();
				}
			}
			// Setting SelectedItem raises SelectedIndexChanged, but that handler finds Library
			// already selected and does not recurse. Otherwise the combo's item, which may be
			// null, becomes Library's selection.
			if ((Library.GetSelected() != null) && (comboPeople.SelectedItem != Library.GetSelected()))
			{
				comboPeople.SelectedItem = Library.GetSelected();
			}
			else
			{
				Library.SetSelected((Person)comboPeople.SelectedItem);
			}
			Person curPerson = Library.GetSelected();
			if (curPerson  == null)
			{
				firstPersonPanel.Visible = false;
				editPersonPanel1.Hide();
				butDelete.Hide();
				butNew.Focus();
				rolloverArchive.Hide();
				rolloverGraph.Hide();
				comboPeople.Text = "";
			}
			else
			{
				firstPersonPanel.Visible = false;
				editPersonPanel1.Show();
				butDelete.Show();
				rolloverGraph.Show();
				UpdatePersonDisplay(curPerson);
				rolloverArchive.Show();
			}
			// SelectedIndex is zero-based and is -1 with nothing selected. So the third of 10
			// people shows "3/10", and no selection shows "0/10".
			labelPersonIndex.Text = (comboPeople.SelectedIndex + 1).ToString() +
				"/" + Library.SelectPeople(_sortType, DisplayType.FILTERED).Count.ToString();
			filterPanel.UpdateDisplay(_sortType, DisplayType.FILTERED);
			// The filter controls are hidden while there are no tags to filter by.
			if (Library.TagList.Count == 0)
			{
				filterPanel.Hide();
				labelFilter.Hide();
			}
			else
			{
				filterPanel.Show();
				labelFilter.Show();
			}
		}
		/// <summary>
		/// The archive button label follows the person's current archived state.
		/// </summary>
		private void UpdatePersonDisplay(Person curPerson)
		{
			editPersonPanel1.UpdateDisplay();
			if (curPerson.IsArchived)
			{
				rolloverArchive.Text = "Un-Archive Person";
			}
			else
			{
				rolloverArchive.Text = "Archive Person";
			}
		}
		#endregion
		/// <summary>
		/// The inequality check stops re-entry when UpdateDisplay itself sets the combo's
		/// SelectedItem.
		/// </summary>
		private void comboPeople_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Person p = (Person)comboPeople.SelectedItem;
			if (Library.GetSelected() !=  p)
			{
				Library.SetSelected(p);
				UpdateDisplay();
			}
		}
		private void butNew_Click(object sender, System.EventArgs e)
		{
			// An unregistered library holds at most MaxContacts people, as many as LoadLibrary loads.
			if (!Library.IsRegistered && Library.LibrarySize() >= Options.MaxContacts)
			{
				RegisterWarning registerWarning = new RegisterWarning();
				registerWarning.StartPosition = FormStartPosition.CenterParent;
				registerWarning.ShowDialog();

				// Registration is checked again because the warning dialog may have registered the
				// library; if not, no person is added.
				if (!Library.IsRegistered)
				{
					return;
				}
			}
			GetName getName = new GetName();
			getName.StartPosition = FormStartPosition.CenterParent;
			// Only Abort cancels the dialog; any other result goes on to add the person.
			if (getName.ShowDialog() == DialogResult.Abort)
			{
				getName.Dispose();
				return;
			}
			if (Library.NameExists(getName.textFirstName.Text, getName.textLastName.Text))
			{
				getName.Dispose();
				MessageBox.Show("Person already exists!");
				return;
			}
			// The person is added before the edit dialog opens, so it exists even if that dialog
			// is dismissed. Save then runs regardless of the dialog's result.
			Person p = Library.AddPerson(getName.textFirstName.Text, getName.textLastName.Text);
			p.NickName = getName.textNickname.Text;
			p.MaidenName = getName.textMaidenName.Text;
			getName.Dispose();
			EditPerson ep = new EditPerson();
			ep.SetPerson(p);
			ep.StartPosition = FormStartPosition.CenterParent;
			ep.ShowDialog();
			ep.Dispose();
			p.Save();
			// The test filter is cleared, and the display is forced to rebuild so the new person
			// appears in the refreshed list.
			Library.ClearTestFilter();
			filterPanel.UpdateDisplay(_sortType, DisplayType.FILTERED);
			UpdateDisplay(true);
		}
		private void sort_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateDisplay();
			comboPeople.Focus();		
		}
		private void buttonResetAll_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("This will erase all your test result data.", "Are you sure?",
				MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
			if (result ==  DialogResult.Yes)
			{
				foreach(Person p in Library.SelectPeople(PerfType.DESC, DisplayType.COMPLETE))
				{
					p.Reset();
				}
				Library.SelectPeople(PerfType.PHOTO, DisplayType.COMPLETE);
				UpdateDisplay();
			}
		}
		private void butDelete_Click(object sender, System.EventArgs e)
		{
			// No is the default button, so pressing Enter does not delete.
			DialogResult result = MessageBox.Show("This will delete this person and all their photos.", "Are you sure?",
				MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
			if (result ==  DialogResult.Yes)
			{
				Library.DeleteSelected();
				UpdateDisplay(true);
			}
		}
		/// <summary>
		/// Moving back wraps around: index 0 goes to the last item. With nothing selected, -1
		/// becomes -2 and also goes to the last item.
		/// </summary>
		private void buttonPrev_Click(object sender, System.EventArgs e)
		{
			if (comboPeople.Items.Count == 0)
			{
				return;
			}
			int index = comboPeople.SelectedIndex;
			index--;
			if (index  < 0)
			{
				index = comboPeople.Items.Count - 1;
			}
			comboPeople.Focus();
			comboPeople.SelectedIndex = index;
		}
		/// <summary>
		/// Moving forward wraps from the last item to 0. With nothing selected, -1 becomes 0.
		/// </summary>
		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			if (comboPeople.Items.Count == 0)
			{
				return;
			}
			int index = comboPeople.SelectedIndex;
			index++;
			if (index  >= comboPeople.Items.Count)
			{
				index = 0;
			}
			comboPeople.Focus();
			comboPeople.SelectedText = "";
			comboPeople.ResetText();
			comboPeople.Text = "";
			// Setting SelectedIndex raises SelectedIndexChanged, which updates Library and the
			// display.
			comboPeople.SelectedIndex = index;
		}
		private void rolloverArchive_Click(object sender, System.EventArgs e)
		{
			// A forced rebuild follows because the toggle can change which people the filtered
			// list holds.
			Library.ToggleArchiveSelected();
			UpdateDisplay(true);
		}
		private void checkArchive_CheckedChanged(object sender, System.EventArgs e)
		{
			Library.SetIncludeArchive(checkArchive.Checked);
			UpdateDisplay(true);
		}
		private void rolloverGraph_Click(object sender, System.EventArgs e)
		{
			ProgressGraph pGraph = new ProgressGraph();
			pGraph.StartPosition = FormStartPosition.CenterParent;
			pGraph.ShowDialog();
			pGraph.Dispose();
			// The display is refreshed after the modal graph dialog closes.
			UpdateDisplay();
		}
		private void rolloverClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Selecting the person in the combo sends the change through
		/// comboPeople_SelectedIndexChanged, which updates Library and the display.
		/// </summary>
		public void PersonChanged(Person person)
		{
			comboPeople.SelectedItem = person;
		}
		public void FilterChanged()
		{
			UpdateDisplay(true);
		}
		public void FirstPerson()
		{
			UpdateDisplay(true);
		}
		private void rolloverDeleteFilter_Click(object sender, System.EventArgs e)
		{
			// The form is rebuilt after the filtered people are removed; the selection falls back
			// as in UpdateDisplay.
			Library.DeleteFiltered();
			UpdateDisplay(true);
		}
	}
}
