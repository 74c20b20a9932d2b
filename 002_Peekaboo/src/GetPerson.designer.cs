using System.ComponentModel;
using System.Drawing;
 using System.Windows.Forms;
 
namespace Peekaboo
{
	partial class GetPerson : System.Windows.Forms.Form
	{
		private IContainer components;
		private System.Windows.Forms.ComboBox comboPeople;
		private Peekaboo.RolloverButton butOK;
		private Peekaboo.RolloverButton butAbort;
		private Label label1;
		private RolloverButton rolloverButton1;
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Peekaboo.GetPerson));
			this.comboPeople = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.butOK = new Peekaboo.RolloverButton();
			this.butAbort = new Peekaboo.RolloverButton();
			this.rolloverButton1 = new Peekaboo.RolloverButton();
			this.SuspendLayout();
			// 
			// comboPeople
			// 
			this.comboPeople.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.comboPeople.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboPeople.BackColor = System.Drawing.Color.AliceBlue;
			this.comboPeople.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.comboPeople.Location = new System.Drawing.Point(165, 33);
			this.comboPeople.Name = "comboPeople";
			this.comboPeople.Size = new System.Drawing.Size(356, 24);
			this.comboPeople.TabIndex = 25;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.Yellow;
			this.label1.Location = new System.Drawing.Point(4, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(206, 24);
			this.label1.TabIndex = 26;
			this.label1.Text = "Add Photo to Contact:";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// butOK
			// 
			this.butOK.BackColor = System.Drawing.Color.Transparent;
			this.butOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butOK.BackgroundImage")));
			this.butOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.butOK.FlatAppearance.BorderSize = 0;
			this.butOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.butOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.butOK.ForeColor = System.Drawing.Color.Ivory;
			this.butOK.Location = new System.Drawing.Point(8, 33);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(136, 24);
			this.butOK.TabIndex = 28;
			this.butOK.Text = "&Pick Existing";
			this.butOK.UseVisualStyleBackColor = false;
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// butAbort
			// 
			this.butAbort.BackColor = System.Drawing.Color.Transparent;
			this.butAbort.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butAbort.BackgroundImage")));
			this.butAbort.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.butAbort.FlatAppearance.BorderSize = 0;
			this.butAbort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.butAbort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.butAbort.ForeColor = System.Drawing.Color.Ivory;
			this.butAbort.Location = new System.Drawing.Point(8, 100);
			this.butAbort.Name = "butAbort";
			this.butAbort.Size = new System.Drawing.Size(136, 24);
			this.butAbort.TabIndex = 27;
			this.butAbort.Text = "&Cancel";
			this.butAbort.UseVisualStyleBackColor = false;
			this.butAbort.Click += new System.EventHandler(this.butAbort_Click);
			// 
			// rolloverButton1
			// 
			this.rolloverButton1.BackColor = System.Drawing.Color.Transparent;
			this.rolloverButton1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("rolloverButton1.BackgroundImage")));
			this.rolloverButton1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.rolloverButton1.FlatAppearance.BorderSize = 0;
			this.rolloverButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rolloverButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rolloverButton1.ForeColor = System.Drawing.Color.Ivory;
			this.rolloverButton1.Location = new System.Drawing.Point(8, 67);
			this.rolloverButton1.Name = "rolloverButton1";
			this.rolloverButton1.Size = new System.Drawing.Size(136, 24);
			this.rolloverButton1.TabIndex = 30;
			this.rolloverButton1.Text = "&Create New";
			this.rolloverButton1.UseVisualStyleBackColor = false;
			this.rolloverButton1.Click += new System.EventHandler(this.rolloverButton1_Click);
			// 
			// GetPerson
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.RoyalBlue;
			this.ClientSize = new System.Drawing.Size(539, 135);
			this.Controls.Add(this.rolloverButton1);
			this.Controls.Add(this.comboPeople);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.butAbort);
			this.Controls.Add(this.label1);
			this.Name = "GetPerson";
			this.Text = "Select a Contact";
			this.ResumeLayout(false);
		}
	}
}
