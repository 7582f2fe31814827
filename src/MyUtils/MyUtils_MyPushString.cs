using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace MyUtils {
	/// <summary>
	/// Each method appends one line to ChatStrings.logString[2], all but Info inside a Unity
	/// rich-text colour tag.
	/// </summary>
	class Logger {
		public static void Warning(string text) {
			ChatStrings.logString[2].AddString("<color=yellow>" + text + "</color>\n");
		}

		public static void Error(string text) {
			ChatStrings.logString[2].AddString("<color=red>" + text + "</color>\n");
		}

		public static void Info(string text) {
			ChatStrings.logString[2].AddString(text + "\n");
		}

		public static void ExtraInfo(string text) {
			ChatStrings.logString[2].AddString("<color=green>" + text + "</color>\n");
		}
	}

	public class PushString
	{
		public string Text = string.Empty;

		public PushString(string text) {
			Text = text;
		}

		public PushString(byte[] data) {
			if(data != null) Text = Encoding.UTF8.GetString(data, 0, data.Length);
		}

		public bool ContainTag(string tag) {
			if(Text.Contains("[" + tag + "]")) return true;
			return false;
		}

		public bool ContainKey(string key) {
			if(Text.Contains("[" + key + ":")) return true;
			return false;
		}

		/// <summary>
		/// Takes the text after the first "[key:" up to the ']' that drops the bracket depth below
		/// zero. For "[a:1:[b:2]][c:3]" and key a, "[b" raises the depth to 1, its ']' lowers it to
		/// 0, and the next ']' ends the value "1:[b:2]". A missing key gives an empty string, and a
		/// SystemException gives its message.
		/// </summary>
		public string GetString(string key) {
			int level = 0;

			try {
				int startFrom = Text.IndexOf("[" + key + ":");
				if(startFrom >= 0) {
					string temp = Text.Substring(startFrom + key.Length + 2);

					for(int i = 0; i < temp.Length; ++i) {
						if(temp[i] == '[') level++;
						else if(temp[i] == ']') level--;
			
						if(level < 0) return temp.Substring(0, i);
					}
			
					return temp;
				}
				return string.Empty;
			}
			catch(SystemException e) {
				return e.Message;
			}
		}

		/// <summary>
		/// Splits the value on ':' only at depth zero, so "1:[b:2]" yields "1" and "[b:2]"; an
		/// empty value gives an empty array.
		/// </summary>
		public string[] GetStrings(string key) {
			string str = GetString(key);
			List<string> textMass = new List<string>();

			int level = 0;
			int stringEnd = 0;
			for(int i = 0; i < str.Length; ++i) {
				if(i == str.Length - 1) {
					textMass.Add(str.Substring(stringEnd, i + 1 - stringEnd));
				} else if(str[i] == '[') {
					level++;
				} else if(str[i] == ']') {
					level--;
				} else if(str[i] == ':' && level == 0) {
					textMass.Add(str.Substring(stringEnd, i - stringEnd));
					stringEnd = i + 1;
				}
			}

			return textMass.ToArray();
		}

		public int GetInt(string key) {
			int res;
			if(Int32.TryParse(GetString(key), out res)) return res;
			return 0;
		}

		/// <summary>
		/// Unlike GetStrings, splits on every ':' whatever the nesting. Any piece that fails to
		/// parse, including the empty value of a missing key, logs a warning and yields an empty
		/// array.
		/// </summary>
		public int[] GetInts(string key) {
			string str = GetString(key);

			List<int> ints = new List<int>();

			try {
				while(true) {
					int startPos = str.IndexOf(":");
				
					if(startPos == -1) {
						ints.Add(Int32.Parse(str));
						break;
					}
					else {
						ints.Add(Int32.Parse(str.Substring(0, startPos)));
						str = str.Substring(startPos + 1);
					}
				}
			} catch
			{
				Logger.Warning("GetInts " + key + "exeption");
				return new int[0];
			}

			return ints.ToArray();
		}

		public bool ContainKeyNew(string key)
		{
			if(Text.Contains("\u0010" + key + "\u0012")) return true;
			return false;
		}

		public bool ContainTagNew(string tag)
		{
			if(Text.Contains("\u0010" + tag + "\u0011")) return true;
			return false;
		}

		public string GetStringNew(string key)
		{
			// Returns null for a missing key where GetString returns an empty string, which lets
			// the callers below tell an absent key from an empty value.
			if(!Text.Contains("\u0010" + key + "\u0012")) return null;
			int level = 0;
			int startFrom = Text.IndexOf("\u0010" + key + "\u0012");
			if(startFrom >= 0) 
			{
				string temp = Text.Substring(startFrom + key.Length + 2);

				for(int i = 0; i < temp.Length; ++i) 
				{
					if(temp[i] == '\u0010') level++;
					else if(temp[i] == '\u0011') level--;
		
					if(level < 0) return temp.Substring(0, i);
				}
		
				return temp;
			}
			return null;
		}

		public string[] GetStringsNew(string key) {
			string str = GetStringNew(key);

			if(str == null)
				return null;

			List<string> textMass = new List<string>();

			int level = 0;
			int stringEnd = 0;
			for(int i = 0; i < str.Length; ++i) {
				if(i == str.Length - 1) {
					textMass.Add(str.Substring(stringEnd, i + 1 - stringEnd));
				} else if(str[i] == '\u0010') {
					level++;
				} else if(str[i] == '\u0011') {
					level--;
				} else if(str[i] == '\u0012' && level == 0) {
					textMass.Add(str.Substring(stringEnd, i - stringEnd));
					stringEnd = i + 1;
				}
			}

			return textMass.ToArray();
		}

		public int? UnpackInt(string key) 
		{
			string str = GetStringNew(key);
			if(str == null || str.Length == 0) return null;
			return str[0] - 35;
		}
		public int[] UnpackIntMass(string key) 
		{
			string str = GetStringNew(key);
			if(str == null) return null;
			int[] mass = new int[str.Length];
			for(int i = 0; i < str.Length; ++i) 
			{
				mass[i] = str[i] - 35;
			}
			return mass;
		}

		public static string SetTag(string tag) 
		{
			return "\u0010" + tag + "\u0011";
		}

		public static string PackInt(string key, int number) 
		{
			// Clamping to 0..55000 keeps the code point at most 55035, below the surrogate range
			// at 55296, so each value is one UTF-16 char. UnpackInt subtracts the 35 again: 7 is
			// stored as code 42 and read back as 7.
			return "\u0010" + key + "\u0012" + Char.ConvertFromUtf32(Math.Max(0, Math.Min(55000, number)) + 35) + "\u0011";
		}

		public static string PackIntMass(string key, int[] mass) 
		{
			StringBuilder strBld = new StringBuilder("\u0010" + key + "\u0012", key.Length + mass.Length);
			foreach(int num in mass) 
			{
				strBld.Append(Char.ConvertFromUtf32(Math.Min(55000, num) + 35));
			}
			strBld.Append("\u0011");
			return strBld.ToString();
		}

		public static string SetString(string key, string text) 
		{
			return "\u0010" + key + "\u0012" + text + "\u0011";
		}

		public static string SetStrings(string key, string[] mass) 
		{
			StringBuilder strBld = new StringBuilder("\u0010" + key);
			foreach(string txt in mass) 
			{
				strBld.Append("\u0012" + txt);
			}
			strBld.Append("\u0011");
			return strBld.ToString();
		}

		public static string PackByteMass(byte[] mass) 
		{
			StringBuilder strBld = new StringBuilder();
			foreach(int num in mass) 
			{
				strBld.Append(Char.ConvertFromUtf32(num + 35));
			}
			return strBld.ToString();
		}

		public static string GetRandomString() {
			string str = string.Empty;
			RandomNumberGenerator rng = new RNGCryptoServiceProvider();
			byte[] bytes = new byte[4];
			for(int i = 0; i < 20; i++) {
				rng.GetBytes(bytes);
				// Code points fall in 10..9999: the random 32-bit value modulo 9990, plus 10.
				str += Char.ConvertFromUtf32(10 + (int)(BitConverter.ToUInt32(bytes, 0) % 9990));
			}
			return str;
		}

		/// <summary>
		/// Adds to each character one byte of the 20-byte SHA-1 hash of the key's UTF-32 bytes,
		/// cycling through the hash. UnCripting subtracts the same bytes, so the same key restores
		/// the text.
		/// </summary>
		public static string Cripting(string key, string text) {
			SHA1 sha1 = new SHA1CryptoServiceProvider();
			byte[] keyHash = sha1.ComputeHash(UTF32Encoding.UTF32.GetBytes(key));

			string res = string.Empty;
			for(int i = 0; i < text.Length; ++i) {
				res += Char.ConvertFromUtf32(text[i] + keyHash[i % keyHash.Length]);
			}
			return res;
		}

		public static string UnCripting(string key, string text) {
			SHA1 sha1 = new SHA1CryptoServiceProvider();
			byte[] keyHash = sha1.ComputeHash(UTF32Encoding.UTF32.GetBytes(key));

			string res = string.Empty;
			for(int i = 0; i < text.Length; ++i) {
				res += Char.ConvertFromUtf32(text[i] - keyHash[i % keyHash.Length]);
			}
			return res;
		}

		/// <summary>
		/// Each int becomes its low 16 bits followed by its high 16 bits, so 0x00012345 gives
		/// 0x2345 and 0x0001. ConvertMassToTrueInt recombines the pairs and returns null for empty
		/// or odd-length input.
		/// </summary>
		public static int[] ConvertIntMassToUshort(int[] mass) 
		{
			if(mass == null || mass.Length == 0) return null;
			int[] newMass = new int[mass.Length * 2];
			for(int i = 0; i < mass.Length; ++i) 
			{
				newMass[i * 2 + 0] = (ushort)mass[i] & 0xFFFF;
				newMass[i * 2 + 1] = (ushort)(mass[i] >> 16) & 0xFFFF;
			}
			return newMass;
		}

		public static int[] ConvertMassToTrueInt(int[] mass) 
		{
			if(mass == null || mass.Length == 0) return null;
			if(mass.Length % 2 != 0) return null;
			int[] newMass = new int[mass.Length / 2];
			for(int i = 0; i < mass.Length; i += 2) 
			{
				newMass[i / 2] = (mass[i + 1] << 16) | mass[i];
			}
			return newMass;
		}
	}
}
