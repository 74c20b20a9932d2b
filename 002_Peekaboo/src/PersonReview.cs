/*
 * Shows one Person in a fixed panel of name boxes, eight photo slots, tag, custom-field and
 * relationship lists, and social-network link controls, and can switch into an edit mode.
 * SetPerson stores the person, copies the name and description fields into the text boxes and
 * calls UpdatePerson, which rebuilds every list, photo slot and link control from that stored
 * object. The button handlers change the same object, call its Save and then UpdatePerson again,
 * so the panel keeps matching it. CommitChanges copies the text boxes back into the person. When
 * SetComparePerson supplies a second person, the always-enabled timer blinks every field, and the
 * tag or custom-field list, whose content differs from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peekaboo.Properties;

namespace Peekaboo
{
    public partial class PersonReview : UserControl
    {
        /// <summary>
        /// The person shown and changed here; null until SetPerson runs. UpdatePerson,
        /// UpdatePhotos, UpdateLinks and the add, find and grab handlers use it directly, so
        /// SetPerson has to be called before any of them.
        /// </summary>
        private Person displayPerson = null;
        /// <summary>
        /// The eight photo slots, in the order that photo indexes map onto them. Its Count caps how
        /// many photos UpdatePhotos can show.
        /// </summary>
        public List<PictureBox> pictureList = null;
        /// <summary>
        /// Decides which link buttons UpdateLinks shows and which resting text color ResetColors
        /// restores.
        /// </summary>
        private bool isEditable = false;
        /// <summary>
        /// The person the timer compares against; while it is null, each tick does nothing.
        /// </summary>
        private Person comparePerson = null;

        public PersonReview()
        {
            // Has to run first, because the controls used below are created there.
            InitializeComponent();

            // Custom fields are owner-drawn by DrawKeyListHandler, so key and value can be laid
            // out separately; the items are KeyValue objects, not strings.
            keyValueList.DrawMode = DrawMode.OwnerDrawVariable;
            keyValueList.DrawItem += new DrawItemEventHandler(this.DrawKeyListHandler);

            // The URL and profile-ID labels start hidden and are shown only when Error.DebugMode
            // is true; UpdatePerson fills them either way.
            if (Error.DebugMode == true)
            {
                labelURL.Visible = true;
                labelProfileID.Visible = true;
            }

            // This order fixes which box shows which photo: picture1 gets photo 0 and picture8
            // gets photo 7. On screen, picture1 to picture4 make the top row and picture5 to
            // picture8 the row below.
            pictureList = new List<PictureBox>();
            pictureList.Add(picture1);
            pictureList.Add(picture2);
            pictureList.Add(picture3);
            pictureList.Add(picture4);
            pictureList.Add(picture5);
            pictureList.Add(picture6);
            pictureList.Add(picture7);
            pictureList.Add(picture8);

            isEditable = false;
        }

        /////////////////////////////////////////////////////////////////////////////
        public void MakeEditable()
        {
            // Edit mode is one-way, since no method here sets isEditable back to false.
            // UpdateLinks reads the flag only when it runs, so the link buttons change at the next
            // UpdatePerson, not here.
            isEditable = true;

            // Each box becomes writable with black text on AliceBlue; ResetColors matches this by
            // restoring Black rather than Ivory while in edit mode.
            textFirstname.ReadOnly = false;
            textFirstname.BackColor = Color.AliceBlue;
            textFirstname.ForeColor = Color.Black;
            textFirstname.BorderStyle = BorderStyle.Fixed3D;
            textLastname.ReadOnly = false;
            textLastname.BackColor = Color.AliceBlue;
            textLastname.ForeColor = Color.Black;
            textLastname.BorderStyle = BorderStyle.Fixed3D;
            textMaidenname.ReadOnly = false;
            textMaidenname.BackColor = Color.AliceBlue;
            textMaidenname.ForeColor = Color.Black;
            textMaidenname.BorderStyle = BorderStyle.Fixed3D;
            textNickname.ReadOnly = false;
            textNickname.BackColor = Color.AliceBlue;
            textNickname.ForeColor = Color.Black;
            textNickname.BorderStyle = BorderStyle.Fixed3D;
            textDescription.ReadOnly = false;
            textDescription.BackColor = Color.AliceBlue;
            textDescription.ForeColor = Color.Black;
            textDescription.BorderStyle = BorderStyle.Fixed3D;

            // Show add/cut tag buttons
            buttonAddTag.Show();
            buttonCutTag.Show();
            // The custom-field buttons follow the same rule as the tag buttons and stay hidden in
            // review mode.
            rolloverAddKeyValue.Show();
            rolloverCutKeyValue.Show();
        }

        /////////////////////////////////////////////////////////////////////////////
        public void ClearPerson()
        {
            // Clear color coding
            ResetColors();

            // displayPerson and comparePerson are kept, so a later UpdatePerson or timer tick
            // still uses them.
            textFirstname.Text = "";
            textLastname.Text = "";
            textMaidenname.Text = "";
            textNickname.Text = "";
            textDescription.Text = "";

            tagList.Items.Clear();
            relationshipListbox.Clear();

            // Empties all eight photo slots, whatever number of photos was shown before.
            for (int pictureIndex = 0; pictureIndex < pictureList.Count; pictureIndex++)
            {
                pictureList[pictureIndex].Image = null;
            }
        }

        /////////////////////////////////////////////////////////////////////////////
        public void SetPerson(Person person)
        {
            // person must not be null, because its fields are read at once.
            displayPerson = person;

            textFirstname.Text = displayPerson.FirstName;
            textLastname.Text = displayPerson.LastName;
            textMaidenname.Text = displayPerson.MaidenName;
            textNickname.Text = displayPerson.NickName;
            textDescription.Text = displayPerson.Description;

            // UpdatePerson does not touch the five text boxes, so handlers that call it leave any
            // uncommitted typing in them as it is.
            UpdatePerson();
        }

        ////////////////////////////////////////////////////////////////////////////////
        public void UpdatePerson()
        {
            // These labels take the FACEBOOK URL and profile ID even while they are hidden.
            labelURL.Text = displayPerson.GetSocialNetURL(SocialNetType.FACEBOOK);
            labelProfileID.Text = displayPerson.GetSocialNetProfileID(SocialNetType.FACEBOOK);

            UpdatePhotos();
            UpdateTags();
            UpdateKeyValues();
            UpdateRelationships();
            UpdateLinks();
        }

        ////////////////////////////////////////////////////////////////////////////////
        void UpdatePhotos()
        {
            // At most pictureList.Count photos are shown. With 3 photos, slots 0 to 2 are filled
            // and the second loop clears slots 3 to 7. With 10 photos, all 8 slots are filled and
            // the second loop starts at 10 and does nothing.
            int numToLoad = Math.Min(displayPerson.NumPhotos(), pictureList.Count);
            for (int pictureIndex = 0; pictureIndex < numToLoad; pictureIndex++)
            {
                pictureList[pictureIndex].Image = displayPerson.GetPhoto(pictureIndex);
            }

            for (int pictureIndex = displayPerson.NumPhotos(); pictureIndex < pictureList.Count; pictureIndex++)
            {
                pictureList[pictureIndex].Image = null;
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        public bool IsNameBlank()
        {
            // Blank only when both boxes are empty. A box holding only spaces counts as filled,
            // and a first name of "" with a last name of "X" gives false.
            if (textFirstname.Text == "" && textLastname.Text == "")
            {
                return true;
            }
            return false;
        }

        ////////////////////////////////////////////////////////////////////////////////
        void UpdateTags()
        {
            if (displayPerson == null)
            {
                return;
            }

            // Sorted is set before the adds, so tags appear in alphabetical order whatever order
            // Tags() returns them in.
            tagList.Items.Clear();
            tagList.Sorted = true;
            foreach (string tag in displayPerson.Tags())
            {
                tagList.Items.Add(tag);
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        void UpdateKeyValues()
        {
            if (displayPerson == null)
            {
                return;
            }

            // Sorting uses each KeyValue item's text, so the shown order need not match the order
            // from KeyValues().
            keyValueList.Items.Clear();
            keyValueList.Sorted = true;
            foreach (KeyValue keyValue in displayPerson.KeyValues())
            {
                keyValueList.Items.Add(keyValue);
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        void UpdateRelationships()
        {
            if (displayPerson == null)
            {
                return;
            }

            // Relationships whose To is null are skipped, so the list can hold fewer rows than
            // Relationships() returns. Each row pairs the type name with the other person's
            // FullName.
            relationshipListbox.Clear();
            foreach (Relationship rel in displayPerson.Relationships())
            {
                if (rel.To != null)
                {
                    relationshipListbox.AddKeyValue(rel.Type.ToString(), rel.To.FullName);
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        void UpdateLinks()
        {
            // The LINKEDIN and FACEBOOK blocks follow the same rule: a non-null URL shows the
            // check mark. In edit mode the find button is always shown, labelled "Visit" when a
            // URL exists and "Find" otherwise, and the grab button shows only when there is a URL.
            // In review mode both buttons are hidden.
            if (isEditable == true)
            {
                if (displayPerson.GetSocialNetURL(SocialNetType.LINKEDIN) != null)
                {
                    checkLI.Show();
                    rolloverFindLI.Text = "Visit";
                    rolloverFindLI.Show();
                    rolloverGrabLI.Show();
                }
                else
                {
                    checkLI.Hide();
                    rolloverFindLI.Text = "Find";
                    rolloverFindLI.Show();
                    rolloverGrabLI.Hide();
                }
            }
            else
            {
                // Review mode
                if (displayPerson.GetSocialNetURL(SocialNetType.LINKEDIN) != null)
                {
                    checkLI.Show();
                }
                else
                {
                    checkLI.Hide();
                }

                rolloverFindLI.Hide();
                rolloverGrabLI.Hide();
            }


            if (isEditable == true)
            {
                if (displayPerson.GetSocialNetURL(SocialNetType.FACEBOOK) != null)
                {
                    checkFB.Show();
                    rolloverFindFB.Text = "Visit";
                    rolloverFindFB.Show();
                    rolloverGrabFB.Show();
                }
                else
                {
                    checkFB.Hide();
                    rolloverFindFB.Text = "Find";
                    rolloverFindFB.Show();
                    rolloverGrabFB.Hide();
                }
            }
            else
            {
                // Review mode
                if (displayPerson.GetSocialNetURL(SocialNetType.FACEBOOK) != null)
                {
                    checkFB.Show();
                }
                else
                {
                    checkFB.Hide();
                }

                rolloverFindFB.Hide();
                rolloverGrabFB.Hide();
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        void ResetColors()
        {
            // In edit mode the text boxes use Black on AliceBlue, so they are reset to Black
            // there instead of Ivory.
            Color textColor = isEditable ? Color.Black : Color.Ivory;
            // Restores resting colors before a new comparison or a clear, so no box stays
            // LightSalmon from an earlier blink.
            textFirstname.ForeColor = textColor;
            textLastname.ForeColor = textColor;
            textMaidenname.ForeColor = textColor;
            textNickname.ForeColor = textColor;
            textDescription.ForeColor = textColor;
            // The lists always rest at Ivory, because their colors do not change with the mode.
            tagList.ForeColor = Color.Ivory;
            keyValueList.ForeColor = Color.Ivory;
        }

        /////////////////////////////////////////////////////////////////////////////
        public void SetComparePerson(Person person)
        {
            // Clear color coding
            ResetColors();

            // Passing null stops the blinking from the next tick on, with colors already reset
            // above.
            comparePerson = person;
        }


        ////////////////////////////////////////////////////////////////////////////////
        public void CommitChanges()
        {
            if (displayPerson == null)
            {
                return;
            }

            // Copies only the five text fields, does not call Save, and does nothing when no
            // person is set.
            displayPerson.FirstName = textFirstname.Text;
            displayPerson.LastName = textLastname.Text;
            displayPerson.NickName = textNickname.Text;
            displayPerson.MaidenName = textMaidenname.Text;
            displayPerson.Description = textDescription.Text;
        }

        ////////////////////////////////////////////////////////////////////////////////
        // This is called from a timer
        // Color codes text and tags based on comparison
        Color SwapColors(Color curColor)
        {
            // Any color other than LightSalmon becomes LightSalmon, and LightSalmon becomes Ivory,
            // so repeated calls alternate. In edit mode a Black box goes Black, LightSalmon,
            // Ivory, LightSalmon and so on.
            if (curColor == Color.LightSalmon)
            {
                return Color.Ivory;
            }
            return Color.LightSalmon;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs on each tick of timer1, which the designer enables at the default interval.
            // Every differing element toggles once per tick, which makes it blink. The boxes are
            // compared by their current text, so uncommitted edits blink as well.
            if (comparePerson != null)
            {
                if (textFirstname.Text != comparePerson.FirstName)
                {
                    textFirstname.ForeColor = SwapColors(textFirstname.ForeColor);
                }
                if (textLastname.Text != comparePerson.LastName)
                {
                    textLastname.ForeColor = SwapColors(textLastname.ForeColor);
                }
                if (textMaidenname.Text != comparePerson.MaidenName)
                {
                    textMaidenname.ForeColor = SwapColors(textMaidenname.ForeColor);
                }
                if (textNickname.Text != comparePerson.NickName)
                {
                    textNickname.ForeColor = SwapColors(textNickname.ForeColor);
                }
                if (textDescription.Text != comparePerson.Description)
                {
                    textDescription.ForeColor = SwapColors(textDescription.ForeColor);
                }
                // Tags
                bool isEqual = true;
                // Membership is checked in both directions, so order and repeats make no
                // difference: {a, b} against {b, a} is equal, while {a} against {a, b} is not.
                foreach (string tag in comparePerson.Tags())
                {
                    if (tagList.Items.Contains(tag) == false)
                    {
                        isEqual = false;
                    }
                }
                foreach (string tag in tagList.Items)
                {
                    if (comparePerson.Tags().Contains(tag) == false)
                    {
                        isEqual = false;
                    }
                }
                if (isEqual == false)
                {
                    tagList.ForeColor = SwapColors(tagList.ForeColor);
                }

                // keyValue
                isEqual = true;
                // The same two-way membership test for custom fields, using Contains on the
                // KeyValue items.
                foreach (KeyValue keyValue in comparePerson.KeyValues())
                {
                    if (keyValueList.Items.Contains(keyValue) == false)
                    {
                        isEqual = false;
                    }
                }
                foreach (KeyValue keyValue in keyValueList.Items)
                {
                    if (comparePerson.KeyValues().Contains(keyValue) == false)
                    {
                        isEqual = false;
                    }
                }
                if (isEqual == false)
                {
                    keyValueList.ForeColor = SwapColors(keyValueList.ForeColor);
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        private void buttonAddTag_Click(object sender, EventArgs e)
        {
            ChooseFilter tagDlg = new ChooseFilter();
            tagDlg.StartPosition = FormStartPosition.CenterParent;
            tagDlg.ShowNewButton();
            tagDlg.SetTagList(Library.TagList);
            // Only on OK are the chosen tags added and the person saved; UpdatePerson runs
            // whatever the result.
            if(tagDlg.ShowDialog() == DialogResult.OK)
            {
                foreach(string tag in tagDlg.SelectedTags())
                {
                    displayPerson.AddTag(tag);
                }
                displayPerson.Save();
            }
            tagDlg.Dispose();

            UpdatePerson();
        }

        ////////////////////////////////////////////////////////////////////////////////
        private void buttonCutTag_Click(object sender, EventArgs e)
        {
            if (displayPerson == null)
            {
                return;
            }

            // With no selection nothing happens; the selected item's text is the tag passed to
            // RemoveTag.
            if (tagList.SelectedIndex != -1)
            {
                string toDelete = tagList.SelectedItem.ToString();
                displayPerson.RemoveTag(toDelete);
                displayPerson.Save();
                UpdatePerson();
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        private void rolloverFindLI_Click(object sender, EventArgs e)
        {
            // After the LINKEDIN browser dialog closes, the person is saved and the panel
            // refreshed whatever the dialog returned, so a URL it set shows up through
            // UpdateLinks.
            InfoBrowser infoDlg = new InfoBrowser(SocialNetType.LINKEDIN, displayPerson);
            infoDlg.StartPosition = FormStartPosition.CenterParent;
            infoDlg.ShowDialog();
            infoDlg.Dispose();
            displayPerson.Save();

            UpdatePerson();
        }

        ////////////////////////////////////////////////////////////////////////////////
        private void rolloverFindFB_Click(object sender, EventArgs e)
        {
            InfoBrowser infoDlg = new InfoBrowser(SocialNetType.FACEBOOK, displayPerson);
            infoDlg.StartPosition = FormStartPosition.CenterParent;
            infoDlg.ShowDialog();
            infoDlg.Dispose();
            displayPerson.Save();

            UpdatePerson();
        }
        ////////////////////////////////////////////////////////////////////////////////
        private void rolloverGrabFB_Click(object sender, EventArgs e)
        {
            // The scraper gets the person through ShowDialog; the save and refresh afterwards put
            // any new photos into the slots.
            PhotoScraper photoScrape = new PhotoScraper();
            photoScrape.StartPosition = FormStartPosition.CenterParent;
            photoScrape.ShowDialog(displayPerson);
            photoScrape.Dispose();
            displayPerson.Save();

            UpdatePerson();
        }

        ////////////////////////////////////////////////////////////////////////////////
        void DrawKeyListHandler(object sender, DrawItemEventArgs e)
        {
            // Draw the background of the ListBox control for each item.
            e.DrawBackground();

            // If the ListBox has focus, draw a focus rectangle around the selected item.
            e.DrawFocusRectangle();

            // Index is -1 when the empty list paints, and there is no item to draw then.
            if (e.Index < 0)
                return;

            // The cast holds because UpdateKeyValues adds only KeyValue items to this list.
            KeyValue cur = (KeyValue)keyValueList.Items[e.Index];

            // The key is right-aligned to x = 50 and the value starts at x = 50, so the colons
            // line up. For example, a key measuring 30 px is drawn from x = 20. A key wider than
            // 50 px starts left of the item's edge and is cut off. The value takes the list's
            // ForeColor, which timer1_Tick blinks while the fields differ from comparePerson.
            String strKey = cur.Key + ":  ";
            SizeF size = e.Graphics.MeasureString(strKey, e.Font);
            e.Graphics.DrawString(strKey, e.Font, Brushes.MidnightBlue, new PointF(50 - size.Width, e.Bounds.Y));
            using (SolidBrush valueBrush = new SolidBrush(keyValueList.ForeColor))
                e.Graphics.DrawString(cur.Value, e.Font, valueBrush, new PointF(50, e.Bounds.Y));
        }

        private void rolloverCutKeyValue_Click(object sender, EventArgs e)
        {
            // With no selection a message is shown and nothing is removed.
            if (keyValueList.SelectedIndex != -1)
            {
                KeyValue toDelete = (KeyValue)keyValueList.SelectedItem;
                displayPerson.RemoveKeyValue(toDelete);
                displayPerson.Save();
                UpdatePerson();
            }
            else
            {
                MessageBox.Show("First select a field to delete by clicking on it.");
            }
        }

        private void rolloverAddKeyValue_Click(object sender, EventArgs e)
        {
            GetKeyValue keyvalDlg = new GetKeyValue();
            keyvalDlg.StartPosition = FormStartPosition.CenterParent;
            // Only Abort cancels. Any other result adds an entry built from the dialog's Key and
            // its textValue box.
            if (keyvalDlg.ShowDialog() == DialogResult.Abort)
            {
                keyvalDlg.Dispose();
                return;
            }

            KeyValue newItem = new KeyValue();
            newItem.Key = keyvalDlg.Key;
            newItem.Value = keyvalDlg.textValue.Text;
            // Both values are read before the dialog is disposed.
            keyvalDlg.Dispose();
            displayPerson.AddKeyValue(newItem);
            displayPerson.Save();
            UpdatePerson();
        }
    }
}
