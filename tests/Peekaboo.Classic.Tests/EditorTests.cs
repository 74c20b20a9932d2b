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
            answer.Tick += delegate
            {
                GetRelationship dialog = Application.OpenForms.OfType<GetRelationship>().FirstOrDefault();
                if (dialog == null)
                    return;
                answer.Stop();
                dialog.SetRelationship(new Relationship(RType.FindByName("Parent of"), cy));
                dialog.Controls.OfType<Button>().Single(b => b.Text == "&OK").PerformClick();
            };
            answer.Start();
            Click(panel, "rolloverAddRelationship_Click", null, EventArgs.Empty);

            TestLibrary.Reload();
            Relationship there = Library.FindByGUID(ann.MyGuid).Relationships().Single();
            Relationship back = Library.FindByGUID(cy.MyGuid).Relationships().Single();
            Assert.Equal("Parent of", there.Type.Name);
            Assert.Same(Library.FindByGUID(cy.MyGuid), there.To);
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
            answer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form is GetName)
                        ((GetName)form).textFirstName.Text = "Ann";
                    if (form is GetName || form is EditPerson)
                        form.Close();
                }
            };
            answer.Start();
            Click(window, "butNew_Click", null, EventArgs.Empty);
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
                Assert.Equal(preview.Size, photo.Size);
                Color middle = photo.GetPixel(photo.Width / 2, photo.Height / 2);
                Assert.True(middle.R > 200 && middle.B < 60, middle.ToString());
            }
        }

        [Fact]
        public void CsvImportReadsQuotedFieldsAndShortRows()
        {
            string file = Path.Combine(Path.GetTempPath(), "peekaboo-contacts.csv");
            File.WriteAllText(file,
                "First Name,Last Name,Company,Job Title\r\n" +
                "Ann,Lee,\"Acme, Inc.\",\"Head of \"\"R&D\"\"\r\nEurope\"\r\n" +
                "Bob,Stone\r\n");

            var people = Library.GetPeopleFromCSV(file);

            Assert.Equal(new[] { "Ann Lee", "Bob Stone" }, people.Select(p => p.FullName));
            Assert.Equal("Acme, Inc.", people[0].GetKeyValueString("Employer"));
            Assert.Equal("Head of \"R&D\"\r\nEurope", people[0].GetKeyValueString("Position"));
            // The short row's missing cells read as empty, so Bob gets no employer.
            Assert.Null(people[1].GetKeyValue("Employer"));
        }
    }
}
