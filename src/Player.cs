/*
 * Holds one player's id, display name, retrieved timestamp and two image paths, filled by FromJSON
 * from a parsed JSON dictionary and read back through getters. Until FromJSON runs, the strings
 * are null and the timestamp is zero. ToString joins all five fields for logging.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//
// This is the Player Object used by all of the Google PLay Games implementation.
//
public class Player : JSONObject
{
	private string        m_PlayerId = null;
	private string        m_DisplayName = null;
	private long          m_RetrievedTimestamp;
	private string        m_HiResImagePath = null;
	private string        m_IconImagePath = null;

	public Player()
	{
	}

	public string GetPlayerId()
	{
		return m_PlayerId;
	}
	public string GetDisplayName()
	{
		return m_DisplayName;
	}
	public long GetRetrievedTimestamp()
	{
		return m_RetrievedTimestamp;
	}
	public bool HasHiResImage()
	{
		// Null covers a Player never filled by FromJSON, and empty is the default FromJSON passes
		// for this path, so both count as no image.
		return (m_HiResImagePath != null && m_HiResImagePath != string.Empty);
	}
	public string GetHiResImagePath()
	{
		return m_HiResImagePath;
	}
	public bool HasIconImage()
	{
		return (m_IconImagePath != null && m_IconImagePath != string.Empty);
	}
	public string GetIconImagePath()
	{
		return m_IconImagePath;
	}


	public override string ToString ()
	{
		return "Player - (" + m_PlayerId + ", " + m_DisplayName + ", " +
					m_RetrievedTimestamp + ", " + m_HiResImagePath + ", " + m_IconImagePath + ")";
	}

	public override void FromJSON(IDictionary a_JSONDict)
	{
		m_PlayerId = GetValueFromDict<string>(a_JSONDict, "playerId", string.Empty, true);
		m_DisplayName = GetValueFromDict<string>(a_JSONDict, "displayName", string.Empty, true);
		// Read with the long-specific helper instead of the generic one, passing -1 as its
		// default.
		m_RetrievedTimestamp = GetLongValueFromDict(a_JSONDict, "timestamp", -1);
		m_HiResImagePath = GetValueFromDict<string>(a_JSONDict, "hiResPath", string.Empty, true);
		m_IconImagePath = GetValueFromDict<string>(a_JSONDict, "iconPath", string.Empty, true);
	}
}
