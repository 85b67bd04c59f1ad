// Small working replacement for I2 Localization's LocalizationManager: languages and terms from the game's data file, the current language remembered through PersistentStorage.
using System.Collections.Generic;

namespace I2.Loc
{
	public delegate void OnLocalizeCallback();

	public static class LocalizationManager
	{
		const string LanguageKey = "I2 Language";

		static string mCurrentLanguage;
		static string mLanguageCode;
		static readonly List<LanguageSourceData> mSources = new List<LanguageSourceData>();

		public static event OnLocalizeCallback OnLocalizeEvent;

		public static List<LanguageSourceData> Sources
		{
			get
			{
				if (mSources.Count == 0) UpdateSources();
				return mSources;
			}
		}

		public static bool UpdateSources()
		{
			mSources.Clear();
			LanguageSourceData source = new LanguageSourceData();
			source.Load();
			mSources.Add(source);
			return true;
		}

		// On first use: the remembered language if the sources have it, else the first one (English).
		static void InitializeIfNeeded()
		{
			if (mCurrentLanguage != null) return;
			string remembered = PersistentStorage.GetSetting_String(LanguageKey, string.Empty);
			string name = FindLanguage(remembered, false);
			if (name == null) name = Sources[0].languages[0];
			mCurrentLanguage = name;
			mLanguageCode = GetLanguageCode(name);
		}

		public static string CurrentLanguage
		{
			get
			{
				InitializeIfNeeded();
				return mCurrentLanguage;
			}
			set
			{
				InitializeIfNeeded();
				string name = FindLanguage(value, true);
				if (name != null && name != mCurrentLanguage)
					SetLanguageAndCode(name, GetLanguageCode(name), true, false);
			}
		}

		public static string CurrentLanguageCode
		{
			get
			{
				InitializeIfNeeded();
				return mLanguageCode;
			}
		}

		public static void SetLanguageAndCode(string LanguageName, string LanguageCode, bool RememberLanguage = true, bool Force = false)
		{
			InitializeIfNeeded();
			if (mCurrentLanguage == LanguageName && mLanguageCode == LanguageCode && !Force) return;
			mCurrentLanguage = LanguageName;
			mLanguageCode = LanguageCode;
			if (RememberLanguage) PersistentStorage.SetSetting_String(LanguageKey, LanguageName);
			LocalizeAll();
		}

		// Every Localize listens to this, so raising it re-localizes them too.
		internal static void LocalizeAll()
		{
			if (OnLocalizeEvent != null) OnLocalizeEvent();
		}

		// The term in the current language, else in English (the first language), else the term itself.
		public static string GetTermTranslation(string Term)
		{
			InitializeIfNeeded();
			foreach (LanguageSourceData source in Sources)
			{
				string text = source.GetTranslation(Term, mCurrentLanguage);
				if (string.IsNullOrEmpty(text)) text = source.GetTranslation(Term, source.languages[0]);
				if (!string.IsNullOrEmpty(text)) return text;
			}
			return Term;
		}

		public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
		{
			return FindLanguage(Language, AllowDiscartingRegion) != null;
		}

		public static List<string> GetAllLanguages(bool SkipDisabled = true)
		{
			List<string> all = new List<string>();
			foreach (LanguageSourceData source in Sources)
				foreach (string name in source.languages)
					if (!all.Contains(name)) all.Add(name);
			return all;
		}

		public static string GetLanguageCode(string Language)
		{
			foreach (LanguageSourceData source in Sources)
			{
				int i = source.languages.IndexOf(Language);
				if (i >= 0) return source.codes[i];
			}
			return string.Empty;
		}

		// The listed name matching exactly, or (if allowed) with the region in brackets left out on both sides: "Chinese" finds "Chinese (Simplified)".
		static string FindLanguage(string language, bool allowDiscartingRegion)
		{
			List<string> all = GetAllLanguages();
			if (all.Contains(language)) return language;
			if (!allowDiscartingRegion || string.IsNullOrEmpty(language)) return null;
			foreach (string name in all)
				if (WithoutRegion(name) == WithoutRegion(language)) return name;
			return null;
		}

		static string WithoutRegion(string language)
		{
			int i = language.IndexOf('(');
			return (i < 0 ? language : language.Substring(0, i)).Trim();
		}

		// Host.ResetLocalization: no language chosen, no sources, no listeners (the host also takes back the storage).
		internal static void Reset()
		{
			mCurrentLanguage = null;
			mLanguageCode = null;
			mSources.Clear();
			OnLocalizeEvent = null;
		}
	}
}
