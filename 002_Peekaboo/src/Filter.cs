using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// The library window's tag filter: one checkbox per tag in use. Ticking or clearing one sets
    /// the library's test filter to the ticked tags and tells the window.
    /// </summary>
    public class Filter : UserControl
    {
        private CheckedListBox tagList;
        private FilterChangedCallbackType _filterChanged;
        private bool _filling;

        public Filter()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.tagList = new CheckedListBox();
            this.SuspendLayout();
            // 
            // tagList
            // 
            this.tagList.BackColor = Color.RoyalBlue;
            this.tagList.BorderStyle = BorderStyle.None;
            this.tagList.CheckOnClick = true;
            this.tagList.Dock = DockStyle.Fill;
            this.tagList.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tagList.ForeColor = Color.Ivory;
            this.tagList.Name = "tagList";
            this.tagList.Sorted = true;
            this.tagList.ItemCheck += new ItemCheckEventHandler(this.tagList_ItemCheck);
            // 
            // Filter
            // 
            this.BackColor = Color.RoyalBlue;
            this.Controls.Add(this.tagList);
            this.Name = "Filter";
            this.Size = new Size(150, 137);
            this.ResumeLayout(false);
        }

        public void SetFilterChangeCallback(FilterChangedCallbackType callback)
        {
            _filterChanged = callback;
        }

        /// <summary>
        /// Refills the list from the library's tags, ticking those in the current test filter.
        /// The sort and display types are not needed to list the tags.
        /// </summary>
        public void UpdateDisplay(PerfType perfType, DisplayType displayType)
        {
            _filling = true;
            FillTags(tagList, Library.TagList, Library.GetTestFilters());
            _filling = false;
            // Mono does not repaint ticks set while the list is refilled.
            tagList.Invalidate();
        }

        /// <summary>
        /// Lists the tags in use (a tag nobody has any more stays in the library's list with no
        /// uses), ticking those named in ticked.
        /// </summary>
        public static void FillTags(CheckedListBox list, Dictionary<string, Tag> tags, List<string> ticked)
        {
            list.Items.Clear();
            foreach (Tag tag in tags.Values)
            {
                if (tag.NumUses > 0)
                    list.Items.Add(tag.Name, ticked != null && ticked.Contains(tag.Name));
            }
        }

        private void tagList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck comes before the box changes, and the window refills this list when told,
            // so the filter is read once the click is done.
            if (!_filling)
                BeginInvoke(new MethodInvoker(ApplyFilter));
        }

        private void ApplyFilter()
        {
            Library.ClearTestFilter();
            foreach (string tag in tagList.CheckedItems)
                Library.AddTestFilter(tag);
            if (_filterChanged != null)
                _filterChanged();
        }
    }
}
