/*
 * Shows one person's details (name, description, tags, events, relationships, custom fields,
 * photos, social links and performance panels) and lets the user edit each through modal dialogs.
 * UpdateDisplay is the central refresh: it picks up the library's selected person, rebuilds every
 * list from that person, then calls UpdatePhotoDisplay and the three performance panels. Most
 * click handlers fetch the selected person from Library, show a dialog, apply the change, usually
 * call Save, and end with UpdateDisplay so the controls match the new state. curPerson and
 * curPhotoNum are the shared state, and the key and relationship lists are owner-drawn in two
 * colours around a fixed column.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;

namespace Peekaboo
{
    public partial class EditPersonPanel : UserControl
    {
        /// <summary>
        /// Person currently shown; UpdateDisplay replaces it with Library.GetSelected() whenever
        /// the two differ, and SaveChanges, butReset_Click and rolloverGrabFacebook_Click use it
        /// directly.
        /// </summary>
        public Person
         curPerson = null;

        /// <summary>
        /// Index of the photo shown in pictureBox1; reset to 0 when the shown person changes and
        /// wrapped by the next/previous handlers.
        /// </summary>
        int curPhotoNum = 0;
       
        /// <summary>
        /// Set only by SetPersonChangeCallback(callback); rolloverGo_Click calls it with the person
        /// a selected relationship points to.
        /// </summary>
        PersonChangedCallbackType personCallback = null;

        public EditPersonPanel()
        {
            InitializeComponent();
            
            // The Go button stays hidden until a callback is supplied, since without one a click
            // has nothing to call.
            rolloverGo.Hide();
           
            // OwnerDrawVariable makes the ListBox raise DrawItem for every row, so the two
            // handlers below do all the painting for these lists.
            keyList.DrawMode = DrawMode.OwnerDrawVariable;
            keyList.DrawItem += new DrawItemEventHandler(DrawKeyListHandler);
            relationshipList.DrawMode = DrawMode.OwnerDrawVariable;
            relationshipList.DrawItem += new DrawItemEventHandler(DrawRelationshipListHandler);    
       }

        /// <summary>
        /// Supplies the navigation callback and reveals the Go button that uses it.
        /// </summary>
        public void SetPersonChangeCallback(PersonChangedCallbackType callback)
        {
            personCallback = callback;       
            rolloverGo.Show();
        }
        /// <summary>
        /// Rebuilds every control from scratch; handlers call this after each change rather than
        /// patching single controls.
        /// </summary>
        public void UpdateDisplay()
        {
            // Only a change of selected person resets the photo index, so a refresh for the same
            // person keeps the current photo.
            if (Library.GetSelected() != curPerson)
            {
                curPerson = Library.GetSelected();
                curPhotoNum = 0;
            }
            // Lists and description are cleared before the null check, so with no selection they
            // come out empty.
            eventList.Items.Clear();           
            keyList.Items.Clear();           
            relationshipList.Items.Clear();
            tagList.Items.Clear();
            textDescription.Text = "";                        

            labelName.Text = curPerson != null ? curPerson.FullName : "";         

            if (curPerson == null)
                return;

            textDescription.Text = curPerson.Description;
          
            //Fill in the lists
            keyList.Sorted = true;
            // Sorted is set before the items go in, so each list orders its entries by their
            // ToString text as they are added.
            foreach (KeyValue kv in curPerson.KeyValues())
                keyList.Items.Add(kv);

            eventList.Sorted = true;
            foreach (PEvent e in curPerson.Events())
                eventList.Items.Add(e);

            relationshipList.Sorted = true;
            foreach (Relationship rel in curPerson.Relationships())
                relationshipList.Items.Add(rel);

            tagList.Sorted = true;
            foreach (string tag in curPerson.Tags())
                tagList.Items.Add(tag);

            
            //Set the social network stuff
            if (curPerson.GetSocialNetURL(SocialNetType.LINKEDIN) != null)
            {
                // A stored URL shows the check mark and turns the button into Visit; with none it
                // reads Find. Both cases open the same InfoBrowser.
                labelLinkedInCheck.Show();
                rolloverLinkedIn.Text = "Visit";
            }
            else
            {
                labelLinkedInCheck.Hide();
                rolloverGrabLinkedIn.Hide();
                rolloverLinkedIn.Text = "Find";
            }

            if (curPerson.GetSocialNetURL(SocialNetType.FACEBOOK) != null)
            {
                labelFacebookCheck.Show();
                rolloverGrabFacebook.Show();
                rolloverFacebook.Text = "Visit";
            }
            else
            {
                labelFacebookCheck.Hide();
                rolloverGrabFacebook.Hide();
                rolloverFacebook.Text = "Find";
            }


            // UpdatePhotoDisplay needs curPerson to be non-null, which the early return above
            // guarantees.
            UpdatePhotoDisplay();

            // Performance
            performancePanelPhoto.ShowLabels();
            performancePanelPhoto.UpdateDisplay(curPerson,PerfType.PHOTO);
            performancePanelName.UpdateDisplay(curPerson, PerfType.NAME);
            performancePanelDesc.UpdateDisplay(curPerson, PerfType.DESC);

        }
        /// <summary>
        /// Shows the current photo, its position, the photo buttons, creation date, description and
        /// archived flag for curPerson.
        /// </summary>
        void UpdatePhotoDisplay()
        {
             // Keeps the index in range after photos are removed; e.g. 3 photos at index 2, one
             // deleted, leaves 2 photos and 2 >= 2 gives index 0.
             if (curPhotoNum >= curPerson.NumPhotos())
                    curPhotoNum = 0;
            
             // Replaces the FullName text set in UpdateDisplay with LongName.
             labelName.Text = curPerson.LongName;
 
            // Display the photo
             pictureBox1.Image = curPerson.GetPhoto(curPhotoNum);
            
            // Position is shown one-based: index 0 of 4 photos reads "1 / 4".
            if (curPerson.NumPhotos() > 0)
            {
                labelPicCount.Text = (curPhotoNum + 1).ToString() + " / " + curPerson.NumPhotos().ToString();
                butNextPic.Show();
                butPrevPic.Show();
                butDeletePhoto.Show();
            }
            else
            {
                labelPicCount.Text = "No Photos";
                butNextPic.Hide();
                butPrevPic.Hide();
                butDeletePhoto.Hide();
            }

            labelCreationDate.Text = curPerson.CreationDate;
            textDescription.Text = curPerson.Description;
            if (curPerson.IsArchived)
                labelArchived.Show();
            else
                labelArchived.Hide();
        }
        /// <summary>
        /// Shows 0 as "-" and any other value as its plain number, e.g. 1500 gives "1500".
        /// </summary>
        internal static string TimeToString(long value)
        {
            if (value == 0)
                return "-";
            return value.ToString();
        }

        /// <summary>
        /// Description changes and Save happen only on OK; the display is refreshed either way.
        /// </summary>
        private void butEditDesc_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();
            
            GetDesc form = new GetDesc();
            form.StartPosition = FormStartPosition.CenterParent;
            form.textDescription.Text = person.Description;
            if (form.ShowDialog() == DialogResult.OK)
            {
                person.Description = form.textDescription.Text;
                person.Save();
            }
            form.Dispose();
            UpdateDisplay();            
        }

        /// <summary>
        /// Builds a new event from the dialog fields and adds it to the selected person.
        /// </summary>
        private void rolloverAddEvent_Click(object sender, EventArgs e)
        {
            GetEvent form = new GetEvent();
            form.StartPosition = FormStartPosition.CenterParent;
            DialogResult result = form.ShowDialog();
            // Only Abort stops here; any other dialog result goes on to create the event.
            if (result == DialogResult.Abort)
                return;

            PEvent ev = new PEvent();
            ev.Description = form.textEvent.Text;
            ev.Location = form.textLocation.Text;
            ev.Date = form.Date;
            
            Person person = Library.GetSelected();
            person.AddEvent(ev);
            person.Save();

            UpdateDisplay();
        }

        /// <summary>
        /// Edits the event object taken from the list in place; no selection means nothing happens.
        /// </summary>
        private void rolloverEditEvent_Click(object sender, EventArgs e)
        {
            if (eventList.SelectedIndex == -1)
                return;

            PEvent ev = (PEvent)eventList.SelectedItem;

            GetEvent form = new GetEvent();
            form.textEvent.Text = ev.Description;
            form.textLocation.Text = ev.Location;
            form.Date = ev.Date;
            form.StartPosition = FormStartPosition.CenterParent;
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.Abort)
                return;

            // No call hands the edited event back to the person; only Save follows these
            // assignments.
            ev.Description = form.textEvent.Text;
            ev.Location = form.textLocation.Text;
            ev.Date = form.Date;

            Person person = Library.GetSelected();
            person.Save();

            UpdateDisplay();
   
        }

        /// <summary>
        /// Removes the selected event from the selected person and saves; with no selection it
        /// returns.
        /// </summary>
        private void rolloverCutEvent_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();
            if (eventList.SelectedIndex == -1)
                return;
            PEvent ev = (PEvent)eventList.SelectedItem;
            person.RemoveEvent(ev);
            person.Save();
            UpdateDisplay();
        }

        /// <summary>
        /// Adds a relationship and a mirrored one on the other person, using Type.Reverse pointing
        /// back to this person.
        /// </summary>
        private void rolloverAddRelationship_Click(object sender, EventArgs e)
        {
            GetRelationship form = new GetRelationship();
            form.StartPosition = FormStartPosition.CenterParent;
            
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.Abort)
                return;

            Person person = Library.GetSelected();
            Relationship relationship = form.Get();
            if (relationship != null)
            {
                // A relationship with the same type and target already present causes a silent
                // return, with nothing added or saved.
                Relationship duplicate = person.FindRelationship(relationship.Type, relationship.To);
                
                if (duplicate != null)
                    return;
                
                person.AddRelationship(relationship);
                person.Save();

                // Add the reverse relationship
                Relationship reverse = new Relationship ( relationship.Type.Reverse, person);
                // The other person gets the reverse entry and is saved separately, so both people
                // change in one click.
                relationship.To.AddRelationship(reverse);
                relationship.To.Save();                

                
                UpdateDisplay();
            }
        }

        /// <summary>
        /// Hands the selected relationship to RemoveRelationshipPair; only the selected person is
        /// saved here.
        /// </summary>
        private void rolloverCutRelationship_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();
            if (relationshipList.SelectedIndex == -1)
                return;
            Relationship relationship = (Relationship)relationshipList.SelectedItem;
            person.RemoveRelationshipPair(relationship);
            person.Save();
            UpdateDisplay();
        }

        /// <summary>
        /// Lets the user pick tags from the library-wide tag list, with this person's tags
        /// preselected.
        /// </summary>
        private void buttonAddTag_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();

            ChooseFilter form = new ChooseFilter();
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowNewButton();
            form.SetTagList(Library.TagList);
            form.SetSelected(person.Tags());

            if (form.ShowDialog() == DialogResult.OK)
            {
                // Clearing first means the person ends up with exactly the tags chosen in the
                // dialog, nothing kept from before.
                person.ClearTags();
                foreach (string tag in form.SelectedTags())
                    person.AddTag(tag);
                person.Save();
            }
            form.Dispose();
            UpdateDisplay();
        }
         
        /// <summary>
        /// Opens the LinkedIn browser for the selected person and refreshes afterwards, since the
        /// browser may have stored a URL.
        /// </summary>
        private void rolloverLinkedIn_Click(object sender, EventArgs e)
        {
            InfoBrowser form = new InfoBrowser(SocialNetType.LINKEDIN, Library.GetSelected());
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
            form.Dispose();
            UpdateDisplay();
           
        }

        private void rolloverFacebook_Click(object sender, EventArgs e)
        {
            InfoBrowser form = new InfoBrowser(SocialNetType.FACEBOOK, Library.GetSelected());
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
            form.Dispose();
            UpdateDisplay();
         
        }

        /// <summary>
        /// Copies the description box into curPerson without saving; curPerson must be set first.
        /// </summary>
        public void SaveChanges()
        {
            curPerson.Description = textDescription.Text;
        }

        /// <summary>
        /// Edits the four name parts of the selected person through the GetName dialog.
        /// </summary>
        private void butEditName_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();
            GetName form = new GetName();
            form.textFirstName.Text = person.FirstName;
            form.textLastName.Text = person.LastName;
            form.textNickname.Text = person.NickName;
            form.textMaidenName.Text = person.MaidenName;
            form.StartPosition = FormStartPosition.CenterParent;
            // Abort cancels; any other result continues to the duplicate-name check.
            if (form.ShowDialog() == DialogResult.Abort)
                return;
         
  
            // If changing the name, make sure there isn't a person with the same name in the library already
            if (person.FirstName != form.textFirstName.Text ||
                person.LastName != form.textLastName.Text)
            {
                // The check runs only when first or last name changes, so nickname or maiden name
                // edits never hit it.
                if (Library.NameExists(form.textFirstName.Text, form.textLastName.Text))
                {
                    MessageBox.Show("Person with this name already exists!");
                    return;
                }
            }

            // Make the changes
            Library.RenamePerson(form.textFirstName.Text, form.textLastName.Text, form.textNickname.Text, form.textMaidenName.Text);

            // RenamePerson receives only the four strings and no person; no Save is called here.
            UpdateDisplay();
         
        }

        /// <summary>
        /// Creates a custom field from the dialog's key and value text and saves it on the selected
        /// person.
        /// </summary>
        private void rolloverAddKeyValue_Click(object sender, EventArgs e)
        {
            GetKeyValue form = new GetKeyValue();
            form.StartPosition = FormStartPosition.CenterParent;
         
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.Abort)
                return;

            KeyValue kv = new KeyValue();
            kv.Key = form.Key;
            kv.Value = form.textValue.Text;
            Person person = Library.GetSelected();
            person.AddKeyValue(kv);
            person.Save();

            UpdateDisplay();
        }

        /// <summary>
        /// Edits the selected field object in place, prompting the user if nothing is selected.
        /// </summary>
        private void rolloverEditKeyValue_Click(object sender, EventArgs e)
        {            
            if (keyList.SelectedIndex == -1)
            {
                MessageBox.Show("First select a field to edit by clicking on it.");
                return;
            }

            KeyValue kv = (KeyValue)keyList.SelectedItem;

            GetKeyValue form = new GetKeyValue();
            form.SetDefault(kv);
          
            form.StartPosition = FormStartPosition.CenterParent;
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.Abort)
                return;

            // As with events, only Save follows the in-place change to the key and value.
            kv.Key = form.Key;
            kv.Value = form.textValue.Text;

            Person person = Library.GetSelected();
            
            person.Save();
            UpdateDisplay();
        }

        /// <summary>
        /// Removes the selected custom field, prompting if nothing is selected.
        /// </summary>
        private void rolloverCutKeyValue_Click(object sender, EventArgs e)
        {
           
            Person person = Library.GetSelected();
            if (keyList.SelectedIndex == -1)
            {
                MessageBox.Show("First select a field to delete by clicking on it.");
                return;
            }
            KeyValue kv = (KeyValue)keyList.SelectedItem;
            person.RemoveKeyValue(kv);
            person.Save();
            UpdateDisplay();
        }       

        private void butNextPic_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();
            
            
            // Wraps past the end: with 3 photos, index 2 becomes 3, which is reset to 0.
            curPhotoNum++;
            if (curPhotoNum >= person.NumPhotos())
                curPhotoNum = 0;
   
            UpdateDisplay();
        }

        private void butPrevPic_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();
            
            // Wraps below zero: with 3 photos, index 0 becomes -1, which is set to 2.
            curPhotoNum--;
            if (curPhotoNum < 0)
                curPhotoNum = person.NumPhotos() - 1;

            UpdateDisplay();
        }

        /// <summary>
        /// Picks a JPEG file, passes it to the Cropper for this person, then jumps to the last
        /// photo.
        /// </summary>
        private void buttonAddPhoto_Click(object sender, EventArgs e)
        {
            Person person = Library.GetSelected();
            if (person != null)
            {
                // Pick a file                
                OpenFileDialog diag = new OpenFileDialog();
                diag.Title = "Pick a photo for this person:";
                diag.DefaultExt = "*.jpg";
                diag.Filter = "Photos | *.jpg";
                DialogResult result = diag.ShowDialog();
                // Only Cancel stops; the Cropper is then given the chosen file name.
                if (result == DialogResult.Cancel)
                    return;

                Cropper form = new Cropper();
                form.StartPosition = FormStartPosition.CenterParent;
                form.SetPerson(person);
                form.SetImage(diag.FileName, ImageSourceType.FILE);
                // A picture the Cropper skips leaves it nothing to show, and it has closed (and so
                // disposed) itself.
                if (!form.IsDisposed)
                    form.ShowDialog();
                form.Dispose();
                
                // Bring us to this new pic
                curPhotoNum = person.NumPhotos() - 1;

                // The index was set to the last photo, so a photo the Cropper added is the one
                // shown.
                UpdateDisplay();
            }
        }

        /// <summary>
        /// Asks for confirmation with No as the default button, then removes the photo at the
        /// current index.
        /// </summary>
        private void butDeletePhoto_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("This will remove this photo.", "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                Person person = Library.GetSelected();
                // The index is left unchanged; UpdatePhotoDisplay brings it back to 0 if it now
                // points past the end.
                person.DeletePhoto(curPhotoNum);
                UpdateDisplay();
            }
        }    
        /// <summary>
        /// Opens the tree view seeded with the selected person; with no selection nothing opens.
        /// </summary>
        private void rolloverViewTree_Click(object sender, EventArgs e)
        {
            Person seed = Library.GetSelected();
            if (seed == null)
                return;
            TreeBrowser form = new TreeBrowser();           
            form.SetSeed(seed);
            form.ShowDialog();
            form.Dispose();
        }


        public void SetPersonChangeCallback()
        {
        }

        // Go to the selected person
        private void rolloverGo_Click(object sender, EventArgs e)
        {
            // SelectedItem is null with no selection, so the null check also covers that case.
            Relationship r = (Relationship)relationshipList.SelectedItem;
            if (r != null && personCallback != null)
                personCallback(r.To);
        }

        /// <summary>
        /// Passes curPerson to the scraper dialog and refreshes so any new photos appear.
        /// </summary>
        private void rolloverGrabFacebook_Click(object sender, EventArgs e)
        {
            PhotoScraper form = new PhotoScraper();
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog(curPerson);
            form.Dispose();
            UpdateDisplay();
        }

        private void rolloverGrabLinkedIn_Click(object sender, EventArgs e)
        {
            UpdateDisplay();
        }

        /// <summary>
        /// Replaces the selected relationship with the one built in the dialog, mirroring it on the
        /// target person.
        /// </summary>
        private void rolloverEditRelationship_Click(object sender, EventArgs e)
        {
            if (relationshipList.SelectedIndex == -1)
                return;

            Relationship rel = (Relationship)relationshipList.SelectedItem;
           
     
            GetRelationship form = new GetRelationship();
            form.SetRelationship(rel);          
            form.StartPosition = FormStartPosition.CenterParent;
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.Abort)
                return;

            Person person = Library.GetSelected();
            Relationship relationship = form.Get();
            if (relationship != null)
            {
                // The duplicate check runs before the original is removed, so a duplicate leaves
                // everything unchanged.
                Relationship duplicate = person.FindRelationship(relationship.Type, relationship.To);

                if (duplicate != null)
                    return;

                // Take out the original version
                person.RemoveRelationshipPair(rel);

                // Add in the new version
                person.AddRelationship(relationship);
                person.Save();

                // Add the reverse relationship
                Relationship reverse = new Relationship(relationship.Type.Reverse, person);
                relationship.To.AddRelationship(reverse);
                relationship.To.Save();


                UpdateDisplay();
            }

        }


        private void buttonAddKey_Click(object sender, EventArgs e)
        {

        }

        // Draws the "key:" in midnight blue and "value" in white
        void DrawKeyListHandler(object sender, DrawItemEventArgs e)
        {
            // DrawItem can fire with index -1 for an empty list, so there is no row to read.
            if (e.Index < 0)
                return;

            e.DrawBackground();
            e.DrawFocusRectangle();

            SizeF strSize = new SizeF();

            KeyValue kv = (KeyValue)keyList.Items[e.Index];
            string keyString = kv.Key + ":  ";
            strSize = e.Graphics.MeasureString(keyString, e.Font);


            // Key text is right-aligned to x = 125: a key 60 pixels wide is drawn from x = 65, and
            // the value starts at 125.
            e.Graphics.DrawString(keyString, e.Font, Brushes.MidnightBlue,
                       new PointF(125 - strSize.Width, e.Bounds.Y));

            e.Graphics.DrawString(kv.Value, e.Font, Brushes.White,
                  new PointF(125, e.Bounds.Y));

            return;
        }
        // Draws the "Relation:" in midnight blue and "Person" in white
        void DrawRelationshipListHandler(object sender, DrawItemEventArgs e)
        {
            // Here the background and focus box are drawn before the index check, unlike the key
            // list handler.
            e.DrawBackground();
            e.DrawFocusRectangle();

            if (e.Index < 0)
                return;

            

            SizeF strSize = new SizeF();
            Relationship relationship = (Relationship)relationshipList.Items[e.Index];

            // Right align the relationship and put on the left side
            string relationString = relationship.Type.ToString() + ":  ";
            strSize = e.Graphics.MeasureString(relationString, e.Font);
            string personString;
            // A relationship with no target person is drawn as "*unknown*".
            if (relationship.To == null)
                personString = "*unknown*";
            else
                personString = relationship.To.FullName;
            // Same layout as the key list but with the column at x = 90: a 40-pixel type label
            // starts at x = 50.
            e.Graphics.DrawString(relationString, e.Font, Brushes.MidnightBlue,
                       new PointF(90 - strSize.Width, e.Bounds.Y));

            // Put the person to the right
            e.Graphics.DrawString(personString, e.Font, Brushes.White,
                  new PointF(90, e.Bounds.Y));

            return;
        }

        /// <summary>
        /// Calls Reset on curPerson and redraws; no Save is called here.
        /// </summary>
        private void butReset_Click(object sender, EventArgs e)
        {
            curPerson.Reset();
            UpdateDisplay();
        }

        

    }
    }
