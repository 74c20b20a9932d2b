/*
 * Derives a 20-letter registration code from the machine's hardware UUID and checks a saved or
 * typed code against it. GetRegisterFromPC shifts eight UUID characters by one, hashes them with
 * SHA-1 and maps the hash to uppercase letters. GetRegisterFromUser and SaveUserRegistry read and
 * write the user's code as the regid element of reg.pbr. Both checks fail when no UUID can be
 * read.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Management;
using System.Security.Cryptography;

namespace Peekaboo
{
	class Register
	{
		/// <summary>
		/// 'Z' and '9' stay put, so they never become '[' or ':'.
		/// </summary>
		static char MungeUp(char myChar)
		{
			if (myChar == 'Z')
				return 'Z';
			else if (myChar == '9')
				return '9';
			return (char)(myChar + 1);
		}

		/// <summary>
		/// 'A' and '1' stay put, but other characters still move, e.g. '0' becomes '/'.
		/// </summary>
		static char MungeDown(char myChar)
		{
			if (myChar == 'A')
				return 'A';
			else if (myChar == '1')
				return '1';
			return (char)(myChar - 1);
		}

		public static string MungeGUID(string guid)
		{
			// Index 19 is the highest read. GetRegisterFromPC checks the length first, so its
			// callers never get this text.
			if (guid.Length < 20)
				return "Invalid Entry";
			StringBuilder myStr = new StringBuilder("");
			// The eight positions and their shift directions fix the code. Changing any of them
			// changes every code already issued.
			myStr.Append(MungeUp(guid[0]));
			myStr.Append(MungeDown(guid[6]));
			myStr.Append(MungeUp(guid[19]));
			myStr.Append(MungeDown(guid[3]));
			myStr.Append(MungeUp(guid[5]));
			myStr.Append(MungeUp(guid[9]));
			myStr.Append(MungeDown(guid[14]));
			myStr.Append(MungeDown(guid[15]));

			string data = myStr.ToString();
			byte[] byteData = StrToByteArray(data);
			SHA1 sha1 = new SHA1CryptoServiceProvider();
			byte[] enc = sha1.ComputeHash(byteData);
			// ASCII decoding turns each hash byte above 127 into '?'. CharToAlphaNum folds all
			// values 0–127 onto 'A'–'Z', so the result is 20 uppercase letters.
			string alphanum = StringToAlphaNum(ByteArrayToStr(enc));
			return RemoveLs(alphanum);
		}

		public static string GetComputerGUID()
		{
			// Only the first result is used. It returns null when the query finds nothing or fails
			// (Mono has no WMI and throws).
			try
			{
				ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct");

				ManagementObjectCollection coll = searcher.Get();
				foreach (ManagementObject obj in coll)
				{
					string strtpx = obj["UUID"].ToString();
					return strtpx;
				}
			}
			catch (System.Exception)
			{
			}
			return null;
		}

		static string GetRegisterFromPC()
		{
			// No readable machine id gives no code at all, never a fixed text a user could type.
			string guid = GetComputerGUID();
			if(guid == null || guid.Length < 20)
				return null;
			else
				return MungeGUID(guid);
		}

		public static byte[] StrToByteArray(string str)
		{
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			return encoding.GetBytes(str);
		}

		public static string ByteArrayToStr(byte[] bytes)
		{
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			return encoding.GetString(bytes);
		}

		/// <summary>
		/// Moves the character by multiples of 26 according to its band. For example, 'a' (97)
		/// becomes 'G' (71), '?' (63) becomes 'L' (76), and 5 becomes 'F' (70).
		/// </summary>
		public static char CharToAlphaNum(char chr)
		{
			int div_length = 26;
			int alphanum_start = 65;
			
			if (chr < div_length)
				return (char)(chr + alphanum_start);
			else if (chr < 2 * div_length)
				return (char)(chr + alphanum_start - div_length);
			else if (chr < alphanum_start)
				return (char)(chr + alphanum_start - (2 * div_length));
			else if (chr < alphanum_start + div_length)
				return chr;
			else if (chr < alphanum_start + 2 * div_length)
				return (char)(chr - div_length);
			else if (chr < alphanum_start + 3 * div_length)
				return (char)(chr - (2 * div_length));
			else if (chr < alphanum_start + 4 * div_length)
				return (char)(chr - (3 * div_length));
			else if (chr < alphanum_start + 5 * div_length)
				return (char)(chr - (4 * div_length));
			else if (chr < alphanum_start + 6 * div_length)
				return (char)(chr - (5 * div_length));
			else if (chr < alphanum_start + 7 * div_length)
				return (char)(chr - (6 * div_length));
			return (char)(chr - (7 * div_length));
		}

		public static string StringToAlphaNum(string str)
		{
			string result = "";
			for (int i = 0; i < str.Length; i++)
				result += CharToAlphaNum(str[i]);
			return result;
		}

		/// <summary>
		/// Replaces the n-th 'L' with the n-th letter from 'A', so "XLYL" becomes "XAYB".
		/// </summary>
		public static string RemoveLs(string str)
		{
			string reg = "";
			int offset = 0;
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == 'L')
				{
					reg += (char)('A' + offset);
					offset++;
				}
				else
					reg += str[i];
			}
			return reg;
		}

		static string GetRegisterFromUser()
		{
			// The name is joined by plain concatenation, so WorkingDirectory must end with a
			// separator.
			string file = Options.WorkingDirectory + "reg.pbr";
			if (File.Exists(file))
			{
				XmlDocument doc = new XmlDocument();
				// A malformed file throws here, and nothing in this class catches it.
				doc.Load(file);
				XmlNode node = doc.DocumentElement.SelectSingleNode("regid");
				if (node != null)
				{
					return node.InnerText;
				}
			}
			// Empty never equals the PC key, which is 20 characters or null.
			return "";
		}

		public static void SaveUserRegistry(string regID)
		{
			// The XML is built in memory first. The file is created, or truncated, only after the
			// document is complete.
			MemoryStream stream = new MemoryStream(0);
			XmlTextWriter textWriter = new XmlTextWriter(stream, System.Text.Encoding.ASCII);
			FileStream fstream = null;
			try
			{
				textWriter.WriteStartDocument();
				textWriter.WriteStartElement("Reg");

				// regid sits directly under the root, where GetRegisterFromUser looks for it.
				textWriter.WriteElementString("regid", regID);

				textWriter.WriteEndElement();
				textWriter.WriteEndDocument();
				textWriter.Flush();

				string working_directory = Options.WorkingDirectory;
				if (!Directory.Exists(working_directory))
					Directory.CreateDirectory(working_directory);

				string file = Options.WorkingDirectory + "reg.pbr";
				fstream = new FileStream(file, FileMode.Create);
				stream.WriteTo(fstream);
			}
			finally
			{
				if (textWriter != null)
					textWriter.Close();
				if (fstream != null)
					fstream.Close();
				if (stream != null)
					stream.Close();
			}
		}

		public static bool IsRegistered()
		{
			string userRegister = Register.GetRegisterFromUser();
			string pcRegister = GetRegisterFromPC();
			// A machine without a readable UUID is never registered, whatever the file holds.
			return pcRegister != null && userRegister == pcRegister;
		}

		/// <summary>
		/// Checks a candidate without reading or writing reg.pbr.
		/// </summary>
		public static bool TestRegistration(string regID)
		{
			string pcRegister = GetRegisterFromPC();
			return pcRegister != null && regID == pcRegister;
		}
	}
}
