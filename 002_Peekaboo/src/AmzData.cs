using System.Collections.Generic;
using System.Xml;

namespace Peekaboo
{
    /// <summary>
    /// One person as AmzExtractor read them from the employer's phonebook; saved inside an
    /// AmzPerson element of TEMP\amzextracteddata.pbd.
    /// </summary>
    public class AmzData
    {
        public string _firstName = "";
        public string _lastName = "";
        public string _title = "";
        public string _department = "";
        public string _bossName = "";
        public List<string> _employeeNames = new List<string>();

        public void Load(XmlNode node)
        {
            _firstName = Text(node, "FirstName");
            _lastName = Text(node, "LastName");
            _title = Text(node, "Title");
            _department = Text(node, "Department");
            _bossName = Text(node, "Boss");
            // The merge walks this list, so it is never left null.
            _employeeNames = new List<string>();
            foreach (XmlNode empNode in node.SelectNodes("Employee"))
                _employeeNames.Add(empNode.InnerText);
        }

        public void Save(XmlTextWriter xmlWriter)
        {
            xmlWriter.WriteElementString("FirstName", _firstName);
            xmlWriter.WriteElementString("LastName", _lastName);
            xmlWriter.WriteElementString("Title", _title);
            xmlWriter.WriteElementString("Department", _department);
            xmlWriter.WriteElementString("Boss", _bossName);
            if (_employeeNames != null)
                foreach (string name in _employeeNames)
                    xmlWriter.WriteElementString("Employee", name);
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode xn = node.SelectSingleNode(name);
            return xn == null ? "" : xn.InnerText;
        }
    }
}
