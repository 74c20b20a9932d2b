/*
 * Demo-limit dialog that lets the user apply a registration code, ask for one, or dismiss it.
 * Apply checks the typed code with Register.TestRegistration. A match is stored through
 * Library.RegisterPeekaboo, then confirmed in a message box, and the dialog closes. A mismatch
 * shows an error and clears the box so the user can try again.
 */
using System;
using System.Windows.Forms;

// Functions for handling the registration dialog

namespace Peekaboo
{
    public class RegisterWarning : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelCreationDate;
        private RolloverButton butRegister;
        private RolloverButton buttonLater;
        public System.Windows.Forms.TextBox textRegistration;
        private RolloverButton buttonEnter;
        private System.Windows.Forms.Label label1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterWarning));
            this.labelCreationDate = new System.Windows.Forms.Label();
            this.butRegister = new RolloverButton();
            this.buttonLater = new RolloverButton();
            this.textRegistration = new System.Windows.Forms.TextBox();
            this.buttonEnter = new RolloverButton();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelCreationDate
            // 
            this.labelCreationDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCreationDate.ForeColor = System.Drawing.Color.Ivory;
            this.labelCreationDate.Location = new System.Drawing.Point(12, -1);
            this.labelCreationDate.Name = "labelCreationDate";
            this.labelCreationDate.Size = new System.Drawing.Size(442, 101);
            this.labelCreationDate.TabIndex = 13;
            this.labelCreationDate.Text = "You are using the demonstration version of Peekaboo.\r\n\r\nTo add more than 50 people you must register.";
            this.labelCreationDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // butRegister
            // 
            this.butRegister.BackColor = System.Drawing.Color.Transparent;
            this.butRegister.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("butRegister.BackgroundImage")));
            this.butRegister.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.butRegister.FlatAppearance.BorderSize = 0;
            this.butRegister.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.butRegister.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butRegister.ForeColor = System.Drawing.Color.Ivory;
            this.butRegister.Location = new System.Drawing.Point(12, 193);
            this.butRegister.Name = "butRegister";
            this.butRegister.Size = new System.Drawing.Size(177, 24);
            this.butRegister.TabIndex = 14;
            this.butRegister.Text = "&Get Registration Code";
            this.butRegister.UseVisualStyleBackColor = false;
            this.butRegister.Click += new System.EventHandler(this.butRegister_Click);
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
            this.buttonLater.Location = new System.Drawing.Point(334, 193);
            this.buttonLater.Name = "buttonLater";
            this.buttonLater.Size = new System.Drawing.Size(130, 24);
            this.buttonLater.TabIndex = 15;
            this.buttonLater.Text = "&Register Later";
            this.buttonLater.UseVisualStyleBackColor = false;
            this.buttonLater.Click += new System.EventHandler(this.buttonLater_Click);
            // 
            // textRegistration
            // 
            this.textRegistration.BackColor = System.Drawing.Color.AliceBlue;
            this.textRegistration.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textRegistration.Location = new System.Drawing.Point(71, 131);
            this.textRegistration.Name = "textRegistration";
            this.textRegistration.Size = new System.Drawing.Size(168, 26);
            this.textRegistration.TabIndex = 16;
            // 
            // buttonEnter
            // 
            this.buttonEnter.BackColor = System.Drawing.Color.Transparent;
            this.buttonEnter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonEnter.BackgroundImage")));
            this.buttonEnter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonEnter.FlatAppearance.BorderSize = 0;
            this.buttonEnter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEnter.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonEnter.ForeColor = System.Drawing.Color.Ivory;
            this.buttonEnter.Location = new System.Drawing.Point(245, 133);
            this.buttonEnter.Name = "buttonEnter";
            this.buttonEnter.Size = new System.Drawing.Size(153, 24);
            this.buttonEnter.TabIndex = 17;
            this.buttonEnter.Text = "&Apply Registration";
            this.buttonEnter.UseVisualStyleBackColor = false;
            this.buttonEnter.Click += new System.EventHandler(this.buttonEnter_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Ivory;
            this.label1.Location = new System.Drawing.Point(12, 110);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(442, 21);
            this.label1.TabIndex = 18;
            this.label1.Text = "If you already have a registration code you can enter it below:\r\n";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RegisterWarning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(476, 227);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonEnter);
            this.Controls.Add(this.textRegistration);
            this.Controls.Add(this.buttonLater);
            this.Controls.Add(this.butRegister);
            this.Controls.Add(this.labelCreationDate);
            this.Name = "RegisterWarning";
            this.Text = "Demo Version";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public RegisterWarning()
        {
            InitializeComponent();
        }        

        private void buttonLater_Click(object sender, EventArgs e)
        {
            // Closes without checking or storing any code.
            Close();
        }

        private void buttonEnter_Click(object sender, EventArgs e)
        {
            bool match = Register.TestRegistration(textRegistration.Text);

            if (match)
            {
                Library.RegisterPeekaboo(textRegistration.Text);
                UserMessage messageBox = new UserMessage();
                messageBox.StartPosition = FormStartPosition.CenterParent;
                messageBox.SetMessage("Thank you for registering Peekaboo!");
                messageBox.EnableOK();
                messageBox.ShowDialog();
                Close();
                return;
            }
            else
            {
                MessageBox.Show("Invalid registration code!.", "", MessageBoxButtons.OK, MessageBoxIcon.None,
                                MessageBoxDefaultButton.Button1);
                // The dialog stays open with an empty box for another attempt.
                textRegistration.Text = "";
            }
        }

        private void butRegister_Click(object sender, EventArgs e)
        {
            RegisterEmail email = new RegisterEmail();
            email.StartPosition = FormStartPosition.CenterParent;
            // The request dialog is modal; this dialog stays open afterwards so a code can then be
            // entered here.
            email.ShowDialog();
        }

    }
}
