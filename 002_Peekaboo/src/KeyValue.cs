using System.Xml;

namespace Peekaboo
{
    /// <summary>
    /// A named field of a person, e.g. "Email" and its value. Key stays null when the XML has no
    /// Key element, so Person.Load can drop such entries.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public KeyValue()
        {
        }

        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public void Load(XmlNode node)
        {
            XmlNode xn = node.SelectSingleNode("Key");
            if (xn != null)
                Key = xn.InnerText;
            xn = node.SelectSingleNode("Value");
            if (xn != null)
                Value = xn.InnerText;
        }

        public void Save(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteElementString("Key", Key);
            xmlWriter.WriteElementString("Value", Value);
        }

        public override string ToString()
        {
            return Key + ": " + Value;
        }

        // Equal on key and value, so an unchanged field compares equal between two people.
        public override bool Equals(object obj)
        {
            KeyValue other = obj as KeyValue;
            return other != null && other.Key == Key && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
