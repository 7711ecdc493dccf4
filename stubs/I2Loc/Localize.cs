// Stand-in for I2 Localization's Localize component (plug-in not available here). There is no
// language data, so a term translates to itself: the term is the text the UI Text on the object
// had when first localized. On enable it puts the term in MainTranslation (SecondaryTranslation
// stays empty) and pushes it through EventDoLocalize, which by default writes the Text.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public delegate void DelegateDoLocalize(string primaryTerm, string secondaryTerm);

		public static string MainTranslation;
		public static string SecondaryTranslation;

		string _term;
		public DelegateDoLocalize EventDoLocalize;

		void OnEnable()
		{
			OnLocalize();
		}

		public virtual void OnLocalize(bool Force = false)
		{
			Text text = GetComponent<Text>();
			if (string.IsNullOrEmpty(_term) && text != null) _term = text.text;
			if (EventDoLocalize == null && text != null) EventDoLocalize = (primary, secondary) => text.text = primary;

			MainTranslation = _term;
			SecondaryTranslation = "";
			if (EventDoLocalize != null) EventDoLocalize(MainTranslation, SecondaryTranslation);
		}
	}
}
