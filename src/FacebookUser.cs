using System;
using UnityEngine;

public class FacebookUser  
{
	public string m_FacebookID;

	public bool m_IsCurrentUser;

	public string m_FullName;
	public string m_FirstName;
	public string m_LastName;

	public string m_Picture;

	string m_Gender;
	bool m_IsMale;

	// To track if the user is already in the game or not
	public bool m_Installed;

	public string m_Locale;

	public string m_Birthday;
	
	public int m_Kills;
	public int m_Saves;
	
	/// <summary>
	/// New FacebookUser constructor.
	/// </summary>
	public FacebookUser(string facebookID)
	{
		m_FacebookID = facebookID;
		m_IsCurrentUser = false;
		
		m_FullName = string.Empty;
		m_FirstName = string.Empty;
		m_LastName = string.Empty;
		
		m_Picture = string.Empty;
		
		m_Gender = string.Empty;
		
		m_Installed = false;
		
		m_Locale = string.Empty;
		
		m_Birthday = string.Empty;

		m_Kills = 0;
		m_Saves = 0;
	}
	
	/// <summary>
	/// Gets the formatted name of the user: the first name followed by the initial of the last name. 
	/// </summary>
	/// <value>
	/// The formatted name.
	/// </value>
	public string FormattedName
	{
		get{
			// Empty last name yields just the first name; otherwise first name, a space and the
			// last name's first character, e.g. "Ann" and "Lee" give "Ann L".
			if(m_LastName.Length > 0)
				return m_FirstName + " " + m_LastName.Substring(0, 1);
			else
				return m_FirstName;
		}
	}
	
	/// <summary>
	/// Gets or sets the gender of the user.
	/// </summary>
	/// <value>
	/// The gender.
	/// </value>
	public string Gender
	{
		get{
			return m_Gender;
		}
		set{
			// Only the exact lowercase string "male" sets male; any other value, including empty,
			// counts as female.
			m_IsMale = value == "male";
			m_Gender = value;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="FacebookUser"/> is male.
	/// </summary>
	/// <value>
	/// <c>true</c> if is male; otherwise, <c>false</c>.
	/// </value>
	public bool IsMale
	{
		get{
			return m_IsMale ;
		}
		set{
			m_IsMale = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="FacebookUser"/> is female.
	/// </summary>
	/// <value>
	/// <c>true</c> if is female; otherwise, <c>false</c>.
	/// </value>
	public bool IsFemale
	{
		get{
			// Female is always the negation of male, so there is no third or unknown state.
			return !m_IsMale;
		}
		set{
			m_IsMale = !value;
		}
	}

	public DateTime Birthday
	{
		get{
			// An empty or unparseable birthday falls back to DateTime.MinValue instead of
			// throwing.
			try{
				return DateTime.Parse(m_Birthday);
			}
			catch(Exception){
				return DateTime.MinValue;
			}
		}
	}

	public void SetKills(string killsString)
	{
		float killsFloat = 0.0f;
		// On a failed parse the value stays 0, so kills reset to 0 after the warning.
		if(!float.TryParse(killsString, out killsFloat))
		{
			Debug.LogWarning("Error parsing gold string [" + killsString + "].");
		}
		
		// Fractional values are truncated toward zero, e.g. "12.9" becomes 12.
		m_Kills = (int)killsFloat;
	}
	
	public void SetSaves(string savesString)
	{
		float savesFloat = 0.0f;
		if(!float.TryParse(savesString, out savesFloat))
		{
			Debug.LogWarning("Error parsing crowns string [" + savesString + "].");
		}
		
		// Same parse and truncation rule as kills: bad input gives 0, "3.7" gives 3.
		m_Saves = (int)savesFloat;
	}
}
