namespace Peekaboo {
    using System;
    
    
    /// <summary>
    ///    Designer support class for RegisterEmail objects.
    /// </summary>
    /// <remarks>
    ///    This class is used by the Form Designer to provide design time support for RegisterEmail objects.
    /// </remarks>
    partial class RegisterEmail {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.TextBox textComputerGUID;
        private RolloverButton buttonLater;
        private System.Windows.Forms.Label labelCreationDate;
        
        /// <summary> 
        /// Constructor.
        /// </summary>
        public RegisterEmail() {
            
            // Required method for Windows Form Designer support
            //
            this.InitializeComponent();
            this.textComputerGUID.Text = Register.GetComputerGUID();
        }

        private void buttonLater_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        
        /// <summary> 
        /// Clean up any resources being used	
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterEmail));
            this.textComputerGUID = new System.Windows.Forms.TextBox();
            this.buttonLater = new RolloverButton();
            this.labelCreationDate = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textComputerGUID
            // 
            this.textComputerGUID.BackColor = System.Drawing.Color.AliceBlue;
            this.textComputerGUID.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textComputerGUID.Location = new System.Drawing.Point(62, 128);
            this.textComputerGUID.Name = "textComputerGUID";
            this.textComputerGUID.ReadOnly = true;
            this.textComputerGUID.Size = new System.Drawing.Size(347, 26);
            this.textComputerGUID.TabIndex = 19;
            // 
            // buttonLater
            // 
            this.buttonLater.BackColor = System.Drawing.Color.Transparent;
            this.buttonLater.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonLater.BackgroundImage")));
            this.buttonLater.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonLater.FlatAppearance.BorderSize = 0;
            this.buttonLater.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLater.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLater.ForeColor = System.Drawing.Color.Ivory;
            this.buttonLater.Location = new System.Drawing.Point(334, 191);
            this.buttonLater.Name = "buttonLater";
            this.buttonLater.Size = new System.Drawing.Size(130, 24);
            this.buttonLater.TabIndex = 18;
            this.buttonLater.Text = "&OK";
            this.buttonLater.UseVisualStyleBackColor = false;
            this.buttonLater.Click += new System.EventHandler(this.buttonLater_Click);
            // 
            // labelCreationDate
            // 
            this.labelCreationDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCreationDate.ForeColor = System.Drawing.Color.Ivory;
            this.labelCreationDate.Location = new System.Drawing.Point(4, 25);
            this.labelCreationDate.Name = "labelCreationDate";
            this.labelCreationDate.Size = new System.Drawing.Size(477, 101);
            this.labelCreationDate.TabIndex = 17;
            this.labelCreationDate.Text = "For a Registration\r\n Code, please e-mail the following code to:\r\n\r\n\r\nregister@vendor.example";
            this.labelCreationDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RegisterEmail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(476, 227);
            this.Controls.Add(this.textComputerGUID);
            this.Controls.Add(this.buttonLater);
            this.Controls.Add(this.labelCreationDate);
            this.Name = "RegisterEmail";
            this.Text = "Register Email";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
