using UnityEngine;

/// <summary>
/// One upgrade track of an upgradable object, e.g. the 25mm reload speed. It holds the value of
/// every upgrade level as text (InGameSupervisor parses them as floats, the shop shows them as
/// they are). InGameSupervisor keeps the player's level itself, under the key it passes to Init.
/// </summary>
public class WeaponUpgradeState : MonoBehaviour
{
	// Level values, lowest level first. The last entry is the maximum level.
	public string[] states;

	public void Init(string a_PlayerPrefsKey, string[] a_Values)
	{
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
