using SimpleJSON;
using System.Text;
using UnityEngine;

/// <summary>
/// One user profile, stored as a JSON string in PlayerPrefs under "user_" plus its index.
/// </summary>
public class ProfileUser
{
	private static ProfileUser _instance;
	public string m_userName;
	private int _userIndex;
	public AchievementManager m_achievementManager;
	
	/// <summary>
	/// Index -1 or an index with no saved profile gives blank achievements and a null user name.
	/// </summary>
	public ProfileUser(int aIndex)
	{
		_userIndex = aIndex;
		
		if(_userIndex > -1 && ProfileExists(_userIndex))
		{
			string json = PlayerPrefs.GetString("user_" + _userIndex);
			JSONNode node = JSON.Parse(json);

			m_userName = node["UserName"];
			m_achievementManager = new AchievementManager(node["Achievements"]);
		}
		else
		{
			m_achievementManager = new AchievementManager();
		}
	}
	
	public static bool ProfileExists(int aUserIndex)
	{
		return PlayerPrefs.HasKey("user_" + aUserIndex);
	}

	public static void SaveCurrentUser()
	{
		// Hand-assembled JSON. ToJson leaves out the braces, so they are added here, and the name
		// is written escaped between quotes.
		string userFile = "{" + BuildJsonString("\"Achievements\":", "{" + _instance.m_achievementManager.ToJson()) + "}," + BuildJsonString("\"UserName\":\"", EscapeJson(_instance.m_userName)) + "\"}";
		PlayerPrefs.SetString("user_" + _instance._userIndex, userFile);
	}

	public static void CreateProfile(string userName, AchievementManager achievements)
	{
		// Writes under the current instance's index, so a current user must already be loaded.
		string userFile = "{" + BuildJsonString("\"Achievements\":", "{" + achievements.ToJson()) + "}," + BuildJsonString("\"UserName\":\"", EscapeJson(userName)) + "\"}";
		PlayerPrefs.SetString("user_" + _instance._userIndex, userFile);
	}

	
	public static void ResetUserData()
	{
		LoadUserData(_instance._userIndex);
	}
	
	public static void LoadUserData(int aIndex)
	{
		_instance = new ProfileUser(aIndex);
	}
	
	/// <summary>
	/// Overwrites slot aIndex with a blank profile, which then becomes the current user.
	/// </summary>
	public static void ClearUserData(int aIndex)
	{
		LoadUserData(-1);
		_instance._userIndex = aIndex;
		SaveCurrentUser();
	}
	
	private string GetSaveFilePath()
	{
		return GetSaveFilePath(_userIndex);
	}
	
	private static string GetSaveFilePath(int aUserIndex)
	{
		return Application.dataPath + "/Resources/SaveData/" + "User_" + aUserIndex + ".s2";
	}

	/// <summary>
	/// Returns null when nothing is stored, the stored name is blank (an empty or cleared slot) or
	/// the stored text is not JSON.
	/// </summary>
	public static string GetUserName(int aUserIndex) {
		string json = PlayerPrefs.GetString("user_" + aUserIndex);
		JSONNode node = JSON.Parse(json);
		
		if(node == null) {
			return null;
		}
		string userName = node["UserName"];
		return string.IsNullOrEmpty(userName) ? null : userName;
	}
	
	public static string GetUserName()
	{
		return _instance.m_userName;
	}
	
	/// <summary>
	/// With no user loaded, falls back to slot 6.
	/// </summary>
	public static ProfileUser GetCurrentUser()
	{
		if(_instance == null)
		{
			LoadUserData(6);
		}
		return _instance;
	}

	public static string BuildJsonString(string aName, string aContent)
	{
		return aName + aContent;
	}

	/// <summary>
	/// The text as a JSON string's content: backslashes and quotes escaped; null gives "".
	/// </summary>
	private static string EscapeJson(string aText)
	{
		return aText == null ? "" : aText.Replace("\\", "\\\\").Replace("\"", "\\\"");
	}
}
