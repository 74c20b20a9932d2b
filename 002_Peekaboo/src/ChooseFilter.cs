using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Tag list with check boxes; ShowNewButton adds a box for typing a new tag. The caller
    /// reads SelectedTags on OK.
    /// </summary>
    public class ChooseFilter : OkAbortDialog
    {
        private CheckedListBox tagList;
        private TextBox textNewTag;
        private RolloverButton rolloverNewTag;

        public ChooseFilter()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            NewLabel("Tags:", 8, 8, 200);
            this.tagList = new CheckedListBox();
            this.tagList.BackColor = System.Drawing.Color.AliceBlue;
            this.tagList.CheckOnClick = true;
            this.tagList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tagList.Location = new System.Drawing.Point(8, 30);
            this.tagList.Size = new System.Drawing.Size(282, 220);
            this.tagList.Sorted = true;
            this.Controls.Add(this.tagList);
            this.textNewTag = NewTextBox(8, 260, 136);
            this.textNewTag.Hide();
            this.rolloverNewTag = NewButton("&New Tag", 154, 259);
            this.rolloverNewTag.Click += new System.EventHandler(this.rolloverNewTag_Click);
            this.rolloverNewTag.Hide();
            InitializeButtons(8, 294);
            this.ClientSize = new System.Drawing.Size(298, 328);
            this.Name = "ChooseFilter";
            this.Text = "Tags";
            this.ResumeLayout(false);
        }

        public void ShowNewButton()
        {
            textNewTag.Show();
            rolloverNewTag.Show();
        }

        public void SetTagList(Dictionary<string, Tag> tags)
        {
            Filter.FillTags(tagList, tags, null);
        }

        public void SetSelected(List<string> selected)
        {
            foreach (string tag in selected)
            {
                int index = tagList.Items.IndexOf(tag);
                if (index == -1)
                    index = tagList.Items.Add(tag);
                tagList.SetItemChecked(index, true);
            }
        }

        public List<string> SelectedTags()
        {
            List<string> tags = new List<string>();
            foreach (object tag in tagList.CheckedItems)
                tags.Add((string)tag);
            return tags;
        }

        private void rolloverNewTag_Click(object sender, EventArgs e)
        {
            string tag = textNewTag.Text.Trim();
            if (tag == "")
                return;
            int index = tagList.Items.IndexOf(tag);
            if (index == -1)
                index = tagList.Items.Add(tag);
            tagList.SetItemChecked(index, true);
            textNewTag.Text = "";
        }
    }
}
