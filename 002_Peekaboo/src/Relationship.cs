using System;
using System.Xml;

namespace Peekaboo
{
    /// <summary>
    /// A typed link to another person. The target is stored by GUID and found in the library when
    /// first read, because people load one at a time and the target may not be loaded yet.
    /// </summary>
    public class Relationship : IComparable
    {
        public RType Type { get; set; }
        string _toGuid;
        Person _to;

        public Relationship()
        {
        }

        public Relationship(RType type, Person to)
        {
            Type = type;
            To = to;
        }

        public Person To
        {
            get
            {
                if (_to == null && _toGuid != null)
                    _to = Library.FindByGUID(_toGuid);
                return _to;
            }
            set
            {
                _to = value;
                _toGuid = (value == null) ? null : value.MyGuid;
            }
        }

        public void Load(XmlNode node)
        {
            XmlNode xn = node.SelectSingleNode("Type");
            if (xn != null)
                Type = RType.FindByName(xn.InnerText);
            xn = node.SelectSingleNode("To");
            if (xn != null)
                _toGuid = xn.InnerText;
        }

        public void Save(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteElementString("Type", Type.Name);
            xmlWriter.WriteElementString("To", _toGuid);
        }

        public override string ToString()
        {
            Person to = To;
            return Type.Name + " " + ((to == null) ? "*unknown*" : to.FullName);
        }

        // Sorted by the shown text, so a person's list reads by type, then name.
        public int CompareTo(object obj)
        {
            return String.Compare(ToString(), obj.ToString(), StringComparison.Ordinal);
        }
    }
}
