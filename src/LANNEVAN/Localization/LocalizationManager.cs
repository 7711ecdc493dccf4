using UnityEngine;

namespace LANNEVAN.Localization
{
	/// <summary>
	/// Loads voice clips for the game's region, which GlobalSettings names.
	/// </summary>
	public static class LocalizationManager
	{
		public static string regionPrefix
		{
			get { return GlobalSettings.regionPrefix; }
		}

		/// <summary>
		/// Loads Resources/&lt;region folder&gt;/&lt;path&gt;, e.g. "Ryder/ryder_61_1" from the
		/// English folder. Returns null when there is no such clip.
		/// </summary>
		public static AudioClip LoadClip(string path)
		{
			return Resources.Load<AudioClip>(GlobalSettings.regionFolder + "/" + path);
		}
	}
}
