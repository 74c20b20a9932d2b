/*
 * A dialog for one key and value pair; SetDefault fills both boxes from an existing pair, and Key
 * returns whatever the combo shows.
 */
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Asks for a field: a name, picked from the ones the code reads or typed, and its value.
    /// </summary>
    public class GetKeyValue : OkAbortDialog
    {
        public TextBox textValue;
        private ComboBox comboKey;

        public GetKeyValue()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            NewLabel("Field:", 8, 11, 100);
            this.comboKey = new ComboBox();
            this.comboKey.BackColor = System.Drawing.Color.AliceBlue;
            this.comboKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboKey.Items.AddRange(new object[] { "Email", "Mobile", "Employer", "Position", "Department" });
            this.comboKey.Location = new System.Drawing.Point(110, 8);
            this.comboKey.Size = new System.Drawing.Size(310, 24);
            this.Controls.Add(this.comboKey);
            NewLabel("Value:", 8, 41, 100);
            this.textValue = NewTextBox(110, 38, 310);
            InitializeButtons(110, 74);
            this.ClientSize = new System.Drawing.Size(432, 108);
            this.Name = "GetKeyValue";
            this.Text = "Field";
            this.ResumeLayout(false);
        }

        public string Key
        {
            // The combo accepts typed text, so a name outside the five listed comes back exactly
            // as typed.
            get { return comboKey.Text; }
        }

        public void SetDefault(KeyValue kv)
        {
            comboKey.Text = kv.Key;
            textValue.Text = kv.Value;
        }
    }
}
