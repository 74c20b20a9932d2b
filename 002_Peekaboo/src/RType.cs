/*
 * Lazily builds one shared list of named relationship types, each linked to its reverse. A paired
 * name becomes two objects pointing at each other, while a name with no partner points at itself.
 * FindByName looks up entries in that list by name.
 */
using System.Collections.Generic;

namespace Peekaboo
{
    public class RType
    {
        /// <summary>
        /// Stays null until the first RTypes call fills it; every later call returns this same
        /// list.
        /// </summary>
        private static List<RType> _rTypes;

        private string _name;
        private RType _reverseRel = null;


        public string Name
        {
            get
            {
                return _name;
            }
        }

        public RType Reverse
        {
            get
            {
                return _reverseRel;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public static List<RType> RTypes()
        {
            if (_rTypes != null)
            {
                return _rTypes;
            }
            _rTypes = new List<RType>();
            // An empty second name marks a symmetric relation, so "Married to" becomes its own
            // Reverse.
            AddRType("Married to", "");
            AddRType("Child of", "Parent of");
            AddRType("Stepchild of", "Stepparent of");
            AddRType("Grandparent of", "Grandchild of");
            AddRType("Divorced from", "");
            AddRType("Dating", "");
            AddRType("Once dated", "");
            AddRType("Works for", "Boss of");
            AddRType("Worked for", "Former boss of");
            AddRType("Lives with", "");
            AddRType("Lived with", "");
            AddRType("Sibling of", "");
            AddRType("Step Sibling of", "");
            AddRType("PM by", "PM of");
            return _rTypes;
        }

        private static void AddRType(string inName, string outName)
        {
            if (outName == "")
            {
                RType selfReverse = new RType();
                selfReverse._name = inName;
                // Pointing at itself means Reverse is never null for types built here, even when
                // there is no separate partner name.
                selfReverse._reverseRel = selfReverse;
                _rTypes.Add(selfReverse);
                return;
            }
            RType inType = new RType();
            inType._name = inName;
            RType outType = new RType();
            outType._name = outName;
            // Each side of the pair points at the other, so "Child of" reverses to "Parent of" and
            // "Parent of" reverses back to "Child of".
            inType._reverseRel = outType;
            outType._reverseRel = inType;
            _rTypes.Add(inType);
            _rTypes.Add(outType);
        }

        /// <summary>
        /// Goes through RTypes, so a lookup also builds the list on first use. The comparison is
        /// exact and case-sensitive, and null is returned if no type has that name.
        /// </summary>
        public static RType FindByName(string typeName)
        {
            foreach (RType t in RTypes())
            {
                if (t._name == typeName)
                {
                    return t;
                }
            }
            return null;
        }
    }
}
