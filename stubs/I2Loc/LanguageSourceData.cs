// Small working replacement for I2 Localization's LanguageSourceData: the languages and terms of the tab-separated file Resources/I2Languages.tsv beside the game.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public class LanguageSourceData
	{
		internal readonly List<string> languages = new List<string>();
		internal readonly List<string> codes = new List<string>();
		readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		// Row 1: "Key", then language names; row 2: "Code", then language codes; then one row per term.
		internal void Load()
		{
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.tsv"));
			languages.Clear();
			codes.Clear();
			terms.Clear();
			string[] header = lines[0].Split('\t');
			string[] codeRow = lines[1].Split('\t');
			for (int i = 1; i < header.Length; i++)
			{
				languages.Add(header[i]);
				codes.Add(codeRow[i]);
			}
			for (int l = 2; l < lines.Length; l++)
			{
				string[] cells = lines[l].Split('\t');
				if (cells[0].Length > 0) terms[cells[0]] = cells;
			}
		}

		internal string GetTranslation(string term, string language)
		{
			string[] cells;
			int i = languages.IndexOf(language) + 1;
			if (i == 0 || !terms.TryGetValue(term, out cells) || i >= cells.Length) return null;
			return cells[i];
		}

		// The web spreadsheet is not here: the local file is read again and every text localized anew.
		public void Import_Google(bool ForceUpdate, bool justCheck)
		{
			Load();
			LocalizationManager.LocalizeAll();
		}
	}
}
