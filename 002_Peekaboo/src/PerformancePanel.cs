/*
 * A panel of seven caption and value label rows, one per statistic. UpdateDisplay fills the values
 * from a Person for one quiz type, and ShowLabels reveals the captions, which start hidden.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// One column of the person editor's quiz statistics (photo, name or description). The row
    /// captions are shown only on the first column, which sits left of the other two.
    /// </summary>
    public class PerformancePanel : UserControl
    {
        static readonly string[] _captions = { "Best Time:", "Avg Time:", "Times Quizzed:",
            "Last Quizzed:", "Familiarity:", "Rank:", "Frequency:" };
        /// <summary>
        /// Both arrays are indexed in step with _captions, so row i's value label sits beside
        /// caption i.
        /// </summary>
        private Label[] _captionLabels = new Label[_captions.Length];
        private Label[] _valueLabels = new Label[_captions.Length];

        public PerformancePanel()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            Font font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            for (int i = 0; i < _captions.Length; i++)
            {
                _captionLabels[i] = new Label();
                _captionLabels[i].Font = font;
                _captionLabels[i].ForeColor = Color.Ivory;
                _captionLabels[i].Location = new Point(14, 4 + i * 15);
                _captionLabels[i].Size = new Size(90, 14);
                _captionLabels[i].Text = _captions[i];
                _captionLabels[i].TextAlign = ContentAlignment.MiddleRight;
                _captionLabels[i].Visible = false;
                _valueLabels[i] = new Label();
                _valueLabels[i].Font = font;
                _valueLabels[i].ForeColor = Color.Ivory;
                _valueLabels[i].Location = new Point(106, 4 + i * 15);
                _valueLabels[i].Size = new Size(100, 14);
                _valueLabels[i].TextAlign = ContentAlignment.MiddleCenter;
                this.Controls.Add(_captionLabels[i]);
                this.Controls.Add(_valueLabels[i]);
            }
            this.BackColor = Color.RoyalBlue;
            this.Name = "PerformancePanel";
            this.Size = new Size(220, 137);
            this.ResumeLayout(false);
        }

        public void ShowLabels()
        {
            foreach (Label label in _captionLabels)
                label.Show();
        }

        public void UpdateDisplay(Person person, PerfType perfType)
        {
            // An untested person shows an average of 0 rather than whatever AvgTime holds before
            // any result.
            bool tested = person.NumPresentations(perfType) > 0;
            _valueLabels[0].Text = EditPersonPanel.TimeToString(person.BestTime(perfType));
            _valueLabels[1].Text = EditPersonPanel.TimeToString(tested ? person.AvgTime(perfType) : 0);
            _valueLabels[2].Text = person.NumPresentationsString(perfType);
            _valueLabels[3].Text = person.LastQuizzed(perfType);
            // The colour ramp takes 0..100 only.
            int familiarity = System.Math.Max(0, System.Math.Min(100, person.Familiarity(perfType)));
            _valueLabels[4].Text = familiarity.ToString() + "%";
            _valueLabels[4].ForeColor = Library.GetFamiliarityColor(familiarity);
            // Rank is zero-based but shown from 1, so rank 0 displays as 1.
            _valueLabels[5].Text = (person.Rank(perfType) + 1).ToString();
            _valueLabels[6].Text = person.FrequencyString(perfType);
        }
    }
}
