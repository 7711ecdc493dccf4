/*
 * Keeps a player's six achievement flags and four per-level badges, and remembers which
 * achievements were granted for the first time since the last clear. Both constructors fill the
 * same six keys, one with defaults and one from a parsed JSON node. ToJson writes back the keys
 * the JSON constructor reads, so a profile round-trips. The setters only ever move a badge upward.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;

public class AchievementManager
{	
	/// <summary>
	/// Holds exactly the six keys added in the constructors, so a lookup for any other Achievements
	/// value throws KeyNotFoundException.
	/// </summary>
	private Dictionary<Achievements, bool> _achievements;
	/// <summary>
	/// Achievements that went from false to true since the last ClearNewAchievements; this list is
	/// never saved.
	/// </summary>
	private List<Achievements> _newAchievements;

	private AwardBadge _level0Badge;
	private AwardBadge _level1Badge;
	private AwardBadge _level2Badge;
	private AwardBadge _level3Badge;

	public AchievementManager()
	{
		_achievements = new Dictionary<Achievements, bool>();
		_achievements.Add(Achievements.ACHIEVEMENT_00, false);
		_achievements.Add(Achievements.ACHIEVEMENT_01, false);
		_achievements.Add(Achievements.ACHIEVEMENT_02, false);
		_achievements.Add(Achievements.ACHIEVEMENT_03, false);
		_achievements.Add(Achievements.ACHIEVEMENT_04, false);
		_achievements.Add(Achievements.ACHIEVEMENT_05, false);
		
		_newAchievements = new List<Achievements>();
	}
	
	public AchievementManager(JSONNode aNode)
	{
		_achievements = new Dictionary<Achievements, bool>();
		_achievements.Add(Achievements.ACHIEVEMENT_00, Boolean.Parse(aNode["ACHIEVEMENT_00"]));
		_achievements.Add(Achievements.ACHIEVEMENT_01, Boolean.Parse(aNode["ACHIEVEMENT_01"]));
		_achievements.Add(Achievements.ACHIEVEMENT_02, Boolean.Parse(aNode["ACHIEVEMENT_02"]));
		_achievements.Add(Achievements.ACHIEVEMENT_03, Boolean.Parse(aNode["ACHIEVEMENT_03"]));
		_achievements.Add(Achievements.ACHIEVEMENT_04, Boolean.Parse(aNode["ACHIEVEMENT_04"]));
		_achievements.Add(Achievements.ACHIEVEMENT_05, Boolean.Parse(aNode["ACHIEVEMENT_05"]));

		// A badge key the node reports as missing gives NONE; a present one is read as the integer
		// that ToJson writes for the enum.
		_level0Badge = aNode["LEVEL0_BADGE"] != null ? (AwardBadge)Int32.Parse(aNode["LEVEL0_BADGE"]) : AwardBadge.NONE;
		_level1Badge = aNode["LEVEL1_BADGE"] != null ? (AwardBadge)Int32.Parse(aNode["LEVEL1_BADGE"]) : AwardBadge.NONE;
		_level2Badge = aNode["LEVEL2_BADGE"] != null ? (AwardBadge)Int32.Parse(aNode["LEVEL2_BADGE"]) : AwardBadge.NONE;
		_level3Badge = aNode["LEVEL3_BADGE"] != null ? (AwardBadge)Int32.Parse(aNode["LEVEL3_BADGE"]) : AwardBadge.NONE;
		
		_newAchievements = new List<Achievements>();
	}
	
	/// <summary>
	/// Returns the members without surrounding braces. Each value is followed by a double quote,
	/// and every entry but the last by a comma. Flags are written as "True" or "False", which
	/// Boolean.Parse reads back.
	/// </summary>
	public string ToJson()
	{
		string json = "";
		json += Utils.BuildJsonString("ACHIEVEMENT_00", "" + HasAchievement(Achievements.ACHIEVEMENT_00)) + "\",";
		json += Utils.BuildJsonString("ACHIEVEMENT_01", "" + HasAchievement(Achievements.ACHIEVEMENT_01)) + "\",";
		json += Utils.BuildJsonString("ACHIEVEMENT_02", "" + HasAchievement(Achievements.ACHIEVEMENT_02)) + "\",";
		json += Utils.BuildJsonString("ACHIEVEMENT_03", "" + HasAchievement(Achievements.ACHIEVEMENT_03)) + "\",";
		json += Utils.BuildJsonString("ACHIEVEMENT_04", "" + HasAchievement(Achievements.ACHIEVEMENT_04)) + "\",";
		json += Utils.BuildJsonString("ACHIEVEMENT_05", "" + HasAchievement(Achievements.ACHIEVEMENT_05)) + "\",";
		
		json += Utils.BuildJsonString("LEVEL0_BADGE", "" + (int)_level0Badge) + "\",";
		json += Utils.BuildJsonString("LEVEL1_BADGE", "" + (int)_level1Badge) + "\",";
		json += Utils.BuildJsonString("LEVEL2_BADGE", "" + (int)_level2Badge) + "\",";
		json += Utils.BuildJsonString("LEVEL3_BADGE", "" + (int)_level3Badge) + "\"";
		
		return json;
	}

	public AwardBadge GetLevel0Badge() {
		return _level0Badge;
	}

	public AwardBadge GetLevel1Badge() {
		return _level1Badge;
	}

	public AwardBadge GetLevel2Badge() {
		return _level2Badge;
	}

	public AwardBadge GetLevel3Badge() {
		return _level3Badge;
	}

	/// <summary>
	/// Only raises or keeps the badge, because enum values compare by their integers. With a
	/// current badge of value 2, passing one of value 1 returns false and leaves 2 in place.
	/// </summary>
	public bool SetLevel0Badge(AwardBadge aBadge) {
		if(_level0Badge > aBadge)
			return false;

		_level0Badge = aBadge;
		return true;
	}
	
	public bool SetLevel1Badge(AwardBadge aBadge) {
		if(_level1Badge > aBadge)
			return false;
		
		_level1Badge = aBadge;
		return true;
	}
	
	public bool SetLevel2Badge(AwardBadge aBadge) {
		if(_level2Badge > aBadge)
			return false;
		
		_level2Badge = aBadge;
		return true;
	}
	
	public bool SetLevel3Badge(AwardBadge aBadge) {
		if(_level3Badge > aBadge)
			return false;
		
		_level3Badge = aBadge;
		return true;
	}

	public bool HasAchievement(Achievements aAchievement) {
		return _achievements[aAchievement];
	}
	
	public void ClearNewAchievements() {
		_newAchievements.Clear();
	}

	public bool HasAchievementNew(Achievements aAchievement) {
		return _newAchievements.Contains(aAchievement);
	}
	
	/// <summary>
	/// Only a first grant is queued as new, so repeat calls leave a single entry in the list and
	/// the flag true.
	/// </summary>
	public void GotAchievement(Achievements aAchievement) {
		if(!_achievements[aAchievement]) {
			_newAchievements.Add(aAchievement);
		}
		_achievements[aAchievement] = true;
	}
}
