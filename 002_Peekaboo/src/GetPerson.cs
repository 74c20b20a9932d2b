/*
 * Lets the user either pick an existing person from a combo box or create a new one, then returns
 * the choice through Get. The constructor fills the combo from Library.SelectPeople and preselects
 * the first entry. Creating a person first shows a registration warning when the library is
 * unregistered and full, then gathers names, rejects duplicates, adds, edits and saves the person,
 * and closes. Get prefers a newly created person over the combo selection.
 */
using System;

using System.Windows.Forms;

namespace Peekaboo
{
    public partial class GetPerson : Form
    {
        /// <summary>
        /// Set only on the create-new path; once set, Get returns it and ignores the combo.
        /// </summary>
        private Person newPerson;

        public GetPerson()
        {
            InitializeComponent();

            comboPeople.Items.Clear();
            // Items are added unsorted and the list is sorted once at the end.
            comboPeople.Sorted = false;
            foreach (Person p in Library.SelectPeople(PerfType.ALPHA, DisplayType.COMPLETE))
            {
                comboPeople.Items.Add(p);
            }
            comboPeople.Sorted = true;

            // With no people, nothing is selected and Get returns null unless someone was created.
            if (comboPeople.Items.Count > 0)
            {
                comboPeople.SelectedIndex = 0;
            }
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void butAbort_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        public Person Get()
        {
            if (newPerson != null)
                return newPerson;
            return (Person) comboPeople.SelectedItem;
        }

        private void rolloverButton1_Click(object sender, EventArgs e)
        {
            // If the database already holds Options.MaxContacts people, force the user to register
            if (!Library.IsRegistered && Library.LibrarySize() >= Options.MaxContacts)
            {
                RegisterWarning rw = new RegisterWarning();
                rw.StartPosition = FormStartPosition.CenterParent;
                rw.ShowDialog();
                // The warning dialog may have completed registration, so the state is read again.
                if (!Library.IsRegistered)
                    return;
            }

            GetName getname = new GetName();
            getname.StartPosition = FormStartPosition.CenterParent;
            DialogResult result = getname.ShowDialog();
            // Only Abort cancels; any other result continues.
            if (result == DialogResult.Abort)
                return;

            // Check to see if the name already exists
            if (Library.NameExists(getname.textFirstName.Text, getname.textLastName.Text))
            {
                MessageBox.Show("Person already exists!");
                return;
            }

            newPerson = Library.AddPerson(getname.textFirstName.Text, getname.textLastName.Text);
            newPerson.NickName = getname.textNickname.Text;
            newPerson.MaidenName = getname.textMaidenName.Text;
            EditPerson per = new EditPerson();
            per.SetPerson(newPerson);
            per.StartPosition = FormStartPosition.CenterParent;
            per.ShowDialog();
            // Saved whatever the edit dialog returned, since the person was already added.
            newPerson.Save();
            this.Close();
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }
    }
}
