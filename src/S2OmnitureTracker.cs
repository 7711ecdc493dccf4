/*
 * Reports scene visits to analytics. Start records the loaded scene name and start time and sends
 * an "enter" action, and OnDestroy sends "exit" with the time spent and, when m_trackWorld is set,
 * the current world's section name.
 */
using UnityEngine;
using System.Collections.Generic;
using com.bravavel.util;
using Utility;

//
// Assumptions:
// The suite has already been initalized
// Site sections have been loaded
//

public class S2OmnitureTracker : MonoBehaviour 
{
	protected const string SUIT_NAME = "YOUR_REPORT_SUITE_ID";
	protected static string[] SITE_NAMES = { "farm", "bay", "tundra", "jungle" };

	public bool m_trackWorld;

	protected float _startTime;
	protected string _pageName;
	
	void Start()
	{
		_pageName = Application.loadedLevelName;
		_startTime = Time.time;
		
		SendInformation("enter",false,false);
	}

	void OnDestroy()
	{
		SendInformation("exit",m_trackWorld,true);
	}

	public void SendInformation(string action, bool includeWorld = false, bool includeTime = false)
	{
		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict.Add("pageName",_pageName);
		
		if(includeWorld)
			dict.Add("siteSection",SITE_NAMES[(int)GlobalSettings.curWorld]);
		
		if(includeTime)
			dict.Add("time",(Time.time - _startTime).ToString());
		
		Omniture.TrackAction(action,dict);
	}
}
