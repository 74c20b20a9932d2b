using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Learning progress for one quiz type over time: each saved snapshot's familiarity bins are
    /// stacked as stepped bands, best known at the bottom, never presented (grey) on top.
    /// </summary>
    public class ProgressGraph : Form
    {
        private Panel graphPanel;
        private RadioButton radioPhoto;
        private RadioButton radioName;
        private RadioButton radioDesc;
        private Label labelFirstDate;
        private Label labelMidDate;
        private Label labelLastDate;
        private Label labelStats;
        private RolloverButton rolloverClose;

        private PerfType _perfType = PerfType.PHOTO;

        public ProgressGraph()
        {
            InitializeComponent();
            UpdateDisplay();
        }

        private void InitializeComponent()
        {
            this.graphPanel = new Panel();
            this.radioPhoto = NewRadio("Photo", 8);
            this.radioName = NewRadio("Name", 128);
            this.radioDesc = NewRadio("Description", 248);
            this.labelFirstDate = NewLabel(8, 336, ContentAlignment.TopLeft);
            this.labelMidDate = NewLabel(220, 336, ContentAlignment.TopCenter);
            this.labelLastDate = NewLabel(440, 336, ContentAlignment.TopRight);
            this.labelStats = NewLabel(8, 364, ContentAlignment.TopLeft);
            this.labelStats.Size = new System.Drawing.Size(500, 20);
            this.rolloverClose = OkAbortDialog.MakeButton("&Close", 622, 362, 136);
            this.rolloverClose.Click += new System.EventHandler(this.rolloverClose_Click);
            this.SuspendLayout();
            // 
            // graphPanel
            // 
            this.graphPanel.BackColor = System.Drawing.Color.MidnightBlue;
            this.graphPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.graphPanel.Location = new System.Drawing.Point(8, 34);
            this.graphPanel.Name = "graphPanel";
            this.graphPanel.Size = new System.Drawing.Size(750, 300);
            this.graphPanel.Paint += new PaintEventHandler(this.graphPanel_Paint);
            // 
            // ProgressGraph
            // 
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(766, 394);
            this.Controls.Add(this.graphPanel);
            this.Controls.Add(this.radioPhoto);
            this.Controls.Add(this.radioName);
            this.Controls.Add(this.radioDesc);
            this.Controls.Add(this.labelFirstDate);
            this.Controls.Add(this.labelMidDate);
            this.Controls.Add(this.labelLastDate);
            this.Controls.Add(this.labelStats);
            this.Controls.Add(this.rolloverClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ProgressGraph";
            this.ShowInTaskbar = false;
            this.Text = "Learning Progress";
            this.radioPhoto.Checked = true;
            this.ResumeLayout(false);
        }

        private RadioButton NewRadio(string text, int x)
        {
            RadioButton radio = new RadioButton();
            radio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            radio.ForeColor = System.Drawing.Color.Yellow;
            radio.Location = new System.Drawing.Point(x, 6);
            radio.Size = new System.Drawing.Size(120, 24);
            radio.Text = text;
            radio.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            return radio;
        }

        private Label NewLabel(int x, int y, ContentAlignment align)
        {
            Label label = new Label();
            label.ForeColor = System.Drawing.Color.Ivory;
            label.Location = new System.Drawing.Point(x, y);
            label.Size = new System.Drawing.Size(250, 20);
            label.TextAlign = align;
            return label;
        }

        private void UpdateDisplay()
        {
            LibrarySnapshot history = LibrarySnapshot.Get(_perfType);
            if (history == null || history.Snapshots == null || history.Snapshots.Count == 0)
            {
                labelFirstDate.Text = labelMidDate.Text = labelLastDate.Text = "";
                labelStats.Text = "No progress recorded yet.";
            }
            else
            {
                labelFirstDate.Text = history.FirstDate.ToShortDateString();
                labelMidDate.Text = history.MidDate.ToShortDateString();
                labelLastDate.Text = history.LastDate.ToShortDateString();
                labelStats.Text = "Trials: " + history.TotalTrials + "    Time spent: " +
                    TimeSpan.FromMilliseconds(history.TotalDuration).ToString(@"h\:mm\:ss");
            }
            graphPanel.Invalidate();
        }

        // One band per bin: bins 19 (best known) down to 0 from the bottom, then bin 20 (never
        // presented). Each snapshot starts a step at its date's place on the time axis, which
        // lasts until the next one.
        private List<GraphLayer> BuildLayers(LibrarySnapshot history, int width, int height)
        {
            int[] order = new int[LibrarySnapshot.numBins];
            for (int i = 0; i < LibrarySnapshot.numBins - 1; i++)
                order[i] = LibrarySnapshot.numBins - 2 - i;
            order[LibrarySnapshot.numBins - 1] = LibrarySnapshot.numBins - 1;

            List<GraphLayer> layers = new List<GraphLayer>();
            foreach (int bin in order)
            {
                GraphLayer layer = new GraphLayer();
                layer.height = height;
                layer.SetColor(bin == LibrarySnapshot.numBins - 1 ? Color.Gray : Library.GetFamiliarityColor(bin * 5));
                layers.Add(layer);
            }

            // Time runs over nine tenths of the width, so the last snapshot's step still shows.
            double ticks = history.TotalTicks;
            double count = Math.Max(1, history.TotalCount);
            foreach (Snapshot s in history.Snapshots)
            {
                int offset = ticks == 0 ? 0 : (int)((s.date.Ticks - history.FirstTick) * width * 0.9 / ticks);
                int bottom = 0;
                for (int i = 0; i < order.Length; i++)
                {
                    int top = bottom + (int)(s.bins[order[i]] * height / count);
                    layers[i].AddStep(offset, bottom, top);
                    bottom = top;
                }
            }
            return layers;
        }

        private void graphPanel_Paint(object sender, PaintEventArgs e)
        {
            LibrarySnapshot history = LibrarySnapshot.Get(_perfType);
            if (history == null || history.Snapshots == null || history.Snapshots.Count == 0)
                return;

            int width = graphPanel.ClientSize.Width;
            foreach (GraphLayer layer in BuildLayers(history, width, graphPanel.ClientSize.Height))
            {
                using (Brush brush = new SolidBrush(layer.color))
                {
                    for (int j = 0; j < layer.offsets.Count; j++)
                    {
                        // A step lasts until the next snapshot; the last one runs to the edge.
                        int end = j + 1 < layer.offsets.Count ? layer.offsets[j + 1] : width;
                        e.Graphics.FillRectangle(brush, layer.offsets[j], layer.tops[j],
                            end - layer.offsets[j], layer.bottoms[j] - layer.tops[j]);
                    }
                }
            }
        }

        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            if (!((RadioButton)sender).Checked)
                return;
            if (sender == radioPhoto) _perfType = PerfType.PHOTO;
            else if (sender == radioName) _perfType = PerfType.NAME;
            else _perfType = PerfType.DESC;
            UpdateDisplay();
        }

        private void rolloverClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
