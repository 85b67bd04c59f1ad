// Small working replacement for I2 Localization's RTLFixer: puts right-to-left text (Hebrew, Arabic) in display order for a left-to-right renderer.
using System;

namespace I2.Loc
{
	public class RTLFixer
	{
		// In every line holding right-to-left letters, the words come in reverse order and each
		// right-to-left word is spelled backwards; numbers and Latin words keep their own order.
		public static string Fix(string str)
		{
			if (string.IsNullOrEmpty(str)) return str;
			string[] lines = str.Split('\n');
			for (int l = 0; l < lines.Length; l++)
			{
				if (!HasRtl(lines[l])) continue;
				string[] words = lines[l].Split(' ');
				Array.Reverse(words);
				for (int w = 0; w < words.Length; w++)
				{
					if (!HasRtl(words[w])) continue;
					char[] chars = words[w].ToCharArray();
					Array.Reverse(chars);
					words[w] = new string(chars);
				}
				lines[l] = string.Join(" ", words);
			}
			return string.Join("\n", lines);
		}

		static bool HasRtl(string s)
		{
			foreach (char c in s)
				if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
					return true;
			return false;
		}
	}
}
