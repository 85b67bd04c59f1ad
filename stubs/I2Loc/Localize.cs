// Small working replacement for I2 Localization's Localize component: shows its term's translation on the Text beside it, again whenever the language changes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public interface ILocalizeTarget
	{
		void DoLocalize(string translation);
	}

	public abstract class LocalizeTarget<T> : ILocalizeTarget
	{
		public T mTarget;

		public abstract void DoLocalize(string translation);
	}

	public class LocalizeTarget_UnityUI_Text : LocalizeTarget<Text>
	{
		public override void DoLocalize(string translation)
		{
			mTarget.text = translation;
		}
	}

	public class Localize : MonoBehaviour
	{
		public string mTerm = string.Empty;

		[NonSerialized] ILocalizeTarget target;

		// The Text on this object, found on first use.
		public ILocalizeTarget mLocalizeTarget
		{
			get
			{
				if (target == null)
				{
					LocalizeTarget_UnityUI_Text text = new LocalizeTarget_UnityUI_Text();
					text.mTarget = GetComponent<Text>();
					target = text;
				}
				return target;
			}
		}

		void OnEnable()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

		void OnDisable()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		public void SetTerm(string primary)
		{
			mTerm = primary;
			OnLocalize();
		}

		public void OnLocalize()
		{
			if (string.IsNullOrEmpty(mTerm)) return;
			mLocalizeTarget.DoLocalize(LocalizationManager.GetTermTranslation(mTerm));
		}
	}
}
