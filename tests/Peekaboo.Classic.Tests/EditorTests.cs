using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Peekaboo;
using Xunit;

namespace Peekaboo.Classic.Tests
{
    public class EditorTests
    {
        // Runs one of a window's private event handlers, as a click would.
        static void Click(object window, string handler, params object[] args)
        {
            // GetMethod returns null for a renamed or missing handler, so the test fails with a
            // NullReferenceException. Invoke wraps an exception the handler throws in
            // TargetInvocationException.
            window.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, args);
        }

        [Fact]
        public void RelationshipIsWrittenOnBothPeopleAndSurvivesReload()
        {
            TestLibrary.Fresh();
            Person ann = Library.AddPerson("Ann", "Lee");
            Person cy = Library.AddPerson("Cy", "Park");
            Library.SetSelected(ann);
            EditPersonPanel panel = new EditPersonPanel();
            panel.UpdateDisplay();

            // Answers the modal GetRelationship once it is open: "Parent of" Cy, then OK.
            Timer answer = new Timer { Interval = 50 };
            // A WinForms Timer ticks only while a message loop runs. Here that is the modal
            // dialog's own loop, so the answer arrives while Click below is still blocked.
            answer.Tick += delegate
            {
                GetRelationship dialog = Application.OpenForms.OfType<GetRelationship>().FirstOrDefault();
                if (dialog == null)
                    return;
                // Stopped before acting, so a later tick cannot answer a second time.
                answer.Stop();
                dialog.SetRelationship(new Relationship(RType.FindByName("Parent of"), cy));
                dialog.Controls.OfType<Button>().Single(b => b.Text == "&OK").PerformClick();
            };
            answer.Start();
            Click(panel, "rolloverAddRelationship_Click", null, EventArgs.Empty);

            // The asserts read the reloaded people, so they check what was saved rather than the
            // objects still in memory.
            TestLibrary.Reload();
            Relationship there = Library.FindByGUID(ann.MyGuid).Relationships().Single();
            Relationship back = Library.FindByGUID(cy.MyGuid).Relationships().Single();
            Assert.Equal("Parent of", there.Type.Name);
            Assert.Same(Library.FindByGUID(cy.MyGuid), there.To);
            // Only "Parent of" was chosen, yet Cy also gets the reverse "Child of" link back to
            // Ann.
            Assert.Equal("Child of", back.Type.Name);
            Assert.Same(Library.FindByGUID(ann.MyGuid), back.To);
        }

        [Fact]
        public void ClosingTheNameDialogWithItsCloseBoxAddsNobody()
        {
            TestLibrary.Fresh();
            ViewLibrary window = new ViewLibrary();

            // Closes GetName as its close box does (no button pressed), and any editor that opens.
            Timer answer = new Timer { Interval = 50 };
            // This timer is not stopped inside the tick, so it also closes an editor that opens
            // after GetName.
            answer.Tick += delegate
            {
                // The list is copied first, because closing a form changes OpenForms during the
                // loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A first name is typed before closing, so an empty name cannot be the reason
                    // nobody is added.
                    if (form is GetName)
                        ((GetName)form).textFirstName.Text = "Ann";
                    if (form is GetName || form is EditPerson)
                        form.Close();
                }
            };
            answer.Start();
            Click(window, "butNew_Click", null, EventArgs.Empty);
            // Stopped only after Click returns, so it ran for as long as any dialog could open.
            answer.Stop();

            Assert.Equal(0, Library.LibrarySize());
        }

        [Fact]
        public void CroppedPhotoIsScaledAndAddedToThePerson()
        {
            TestLibrary.Fresh();
            Person ann = Library.AddPerson("Ann", "Lee");
            // 200x300, blue on the left, red on the right.
            string source = Path.Combine(Path.GetTempPath(), "peekaboo-crop-test.jpg");
            using (Bitmap bmp = new Bitmap(200, 300))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Red, 100, 0, 100, 300);
                }
                bmp.Save(source, System.Drawing.Imaging.ImageFormat.Jpeg);
            }

            Cropper cropper = new Cropper();
            cropper.SetPerson(ann);
            cropper.SetImage(source, ImageSourceType.FILE);
            // A drag over the red half of the shown image (shown 396 wide from 92 pixels in, so the
            // red half starts at 290); a crop taken from the wrong place would come out blue.
            Click(cropper, "picture_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 300, 10, 0));
            // The drag runs from x 300 to 385. That lies inside 290 to 488 (92 + 396), where the
            // red half is shown.
            Click(cropper, "picture_Move", null, new MouseEventArgs(MouseButtons.Left, 0, 385, 200, 0));
            Click(cropper, "picture_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, 385, 200, 0));
            Click(cropper, "rolloverAccept_Click", null, EventArgs.Empty);

            TestLibrary.Reload();
            Person loaded = Library.FindByGUID(ann.MyGuid);
            Assert.Equal(1, loaded.NumPhotos());
            using (Bitmap photo = loaded.GetPhoto(0))
            {
                // Scaled to the Cropper's preview box, and cut from the red half only.
                PictureBox preview = (PictureBox)typeof(Cropper).GetField("pictureCropped", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cropper);
                // The saved photo is the preview box's size, not the size of the dragged
                // rectangle.
                Assert.Equal(preview.Size, photo.Size);
                Color middle = photo.GetPixel(photo.Width / 2, photo.Height / 2);
                // JPEG is lossy, so the pixel is checked against thresholds rather than pure red.
                Assert.True(middle.R > 200 && middle.B < 60, middle.ToString());
            }
        }

        [Fact]
        public void WebPicturesThatFailEndTheCropper()
        {
            TestLibrary.Fresh();
            Cropper cropper = new Cropper();
            cropper.SetPerson(Library.AddPerson("Ann", "Lee"));
            // Nothing listens on port 1, so both downloads fail; after the second the queue is empty.
            var queue = new System.Collections.Generic.Queue<string>(new[] { "http://127.0.0.1:1/a.jpg", "http://127.0.0.1:1/b.jpg" });

            // The assert follows straight after, so both failed downloads and the disposal happen
            // within this call.
            cropper.SetImageQueue(queue, ImageSourceType.WEB);

            Assert.True(cropper.IsDisposed);
        }

        [Fact]
        public void CustomFieldsPaintWhenEmptyAndShowADifferenceFromTheComparedPerson()
        {
            TestLibrary.Fresh();
            Person ann = Library.AddPerson("Ann", "Lee");
            ann.AddKeyValue(new KeyValue("Employer", "Acme"));
            PersonReview review = new PersonReview();
            ListBox fields = (ListBox)typeof(PersonReview).GetField("keyValueList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(review);
            using (Bitmap bmp = new Bitmap(200, 20))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The empty list paints with no item.
                Click(review, "DrawKeyListHandler", fields, new DrawItemEventArgs(g, fields.Font, new Rectangle(0, 0, 200, 20), -1, DrawItemState.None, fields.ForeColor, fields.BackColor));

                // Compared with someone who has no custom fields, one blink turns the field's
                // value LightSalmon.
                review.SetPerson(ann);
                review.SetComparePerson(Library.AddPerson("Bob", "Stone"));
                // One tick of the blink timer is what switches on the difference colour.
                Click(review, "timer1_Tick", null, EventArgs.Empty);
                Click(review, "DrawKeyListHandler", fields, new DrawItemEventArgs(g, fields.Font, new Rectangle(0, 0, 200, 20), 0, DrawItemState.None, fields.ForeColor, fields.BackColor));
                bool salmon = false;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        // LightSalmon is 255,160,122. White and black both fail this test, so any
                        // hit is the salmon text.
                        salmon |= c.R > 200 && c.B < 180;
                    }
                Assert.True(salmon);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PickingAPhotoTheCropperSkipsLeavesTheEditorOpen(bool noPicture)
        {
            TestLibrary.Fresh();
            Library.SetSelected(Library.AddPerson("Ann", "Lee"));
            EditPersonPanel panel = new EditPersonPanel();
            panel.UpdateDisplay();
            // 30 pixels wide, under the Cropper's 50, or no picture at all, so the Cropper skips it
            // and has nothing left.
            string source = Path.Combine(Path.GetTempPath(), "peekaboo-skipped.jpg");
            // The file keeps a .jpg name even when it holds only text.
            if (noPicture)
                File.WriteAllText(source, "not a picture");
            else
                using (Bitmap bmp = new Bitmap(30, 30))
                    bmp.Save(source, System.Drawing.Imaging.ImageFormat.Jpeg);

            // Answers the file dialog with that file once it is open.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => Descendants(f).Any(c => c is Button && c.Text == "Open"));
                if (dialog == null)
                    return;
                answer.Stop();
                // The visible editable drop-down is the file name box. Setting its text and
                // pressing Open picks that file.
                Descendants(dialog).OfType<ComboBox>().First(c => c.Visible && c.DropDownStyle == ComboBoxStyle.DropDown).Text = source;
                Descendants(dialog).OfType<Button>().First(b => b.Text == "Open").PerformClick();
            };
            answer.Start();
            // This blocks until the file dialog and anything it leads to have closed.
            Click(panel, "buttonAddPhoto_Click", null, EventArgs.Empty);

            Assert.Equal(0, Library.GetSelected().NumPhotos());
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                // Depth first: each control comes before its own children.
                foreach (Control grandchild in Descendants(child))
                    yield return grandchild;
            }
        }

        [Fact]
        public void CsvImportReadsQuotedFieldsAndShortRows()
        {
            string file = Path.Combine(Path.GetTempPath(), "peekaboo-contacts.csv");
            // Row two has a quoted comma, doubled quotes and a line break inside quotes. Row three
            // stops after two cells.
            File.WriteAllText(file,
                "First Name,Last Name,Company,Job Title\r\n" +
                "Ann,Lee,\"Acme, Inc.\",\"Head of \"\"R&D\"\"\r\nEurope\"\r\n" +
                "Bob,Stone\r\n");

            var people = Library.GetPeopleFromCSV(file);

            // The line break inside quotes does not start a new row, so there are exactly two
            // people.
            Assert.Equal(new[] { "Ann Lee", "Bob Stone" }, people.Select(p => p.FullName));
            Assert.Equal("Acme, Inc.", people[0].GetKeyValueString("Employer"));
            Assert.Equal("Head of \"R&D\"\r\nEurope", people[0].GetKeyValueString("Position"));
            // The short row's missing cells read as empty, so Bob gets no employer.
            Assert.Null(people[1].GetKeyValue("Employer"));
        }
    }
}
