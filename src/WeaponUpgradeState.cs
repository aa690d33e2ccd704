using UnityEngine;

/// <summary>
/// One upgrade track of an upgradable object, e.g. the 25mm reload speed. It holds the value of
/// every upgrade level as text (InGameSupervisor parses them as floats, the shop shows them as
/// they are) and the PlayerPrefs key under which InGameSupervisor stores the player's level.
/// </summary>
public class WeaponUpgradeState : MonoBehaviour
{
	// Level values, lowest level first. The last entry is the maximum level.
	public string[] states;

	// The SecurePlayerPrefs key holding the current level of this upgrade.
	public string m_PlayerPrefsKey;

	public void Init(string a_PlayerPrefsKey, string[] a_Values)
	{
		m_PlayerPrefsKey = a_PlayerPrefsKey;
		states = a_Values;
	}

	/// <summary>
	/// The value at the given level. The level must be within the table.
	/// </summary>
	public string GetState(int a_Level)
	{
		return states[a_Level];
	}
}
