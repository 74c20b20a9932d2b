/*
 * A dialog for an event's text, location and date; after OK the caller reads the two public text
 * boxes and the Date property.
 */
using System;
using System.Windows.Forms;

namespace Peekaboo
{
    /// <summary>
    /// Asks for an event: what happened, where and when.
    /// </summary>
    public class GetEvent : OkAbortDialog
    {
        public TextBox textEvent;
        public TextBox textLocation;
        private DateTimePicker datePicker;

        public GetEvent()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            NewLabel("Event:", 8, 11, 100);
            this.textEvent = NewTextBox(110, 8, 310);
            NewLabel("Location:", 8, 41, 100);
            this.textLocation = NewTextBox(110, 38, 310);
            NewLabel("Date:", 8, 71, 100);
            this.datePicker = new DateTimePicker();
            this.datePicker.Format = DateTimePickerFormat.Short;
            this.datePicker.Location = new System.Drawing.Point(110, 68);
            this.datePicker.Size = new System.Drawing.Size(150, 22);
            this.Controls.Add(this.datePicker);
            InitializeButtons(110, 104);
            this.ClientSize = new System.Drawing.Size(432, 138);
            this.Name = "GetEvent";
            this.Text = "Event";
            this.ResumeLayout(false);
        }

        public DateTime Date
        {
            // The time of day is dropped, so a picker value of 3 March 14:20 reads back as 3 March
            // 00:00.
            get { return datePicker.Value.Date; }
            set
            {
                // The picker refuses dates outside its range, such as an unset DateTime.MinValue.
                if (value >= datePicker.MinDate && value <= datePicker.MaxDate)
                    datePicker.Value = value;
            }
        }
    }
}
