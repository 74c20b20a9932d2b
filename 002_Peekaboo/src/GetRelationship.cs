/*
 * A dialog that pairs a relationship type with a person from the library. The constructor fills
 * both drop-down lists, SetRelationship preselects an existing pair for editing, and Get builds a
 * new Relationship from the current picks.
 */
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Picks a relationship type and the person it points to.
    /// </summary>
    public class GetRelationship : OkAbortDialog
    {
        private ComboBox comboType;
        private ComboBox comboPeople;

        public GetRelationship()
        {
            InitializeComponent();

            foreach (RType rtype in RType.RTypes())
                comboType.Items.Add(rtype);
            // Setting index 0 on an empty list would throw, so with no types nothing is selected
            // and Get returns null.
            if (comboType.Items.Count > 0)
                comboType.SelectedIndex = 0;

            // Filled as GetPerson fills its list.
            comboPeople.Sorted = false;
            foreach (Person p in Library.SelectPeople(PerfType.ALPHA, DisplayType.COMPLETE))
                comboPeople.Items.Add(p);
            // Turning Sorted on after filling sorts the items already added by their display text.
            comboPeople.Sorted = true;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.comboType = NewCombo(8, 8, 180);
            this.comboPeople = NewCombo(198, 8, 300);
            this.comboPeople.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboPeople.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            InitializeButtons(198, 44);
            this.ClientSize = new System.Drawing.Size(508, 78);
            this.Name = "GetRelationship";
            this.Text = "Relationship";
            this.ResumeLayout(false);
        }

        private ComboBox NewCombo(int x, int y, int width)
        {
            ComboBox combo = new ComboBox();
            combo.BackColor = System.Drawing.Color.AliceBlue;
            // DropDownList allows only listed items, so SelectedItem is one of the added RType or
            // Person objects, or null.
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            combo.Location = new System.Drawing.Point(x, y);
            combo.Size = new System.Drawing.Size(width, 24);
            this.Controls.Add(combo);
            return combo;
        }

        // Null until both a type and a person are chosen.
        public Relationship Get()
        {
            RType rtype = (RType)comboType.SelectedItem;
            Person to = (Person)comboPeople.SelectedItem;
            if (rtype == null || to == null)
                return null;
            return new Relationship(rtype, to);
        }

        public void SetRelationship(Relationship rel)
        {
            // The items are matched by Equals, so rel.Type and rel.To show only if they equal an
            // item added in the constructor.
            comboType.SelectedItem = rel.Type;
            comboPeople.SelectedItem = rel.To;
        }
    }
}
