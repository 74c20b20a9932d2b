/*
 * Holds one event's date, description and location, loading them from child elements of an XML
 * node and saving them as element strings. It also formats the event as a display line and orders
 * events by date.
 */
using System;
using System.Xml;

namespace Peekaboo
{
	public class PEvent
	{
		public DateTime Date { get; set; }
		public string Description { get; set; }
		public string Location { get; set; }

		/// <summary>
		/// A missing child element leaves the matching property unchanged; a Date element that does
		/// not parse makes DateTime.Parse throw.
		/// </summary>
		public void Load(XmlNode node)
		{
			XmlNode xn;
			xn = node.SelectSingleNode("Date");
			if (xn != null)
				this.Date = DateTime.Parse(xn.InnerText);
			xn = node.SelectSingleNode("Description");
			if (xn != null)
				this.Description = xn.InnerText;
			xn = node.SelectSingleNode("Location");
			if (xn != null)
				this.Location = xn.InnerText;
		}

		public void Save(XmlTextWriter xmlWriter)
		{
			
			xmlWriter.WriteElementString("Date", Date.ToString());
			xmlWriter.WriteElementString("Description", Description ?? "");
			xmlWriter.WriteElementString("Location", Location ?? "");
		}

		private string DateString()
		{
			// Month and day are zero-padded, so month 3 and day 5 become "03/05".
			string monthString = Date.Month.ToString();
			if (monthString.Length < 2) monthString = "0" + monthString;
			string dayString = Date.Day.ToString();
			if (dayString.Length < 2) dayString = "0" + dayString;
			string yearString = Date.Year.ToString();
			return monthString + "/" + dayString + "/" + yearString;
		}

		public override string ToString()
		{
			string retval = this.DateString() + " " + Description;
			if (!string.IsNullOrEmpty(Location)) retval += " (" + Location + ")";
			int addSpace = 10 - retval.Length;
			for (int x = 0; x < addSpace; x++)
				retval = " " + retval;
			return retval;
		}

		public int Compare(object x, object y)
		{
			// Later dates sort first: -1 when x is later, 1 when y is later. A null ranks ahead of
			// any event.
			if (x == null || (y != null && ((PEvent)x).Date > ((PEvent)y).Date))
				return -1;
			if (y == null || ((PEvent)y).Date > ((PEvent)x).Date)
				return 1;

			return 0;
		}
		public int CompareTo(object obj)
		{
			// Passing anything but a PEvent makes the casts in Compare throw.
			return this.Compare(this, obj);
		}
	}
}
