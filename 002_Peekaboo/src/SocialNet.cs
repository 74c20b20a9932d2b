/*
 * Holds one social network entry, made of a network type, a URL and a profile ID, and moves it to
 * and from XML child elements. Save writes the same element names that Load reads, so a saved
 * entry reloads with the same values.
 */
namespace Peekaboo
{
   using System;
   using System.Xml;
   using System.Windows.Forms;
   using System.Resources;

   class SocialNet
   {
      public string URL { get; set; }
      public string profileID { get; set; }
      public SocialNetType netType { get; set; }

      public void Load(XmlNode node)
      {
         // A missing child element leaves that property at its current value rather than clearing
         // it.
         XmlNode netNode = node.SelectSingleNode("NetType");
         if ( netNode != null )
         {
            // Enum.Parse throws if the text is not a SocialNetType name, and the match is
            // case-sensitive.
            netType = (SocialNetType) System.Enum.Parse(typeof(SocialNetType), netNode.InnerText);
         }

         netNode = node.SelectSingleNode("URL");
         if (netNode != null)
         {
            URL = netNode.InnerText;
         }

         netNode = node.SelectSingleNode("ProfileID");
         if (netNode != null)
         {
            profileID = netNode.InnerText;
         }

      }

      // Save ******************************************

      public void Save(XmlTextWriter xmlWriter)
      {
         xmlWriter.WriteElementString("NetType", netType.ToString());
         xmlWriter.WriteElementString("URL", URL);
         xmlWriter.WriteElementString("ProfileID", profileID);
      }
   }
}
