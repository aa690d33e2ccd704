/*
 * Maps ten game actions (ButtonType values) to either a KeyCode read through MogaInput or one
 * direction of an analog axis, keeps those bindings in PlayerPrefs, and answers per-action queries
 * for analog value, held, just-pressed and just-released state. Awake registers keys and axes with
 * MogaInput, builds one JoystickInput per axis direction, samples their rest values, then loads
 * saved bindings or writes the XboxDefaults set. Start later applies a MogaInput preset if a
 * controller is found and nothing was changed. Update refreshes every axis entry each frame and,
 * during a rebind, binds the next key or axis push and reports it through a callback. For every
 * action a valid axis binding takes precedence over the key binding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerInputManager : MonoBehaviour {

	// Use this for initialization
	void Awake ()
	{
		// Singleton guard: the first instance to wake becomes Instance; a later one logs a warning
		// and destroys only this component, not its GameObject.
		if(Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			Debug.LogWarning("Multiple controllerInputManagers detected! Destroying this one on [" + gameObject.name + "].", gameObject);
			Destroy(this);
		}

		//Setup Moga input-------------------------------

		//Register keys
		MogaInput.RegisterInputKey(KeyCode.A, 96);
		// Each KeyCode is paired with a numeric code handed to MogaInput, so the MogaInput.GetKey
		// family used below can answer for these KeyCodes.
		MogaInput.RegisterInputKey(KeyCode.B, 97);
		MogaInput.RegisterInputKey(KeyCode.X, 99);
		MogaInput.RegisterInputKey(KeyCode.Y, 100);
		MogaInput.RegisterInputKey(KeyCode.L, 102);
		MogaInput.RegisterInputKey(KeyCode.R, 103);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton1, 106);
		MogaInput.RegisterInputKey(KeyCode.JoystickButton2, 107);
		MogaInput.RegisterInputKey(KeyCode.Escape, 108);
		MogaInput.RegisterInputKey(KeyCode.Space, 109);

		// The four arrow KeyCodes are registered the same way, which lets KeyboardDefaults' arrow
		// bindings go through MogaInput too.
		MogaInput.RegisterInputKey(KeyCode.UpArrow, 19);
		MogaInput.RegisterInputKey(KeyCode.DownArrow, 20);
		MogaInput.RegisterInputKey(KeyCode.LeftArrow, 21);
		MogaInput.RegisterInputKey(KeyCode.RightArrow, 22);

		//Register Axis
		MogaInput.RegisterInputAxis(ControllerInputManager.AXIS_1, 0);	//left joystick x
		// Only AXIS_1 to AXIS_6 are registered here; AXIS_7 to AXIS_10 still get entries in the
		// array built below and are polled every frame.
		MogaInput.RegisterInputAxis(ControllerInputManager.AXIS_2, 1);	//left joystick y
		MogaInput.RegisterInputAxis(ControllerInputManager.AXIS_3, 11);	//right joystick x
		MogaInput.RegisterInputAxis(ControllerInputManager.AXIS_4, 14);	//right joystick y
		MogaInput.RegisterInputAxis(ControllerInputManager.AXIS_5, 17);	//trigger l
		MogaInput.RegisterInputAxis(ControllerInputManager.AXIS_6, 18);	//trigger r
		//end setup Moga input-------------------------

		m_AllPossibleJoystickInputs = new JoystickInput[(ControllerInputManager.ALL_AXIS_NAMES.Length*2)];
		for (int i = 0; i < ControllerInputManager.ALL_AXIS_NAMES.Length; ++i) {
			m_AllPossibleJoystickInputs[i*2+0] = new JoystickInput(ControllerInputManager.ALL_AXIS_NAMES[i], true);
			m_AllPossibleJoystickInputs[i*2+1] = new JoystickInput(ControllerInputManager.ALL_AXIS_NAMES[i], false);
		}

		// Must run after the array exists, since it iterates it; it records the current reading of
		// every axis as its rest value before any binding is used.
		ResetDefaultJoystickValues();

		// The init key is written by every save, so its absence means no bindings were ever
		// stored; SetupDefaultKeyBindings then writes the XboxDefaults set, which creates the key
		// for the next launch.
		if(!PlayerPrefs.HasKey(INPUT_PLAYER_PREFS_INIT))
		{
			SetupDefaultKeyBindings();
		}
		else
		{
			LoadKeybindingsFromPlayerPrefs();
		}
	}


	/// <summary>
	/// Runs as a coroutine so the wait does not block; any preset chosen here overwrites and
	/// re-saves the bindings that Awake loaded.
	/// </summary>
	IEnumerator Start()
	{
		//wait some time for the mogas to register
		yield return new WaitForSeconds(2f);

		//if neither pocket or pro config have been anything, setup default for each
		if (MogaInput.AnyMogaIsConnected() && !HasChangedControllerInput)
		{
			// The pocket check wins; any other connected controller reported by AnyMogaIsConnected
			// gets the pro preset.
			if(MogaInput.MogaPocketIsConnected())
			{
				Debug.Log("No custom controller set, and moga pocket connected. Setting defaults to moga pocket.");
				MogaPocketDefaults();
			}
			else
			{
				Debug.Log("No custom controller set, and moga PRO connected. Setting defaults to moga PRO.");
				MogaProDefaults();
			}
		}
		else
		{
			// Reached when no controller is connected or the player has already changed bindings,
			// so the loaded bindings are kept as they are.
			Debug.Log("Moga connected = [" + MogaInput.AnyMogaIsConnected() + "], has changed = [" + HasChangedControllerInput + "]. custom controller");
		}
	}

	/// <summary>
	/// Called only on first run from Awake; XboxDefaults also saves, so the first-run branch is not
	/// taken again.
	/// </summary>
	void SetupDefaultKeyBindings()
	{
		XboxDefaults();
	}


	/// <summary>
	/// Compares the live bindings against the set XboxDefaults writes: all ten keys plus the four
	/// movement axis bindings (AXIS_2 negative/positive for up/down, AXIS_1 negative/positive for
	/// left/right). Any mismatch, including a dud or null movement binding, returns false. The
	/// fire, reload, weapon, hellfire and redeemer axis bindings are not compared.
	/// </summary>
	public bool IsUsingDefaultKeybindings()
	{
		if(m_FireButton != KeyCode.JoystickButton0)
		{
			return false;
		}
		if(m_ReloadButton != KeyCode.JoystickButton2)
		{
			return false;
		}
		if(m_NextWeaponButton != KeyCode.JoystickButton5)
		{
			return false;
		}
		if(m_PrevWeaponButton != KeyCode.JoystickButton4)
		{
			return false;
		}
		if(m_MoveUpButton != KeyCode.None)
		{
			return false;
		}
		if(m_MoveDownButton != KeyCode.None)
		{
			return false;
		}
		if(m_MoveLeftButton != KeyCode.None)
		{
			return false;
		}
		if(m_MoveRightButton != KeyCode.None)
		{
			return false;
		}
		if(m_HellfireButton != KeyCode.JoystickButton8)
		{
			return false;
		}
		if(m_RedeemerButton != KeyCode.JoystickButton9)
		{
			return false;
		}

		//do the joysticks
		//MoveUp
		if(m_MoveUpButtonJoystick == null || !m_MoveUpButtonJoystick.IsValid || m_MoveUpButtonJoystick.m_AxisName != ControllerInputManager.AXIS_2 || m_MoveUpButtonJoystick.m_IsPositive != false)
		{
			return false;
		}
		//MoveDown
		if(m_MoveDownButtonJoystick == null || !m_MoveDownButtonJoystick.IsValid || m_MoveDownButtonJoystick.m_AxisName != ControllerInputManager.AXIS_2 || m_MoveDownButtonJoystick.m_IsPositive != true)
		{
			return false;
		}
		//MoveLeft
		if(m_MoveLeftButtonJoystick == null || !m_MoveLeftButtonJoystick.IsValid || m_MoveLeftButtonJoystick.m_AxisName != ControllerInputManager.AXIS_1 || m_MoveLeftButtonJoystick.m_IsPositive != false)
		{
			return false;
		}
		//MoveRight
		if(m_MoveRightButtonJoystick == null || !m_MoveRightButtonJoystick.IsValid || m_MoveRightButtonJoystick.m_AxisName != ControllerInputManager.AXIS_1 || m_MoveRightButtonJoystick.m_IsPositive != true)
		{
			return false;
		}

		return true;
	}

	


	/// <summary>
	/// Binds every action to a key and every axis binding to the dud entry, whose IsValid is false,
	/// so all queries fall through to the keys; the result is saved immediately.
	/// </summary>
	public void KeyboardDefaults()
	{
		m_FireButton = KeyCode.Space;
		m_ReloadButton = KeyCode.R;
		m_NextWeaponButton = KeyCode.Q;
		m_PrevWeaponButton = KeyCode.E;
		m_MoveUpButton = KeyCode.UpArrow;
		m_MoveDownButton = KeyCode.DownArrow;
		m_MoveLeftButton = KeyCode.LeftArrow;
		m_MoveRightButton = KeyCode.RightArrow;
		m_HellfireButton = KeyCode.Alpha1;
		m_RedeemerButton = KeyCode.Alpha3;

		m_FireButtonJoystick = m_DudJoystickInput;
		m_ReloadButtonJoystick = m_DudJoystickInput;
		m_NextWeaponButtonJoystick = m_DudJoystickInput;
		m_PrevWeaponButtonJoystick = m_DudJoystickInput;
		m_MoveUpButtonJoystick = m_DudJoystickInput;
		m_MoveDownButtonJoystick = m_DudJoystickInput;
		m_MoveLeftButtonJoystick = m_DudJoystickInput;
		m_MoveRightButtonJoystick = m_DudJoystickInput;
		m_HellfireButtonJoystick = m_DudJoystickInput;
		m_RedeemerButtonJoystick = m_DudJoystickInput;

		SaveKeybindingsToPlayerPrefs();
	}

	/// <summary>
	/// Buttons use joystick button KeyCodes, while movement keys are None and movement is carried
	/// by left-stick directions taken from the shared array: negative AXIS_2 is up, negative AXIS_1
	/// is left.
	/// </summary>
	public void XboxDefaults()
	{
		m_FireButton = KeyCode.JoystickButton0;
		m_ReloadButton = KeyCode.JoystickButton2;
		m_NextWeaponButton = KeyCode.JoystickButton5;
		m_PrevWeaponButton = KeyCode.JoystickButton4;
		m_MoveUpButton = KeyCode.None;
		m_MoveDownButton = KeyCode.None;
		m_MoveLeftButton = KeyCode.None;
		m_MoveRightButton = KeyCode.None;
		m_HellfireButton = KeyCode.JoystickButton8;
		m_RedeemerButton = KeyCode.JoystickButton9;

		m_FireButtonJoystick = m_DudJoystickInput;
		m_ReloadButtonJoystick = m_DudJoystickInput;
		m_NextWeaponButtonJoystick = m_DudJoystickInput;
		m_PrevWeaponButtonJoystick = m_DudJoystickInput;
		m_MoveUpButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_2, false);
		m_MoveDownButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_2, true);
		m_MoveLeftButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_1, false);
		m_MoveRightButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_1, true);
		m_HellfireButtonJoystick = m_DudJoystickInput;
		m_RedeemerButtonJoystick = m_DudJoystickInput;

		SaveKeybindingsToPlayerPrefs();
	}

	/// <summary>
	/// Same movement axes as XboxDefaults, but action buttons use the letter KeyCodes registered
	/// with MogaInput in Awake.
	/// </summary>
	public void MogaPocketDefaults()
	{
		m_FireButton = KeyCode.R;
		m_ReloadButton = KeyCode.X;
		m_NextWeaponButton = KeyCode.A;
		m_PrevWeaponButton = KeyCode.Y;
		m_MoveUpButton = KeyCode.None;
		m_MoveDownButton = KeyCode.None;
		m_MoveLeftButton = KeyCode.None;
		m_MoveRightButton = KeyCode.None;
		m_HellfireButton = KeyCode.B;
		m_RedeemerButton = KeyCode.L;

		m_FireButtonJoystick = m_DudJoystickInput;
		m_ReloadButtonJoystick = m_DudJoystickInput;
		m_NextWeaponButtonJoystick = m_DudJoystickInput;
		m_PrevWeaponButtonJoystick = m_DudJoystickInput;
		m_MoveUpButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_2, false);
		m_MoveDownButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_2, true);
		m_MoveLeftButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_1, false);
		m_MoveRightButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_1, true);
		m_HellfireButtonJoystick = m_DudJoystickInput;
		m_RedeemerButtonJoystick = m_DudJoystickInput;

		SaveKeybindingsToPlayerPrefs();
	}

	/// <summary>
	/// Fire and redeemer have KeyCode.None but valid axis bindings (AXIS_6 and AXIS_5 positive),
	/// and since the axis binding wins, those actions are driven only by those axes.
	/// </summary>
	public void MogaProDefaults()
	{
		m_FireButton = KeyCode.None;
		m_ReloadButton = KeyCode.X;
		m_NextWeaponButton = KeyCode.R;
		m_PrevWeaponButton = KeyCode.L;
		m_MoveUpButton = KeyCode.None;
		m_MoveDownButton = KeyCode.None;
		m_MoveLeftButton = KeyCode.None;
		m_MoveRightButton = KeyCode.None;
		m_HellfireButton = KeyCode.B;
		m_RedeemerButton = KeyCode.None;

		// Positive direction means only readings above the sampled rest value count, so AXIS_6
		// must move upward from rest to fire.
		m_FireButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_6, true);
		m_ReloadButtonJoystick = m_DudJoystickInput;
		m_NextWeaponButtonJoystick = m_DudJoystickInput;
		m_PrevWeaponButtonJoystick = m_DudJoystickInput;
		m_MoveUpButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_2, false);
		m_MoveDownButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_2, true);
		m_MoveLeftButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_1, false);
		m_MoveRightButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_1, true);
		m_HellfireButtonJoystick = m_DudJoystickInput;
		m_RedeemerButtonJoystick = GetJoystickInputFromAxisAndPositive(ControllerInputManager.AXIS_5, true);

		SaveKeybindingsToPlayerPrefs();
	}

	/// <summary>
	/// Writes the init flag first, then each key as an int and each axis binding as its axis name
	/// plus a 1/0 sign under three key prefixes with the same per-action suffix; Load and
	/// GetJoystickInputFromPlayerPrefs must use identical suffixes. A dud binding is stored as
	/// NULL_AXIS with sign 1.
	/// </summary>
	void SaveKeybindingsToPlayerPrefs()
	{
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_INIT, 1);

		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "fire", (int)m_FireButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "reload", (int)m_ReloadButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "nextWpn", (int)m_NextWeaponButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "prevWpn", (int)m_PrevWeaponButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "moveUp", (int)m_MoveUpButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "moveDown", (int)m_MoveDownButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "moveLeft", (int)m_MoveLeftButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "moveRight", (int)m_MoveRightButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "hellfire", (int)m_HellfireButton);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS + "redeemer", (int)m_RedeemerButton);

		//joysticks
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "fire", m_FireButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "reload", m_ReloadButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "nextWpn", m_NextWeaponButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "prevWpn", m_PrevWeaponButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "moveUp", m_MoveUpButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "moveDown", m_MoveDownButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "moveLeft", m_MoveLeftButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "moveRight", m_MoveRightButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "hellfire", m_HellfireButtonJoystick.m_AxisName);
		PlayerPrefs.SetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + "redeemer", m_RedeemerButtonJoystick.m_AxisName);

		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "fire", m_FireButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "reload", m_ReloadButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "nextWpn", m_NextWeaponButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "prevWpn", m_PrevWeaponButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "moveUp", m_MoveUpButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "moveDown", m_MoveDownButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "moveLeft", m_MoveLeftButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "moveRight", m_MoveRightButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "hellfire", m_HellfireButtonJoystick.IsPositiveInt);
		PlayerPrefs.SetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + "redeemer", m_RedeemerButtonJoystick.IsPositiveInt);
	}

	/// <summary>
	/// Any missing key loads as KeyCode.None. Axis bindings are resolved back to the shared array
	/// entries, not rebuilt, so they receive the per-frame updates.
	/// </summary>
	void LoadKeybindingsFromPlayerPrefs()
	{
		m_FireButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "fire", (int)KeyCode.None);
		m_ReloadButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "reload", (int)KeyCode.None);
		m_NextWeaponButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "nextWpn", (int)KeyCode.None);
		m_PrevWeaponButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "prevWpn", (int)KeyCode.None);
		m_MoveUpButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "moveUp", (int)KeyCode.None);
		m_MoveDownButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "moveDown", (int)KeyCode.None);
		m_MoveLeftButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "moveLeft", (int)KeyCode.None);
		m_MoveRightButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "moveRight", (int)KeyCode.None);
		m_HellfireButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "hellfire", (int)KeyCode.None);
		m_RedeemerButton = (KeyCode)PlayerPrefs.GetInt(INPUT_PLAYER_PREFS + "redeemer", (int)KeyCode.None);

		//joysticks
		m_FireButtonJoystick = GetJoystickInputFromPlayerPrefs("fire");
		m_ReloadButtonJoystick = GetJoystickInputFromPlayerPrefs("reload");
		m_NextWeaponButtonJoystick = GetJoystickInputFromPlayerPrefs("nextWpn");
		m_PrevWeaponButtonJoystick = GetJoystickInputFromPlayerPrefs("prevWpn");
		m_MoveUpButtonJoystick = GetJoystickInputFromPlayerPrefs("moveUp");
		m_MoveDownButtonJoystick = GetJoystickInputFromPlayerPrefs("moveDown");
		m_MoveLeftButtonJoystick = GetJoystickInputFromPlayerPrefs("moveLeft");
		m_MoveRightButtonJoystick = GetJoystickInputFromPlayerPrefs("moveRight");
		m_HellfireButtonJoystick = GetJoystickInputFromPlayerPrefs("hellfire");
		m_RedeemerButtonJoystick = GetJoystickInputFromPlayerPrefs("redeemer");
	}

	/// <summary>
	/// Resamples the rest value of every valid entry from the current MogaInput reading, so it
	/// should be called while no stick or trigger is being pushed; a held axis would shift the zero
	/// point for that entry.
	/// </summary>
	public void ResetDefaultJoystickValues() {
		string str = "Default values for joysticks:\n";
		foreach(JoystickInput ji in m_AllPossibleJoystickInputs)
		{
			ji.UpdateDefaultJoystickValue();
			str += ji.m_AxisName + " default value = " + ji.m_DefaultValue + "\n";
		}
		Debug.Log(str);
	}

	/// <summary>
	/// A missing axis name yields NULL_AXIS, which matches no array entry, so the lookup returns
	/// the dud; a missing sign reads 0 and becomes negative.
	/// </summary>
	JoystickInput GetJoystickInputFromPlayerPrefs(string buttonName)
	{
		string axisName = PlayerPrefs.GetString(INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME + buttonName, JoystickInput.NULL_AXIS);
		bool isPositive = PlayerPrefs.GetInt(INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE + buttonName, 0) > 0;
		return GetJoystickInputFromAxisAndPositive(axisName, isPositive);
	}

	/// <summary>
	/// Linear search over the 20 shared entries by name and sign; an unknown name returns the dud
	/// rather than null, so callers can read m_AxisName and IsPositiveInt without a null check.
	/// </summary>
	JoystickInput GetJoystickInputFromAxisAndPositive(string axisName, bool isPositive)
	{
		foreach(JoystickInput ji in m_AllPossibleJoystickInputs)
		{
			if(ji.m_AxisName == axisName && ji.m_IsPositive == isPositive)
			{
				return ji;
			}
		}

		return m_DudJoystickInput;
	}

	/// <summary>
	/// Builds a display label: valid axis bindings get a descriptive name while a MogaInput
	/// controller is connected and "AXIS_n pos/neg" otherwise; everything else falls back to the
	/// key's label from Util.
	/// </summary>
	public string GetStringFromButtonType(ButtonType buttonType)
	{
		JoystickInput ji = GetJoystickInputFromButtonType(buttonType);
		if(ji != null && ji.IsValid)
		{
			if(IsUsingMogaAxis(ji.m_AxisName))
			{
				return GetNiceMogaJoystickName(ji.m_AxisName, ji.m_IsPositive);
			}
			else
			{
				return ji.m_AxisName + " " + (ji.m_IsPositive ? "pos" : "neg");
			}
		}
		else
		{
			return Util.GetStringFromKeyCode(GetKeycodeFromButtonType(buttonType));
		}
	}

	/// <summary>
	/// Maps axes to labels: AXIS_1/2 are the left stick, AXIS_3/4 the right, and for odd axes the
	/// negative side is Left, for even ones Up. Example: AXIS_4 positive gives "Right-Joystick
	/// Down"; AXIS_1 negative gives "Left-Joystick Left".
	/// </summary>
	string GetNiceMogaJoystickName(string a_AxisName, bool a_IsPositive)
	{
		string niceName = string.Empty;
		if(a_AxisName == AXIS_1 || a_AxisName == AXIS_2)
		{
			niceName += "Left-Joystick ";
		}
		else if(a_AxisName == AXIS_3 || a_AxisName == AXIS_4)
		{
			niceName += "Right-Joystick ";
		}
		else if(a_AxisName == AXIS_5)
		{
			return "Left Trigger"; // completely different name, return right away
		}
		else if(a_AxisName == AXIS_6)
		{
			return "Right Trigger"; // completely different name, return right away
		}
		else
		{
			return a_AxisName + " " + (a_IsPositive ? "pos" : "neg");
		}

		// Only AXIS_1 to AXIS_4 reach here, since every other name has already returned above.
		if(a_AxisName == AXIS_1 || a_AxisName == AXIS_3)
		{
			if(!a_IsPositive)
			{
				niceName += "Left";
			}
			else
			{
				niceName += "Right";
			}
		}
		else
		{
			if(!a_IsPositive)
			{
				niceName += "Up";
			}
			else
			{
				niceName += "Down";
			}
		}

		return niceName;
	}

	/// <summary>
	/// Returns false whenever no controller is connected, even for AXIS_1 to AXIS_6, which is what
	/// switches GetStringFromButtonType to the raw label.
	/// </summary>
	bool IsUsingMogaAxis(string a_AxisName)
	{
		if(MogaInput.AnyMogaIsConnected())
		{
			return a_AxisName == AXIS_1 || a_AxisName == AXIS_2 || a_AxisName == AXIS_3 || a_AxisName == AXIS_4 || a_AxisName == AXIS_5 || a_AxisName == AXIS_6;
		}

		return false;
	}

	/// <summary>
	/// KeyCode.None is rejected because it would leave the action unbound. The axis binding is
	/// cleared first because a valid axis binding overrides the key; SetJoystickInput saves, and
	/// the full set is saved again after the switch. An unlisted ButtonType clears only the axis
	/// binding.
	/// </summary>
	public void SetKeyBinding(ButtonType buttonToSet, KeyCode keyToSet)
	{
		if(keyToSet == KeyCode.None)
		{
			Debug.LogWarning("Trying to set keybinding for [" + buttonToSet + "] to KeyCode.None! Skipping.");
			return;
		}

		SetJoystickInput(buttonToSet, m_DudJoystickInput);

		switch(buttonToSet)
		{
			case ButtonType.Fire:
			{
				m_FireButton = keyToSet;
				break;
			}
			case ButtonType.Reload:
			{
				m_ReloadButton = keyToSet;
				break;
			}
			case ButtonType.NextWeapon:
			{
				m_NextWeaponButton = keyToSet;
				break;
			}
			case ButtonType.PrevWeapon:
			{
				m_PrevWeaponButton = keyToSet;
				break;
			}
			case ButtonType.MoveUp:
			{
				m_MoveUpButton = keyToSet;
				break;
			}
			case ButtonType.MoveDown:
			{
				m_MoveDownButton = keyToSet;
				break;
			}
			case ButtonType.MoveLeft:
			{
				m_MoveLeftButton = keyToSet;
				break;
			}
			case ButtonType.MoveRight:
			{
				m_MoveRightButton = keyToSet;
				break;
			}
			case ButtonType.Hellfire:
			{
				m_HellfireButton = keyToSet;
				break;
			}
			case ButtonType.Redeemer:
			{
				m_RedeemerButton = keyToSet;
				break;
			}
		}

		SaveKeybindingsToPlayerPrefs();
	}

	/// <summary>
	/// Stores a reference to the given entry, normally one from the shared array or the dud; the
	/// key binding is left as it is and becomes active again only when the axis binding is cleared.
	/// </summary>
	public void SetJoystickInput(ButtonType buttonToSet, JoystickInput joystickInput)
	{
		switch(buttonToSet)
		{
			case ButtonType.Fire:
			{
				m_FireButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.Reload:
			{
				m_ReloadButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.NextWeapon:
			{
				m_NextWeaponButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.PrevWeapon:
			{
				m_PrevWeaponButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.MoveUp:
			{
				m_MoveUpButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.MoveDown:
			{
				m_MoveDownButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.MoveLeft:
			{
				m_MoveLeftButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.MoveRight:
			{
				m_MoveRightButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.Hellfire:
			{
				m_HellfireButtonJoystick = joystickInput;
				break;
			}
			case ButtonType.Redeemer:
			{
				m_RedeemerButtonJoystick = joystickInput;
				break;
			}
			default:
			{
				Debug.LogWarning("Trying to set joystick input for unkown button [" + buttonToSet + "].");
				break;
			}
		}

		SaveKeybindingsToPlayerPrefs();
	}

	bool IsKeyHeldDown(KeyCode key)
	{
		return MogaInput.GetKey(key);
	}

	bool IsKeyJustPressed(KeyCode key)
	{
		return MogaInput.GetKeyDown(key);
	}

	bool IsKeyJustReleased(KeyCode key)
	{
		return MogaInput.GetKeyUp(key);
	}

	/// <summary>
	/// Every axis entry is refreshed before the rebind check, so JustPressed inside
	/// UpdateGettingJoystickInput reflects this frame's reading.
	/// </summary>
	void Update()
	{
		foreach(JoystickInput ji in m_AllPossibleJoystickInputs)
		{
			ji.UpdateJoystick();
		}

		if(m_IsGettingJoystickInput)
		{
			UpdateGettingJoystickInput();
		}
	}

	/// <summary>
	/// An unlisted ButtonType gives KeyCode.None, so the key-based queries report not held.
	/// </summary>
	KeyCode GetKeycodeFromButtonType(ButtonType button)
	{
		switch (button)
		{
		case ButtonType.Fire:
			return m_FireButton;
		case ButtonType.Reload:
			return m_ReloadButton;
		case ButtonType.NextWeapon:
			return m_NextWeaponButton;
		case ButtonType.PrevWeapon:
			return m_PrevWeaponButton;
		case ButtonType.MoveUp:
			return m_MoveUpButton;
		case ButtonType.MoveDown:
			return m_MoveDownButton;
		case ButtonType.MoveLeft:
			return m_MoveLeftButton;
		case ButtonType.MoveRight:
			return m_MoveRightButton;
		case ButtonType.Hellfire:
			return m_HellfireButton;
		case ButtonType.Redeemer:
			return m_RedeemerButton;
		}
		// no keycode for that button, return none
		return KeyCode.None;
	}

	/// <summary>
	/// Null for an unlisted ButtonType; every caller checks for null before IsValid.
	/// </summary>
	JoystickInput GetJoystickInputFromButtonType(ButtonType button)
	{
		switch(button)
		{
			case ButtonType.Fire:
			{
				return m_FireButtonJoystick;
			}
			case ButtonType.Reload:
			{
				return m_ReloadButtonJoystick;
			}
			case ButtonType.NextWeapon:
			{
				return m_NextWeaponButtonJoystick;
			}
			case ButtonType.PrevWeapon:
			{
				return m_PrevWeaponButtonJoystick;
			}
			case ButtonType.MoveUp:
			{
				return m_MoveUpButtonJoystick;
			}
			case ButtonType.MoveDown:
			{
				return m_MoveDownButtonJoystick;
			}
			case ButtonType.MoveLeft:
			{
				return m_MoveLeftButtonJoystick;
			}
			case ButtonType.MoveRight:
			{
				return m_MoveRightButtonJoystick;
			}
			case ButtonType.Hellfire:
			{
				return m_HellfireButtonJoystick;
			}
			case ButtonType.Redeemer:
			{
				return m_RedeemerButtonJoystick;
			}
		}

		return null;
	}

	/// <summary>
	/// True when the action's valid axis binding is in effect, meaning queries for it read the axis
	/// and ignore its key.
	/// </summary>
	public bool ButtonIsJoystickAxis(ButtonType button) {
		JoystickInput ji = GetJoystickInputFromButtonType(button);
		return ji != null && ji.IsValid;
	}

	/// <summary>
	/// value = 0-1
	/// </summary>
	public float InputValue(ButtonType button)
	{
		// For a key binding the result is exactly 0 or 1; for an axis it is the offset from rest
		// on the bound side, e.g. rest 0.1 and reading 0.9 on a positive binding gives 0.8.
		return InputValue(GetKeycodeFromButtonType(button), GetJoystickInputFromButtonType(button));
	}

	float InputValue(KeyCode keyCode, JoystickInput joystickInput)
	{
		// check if button is of type joystick
		//	return the value of the joystick
		// else
		//	check if key is down -> return 1.f or 0.f

		if(joystickInput != null && joystickInput.IsValid)
		{
			return joystickInput.AxisValue;
		}
		else
		{
			if(IsKeyHeldDown(keyCode) == true)
			{
				return 1f;
			}
			else
			{
				return 0f;
			}
		}
	}

	public bool ButtonIsPressed(ButtonType button)
	{
		return ButtonIsPressed(GetKeycodeFromButtonType(button), GetJoystickInputFromButtonType(button));
	}

	bool ButtonIsPressed(KeyCode keyCode, JoystickInput joystickInput)
	{
		// check if button is of type joystick
		//	return the value of the joystick
		// else
		//	check the key

		if(joystickInput != null && joystickInput.IsValid)
		{
			// Held when the rest-relative value is at least INPUT_THRESHOLD (0.5).
			return joystickInput.IsPressed;
		}
		else
		{
			return IsKeyHeldDown(keyCode);
		}
	}

	public bool ButtonJustPressed(ButtonType button)
	{
		return ButtonJustPressed(GetKeycodeFromButtonType(button), GetJoystickInputFromButtonType(button));
	}

	bool ButtonJustPressed(KeyCode keyCode, JoystickInput joystickInput)
	{
		// check if button is of type joystick
		//	return the value of the joystick
		// else
		//	check the key

		if(joystickInput != null && joystickInput.IsValid)
		{
			// Edge test on the threshold between last frame's stored value and the current one, so
			// it is true for one Update tick per crossing.
			return joystickInput.JustPressed;
		}
		else
		{
			return IsKeyJustPressed(keyCode);
		}
	}

	public bool ButtonJustReleased(ButtonType button)
	{
		return ButtonJustReleased(GetKeycodeFromButtonType(button), GetJoystickInputFromButtonType(button));
	}

	bool ButtonJustReleased(KeyCode keyCode, JoystickInput joystickInput)
	{
		// check if button is of type joystick
		//	return the value of the joystick
		// else
		//	check the key

		if(joystickInput != null && joystickInput.IsValid)
		{
			return joystickInput.JustReleased;
		}
		else
		{
			return IsKeyJustReleased(keyCode);
		}
	}

	/// <summary>
	/// Receives the action being rebound, whether a key (true) or an axis (false) was taken, and
	/// whether the rebind was cancelled.
	/// </summary>
	public delegate void FinishedGettingInputForButton(ButtonType buttonType, bool isKeycode, bool wasCancelled);



	/// <summary>
	/// One direction of one named axis. The value is measured from m_DefaultValue, the rest
	/// reading, and only movement toward the bound side counts, so each physical axis is
	/// represented by two entries.
	/// </summary>
	public class JoystickInput
	{
		/// <summary>
		/// Name used to mark an entry that reads no axis; IsValid compares against it and persisted
		/// bindings store it for dud entries.
		/// </summary>
		public const string NULL_AXIS = "NULL_AXIS";
		public const float INPUT_THRESHOLD = 0.5f;

		public string m_AxisName;
		public float m_CurrentValue;
		public float m_PrevValue;
		public float m_DefaultValue;
		public bool m_IsPositive = true;

		/// <summary>
		/// Builds the dud entry: NULL_AXIS with m_IsPositive left true by its initializer.
		/// </summary>
		public JoystickInput()
		{
			ClearInput();
		}

		/// <summary>
		/// Does not call ClearInput, so the axis name given here stays in place.
		/// </summary>
		public JoystickInput(string axisName, bool isPositive)
		{
			m_AxisName = axisName;
			m_IsPositive = isPositive;
		}

		public bool IsValid { get { return m_AxisName != NULL_AXIS; } }
		/// <summary>
		/// m_PrevValue holds the previous frame's AxisValue, already rest-relative and clamped, so
		/// both sides of each comparison use the same units.
		/// </summary>
		public bool JustPressed { get { return AxisValue >= INPUT_THRESHOLD && m_PrevValue < INPUT_THRESHOLD; } }
		public bool JustReleased { get { return AxisValue < INPUT_THRESHOLD && m_PrevValue >= INPUT_THRESHOLD; } }
		public bool IsPressed { get { return AxisValue >= INPUT_THRESHOLD; } }
		public int IsPositiveInt {
			get {
				return m_IsPositive ? 1 : 0;
			}
			// Any value of 0 or below means negative and anything above means positive, so 1 and 0
			// round-trip the sign stored in PlayerPrefs.
			set {
				if(value <= 0)
					m_IsPositive = false;
				else
					m_IsPositive = true;
			}
		}
		public float AxisValue {
			get {
				// check for valid axis
				if(IsValid)
				{
					// Example: rest 0.1, reading -0.5 gives -0.6; a negative binding keeps -0.6
					// and returns 0.6 (pressed), while a positive binding clamps to 0 and returns
					// 0.
					float retVal = m_CurrentValue - m_DefaultValue;
					if(m_IsPositive) // positive axis, clear negative input aka -0.2f --> 0.0f, 0.2f --> 0.2f
					{
						retVal = Mathf.Max(0, retVal);
					}
					else // negative axis, clear positive input aka 0.2f --> 0.0f, -0.2f --> -0.2f
					{
						retVal = Mathf.Min(retVal, 0);
					}

					return Mathf.Abs(retVal);
				}
				else
				{
					return 0.0f;
				}
			}
		}

		/// <summary>
		/// Skips dud entries so their rest value stays at its default of 0.
		/// </summary>
		public void UpdateDefaultJoystickValue()
		{
			if(IsValid)
			{
				m_DefaultValue = MogaInput.GetAxis(m_AxisName);
			}
		}

		public void UpdateJoystick()
		{
			// check for valid axis
			if(IsValid)
			{
				// Order matters: AxisValue still uses the old reading, so m_PrevValue becomes last
				// frame's value before the new reading is stored.
				m_PrevValue = AxisValue;
				m_CurrentValue = MogaInput.GetAxis(m_AxisName);
			}
			else
			{
				// Dud entries stay at zero, so they never report pressed or any edge.
				m_CurrentValue = 0;
				m_PrevValue = 0;
			}
		}

		public void ClearInput()
		{
			m_AxisName = NULL_AXIS;
		}
	}

	//Singleton stuff -------------------------------
	private static ControllerInputManager m_Instance;
	/// <summary>
	/// Null until the first instance runs Awake; HasChangedControllerInput checks it before use.
	/// </summary>
	public static ControllerInputManager Instance { get { return m_Instance; } }

	/// <summary>
	/// Static initializer built from the constants below; since those are compile-time constants,
	/// the array is filled correctly even though they are declared after it.
	/// </summary>
	public static string[] ALL_AXIS_NAMES = { AXIS_1, AXIS_2, AXIS_3, AXIS_4, AXIS_5, AXIS_6, AXIS_7, AXIS_8, AXIS_9, AXIS_10 };
	public const string AXIS_1 = "AXIS_1";
	public const string AXIS_2 = "AXIS_2";
	public const string AXIS_3 = "AXIS_3";
	public const string AXIS_4 = "AXIS_4";
	public const string AXIS_5 = "AXIS_5";
	public const string AXIS_6 = "AXIS_6";
	public const string AXIS_7 = "AXIS_7";
	public const string AXIS_8 = "AXIS_8";
	public const string AXIS_9 = "AXIS_9";
	public const string AXIS_10 = "AXIS_10";

	/// <summary>
	/// Prefixes combined with per-action suffixes in the save and load methods; changing one
	/// orphans previously saved values.
	/// </summary>
	const string INPUT_PLAYER_PREFS = "ppInput";
	const string INPUT_PLAYER_PREFS_JOYSTICK_AXIS_NAME = "ppInputJoystickAxis";
	const string INPUT_PLAYER_PREFS_JOYSTICK_IS_POSITIVE = "ppInputJoystickPos";
	const string INPUT_PLAYER_PREFS_INIT = "ppInput.init";
	/// <summary>
	/// Separate flag for whether the player rebound anything; when it is absent,
	/// HasChangedControllerInput falls back to comparing against the XboxDefaults set.
	/// </summary>
	const string HAS_CHANGED_INPUT_PP_KEY = "ppInput.ChangedInputValues";

	//keys
	KeyCode m_FireButton;
	KeyCode m_ReloadButton;
	KeyCode m_NextWeaponButton;
	KeyCode m_PrevWeaponButton;
	KeyCode m_MoveUpButton;
	KeyCode m_MoveDownButton;
	KeyCode m_MoveLeftButton;
	KeyCode m_MoveRightButton;
	KeyCode m_HellfireButton;
	KeyCode m_RedeemerButton;

	JoystickInput[] m_AllPossibleJoystickInputs;
	JoystickInput m_FireButtonJoystick;
	JoystickInput m_ReloadButtonJoystick;
	JoystickInput m_NextWeaponButtonJoystick;
	JoystickInput m_PrevWeaponButtonJoystick;
	JoystickInput m_MoveUpButtonJoystick;
	JoystickInput m_MoveDownButtonJoystick;
	JoystickInput m_MoveLeftButtonJoystick;
	JoystickInput m_MoveRightButtonJoystick;
	JoystickInput m_HellfireButtonJoystick;
	JoystickInput m_RedeemerButtonJoystick;

	/// <summary>
	/// Shared placeholder whose IsValid is false; bindings hold it instead of null, and the save
	/// code reads its fields without a null check.
	/// </summary>
	JoystickInput m_DudJoystickInput = new JoystickInput(); //just so we always have a joystick input instead of null

	/// <summary>
	/// True only between the end of the five-frame delay and the frame a rebind finishes or is
	/// cancelled; Update polls for new input only while it is set.
	/// </summary>
	bool m_IsGettingJoystickInput;
	ButtonType m_GettingInputForButtonType;
	FinishedGettingInputForButton m_ButtonInputCallback;

	/// <summary>
	/// These setters change the key in memory only and do not save; the value reaches PlayerPrefs
	/// only when a later save runs.
	/// </summary>
	public KeyCode FireButton { get { return m_FireButton; } set { m_FireButton = value; } }
	public KeyCode ReloadButton { get { return m_ReloadButton; } set { m_ReloadButton = value; } }
	public KeyCode NextWeaponButton { get { return m_NextWeaponButton; } set { m_NextWeaponButton = value; } }
	public KeyCode PreviousWeaponButton { get { return m_PrevWeaponButton; } set { m_PrevWeaponButton = value; } }
	public KeyCode MoveUpButton { get { return m_MoveUpButton; } set { m_MoveUpButton = value; } }
	public KeyCode MoveDownButton { get { return m_MoveDownButton; } set { m_MoveDownButton = value; } }
	public KeyCode MoveLeftButton { get { return m_MoveLeftButton; } set { m_MoveLeftButton = value; } }
	public KeyCode MoveRightButton { get { return m_MoveRightButton; } set { m_MoveRightButton = value; } }
	public KeyCode HellfireButton { get { return m_HellfireButton; } set { m_HellfireButton = value; } }
	public KeyCode RedeemerButton { get { return m_RedeemerButton; } set { m_RedeemerButton = value; } }

	/// <summary>
	/// Acts only while the flag is set; a call during the five-frame start delay finds it false and
	/// leaves the callback pending. The callback is cleared after use so it fires once.
	/// </summary>
	public void CancelSetKey()
	{
		if(m_IsGettingJoystickInput)
		{
			m_IsGettingJoystickInput = false;

			if(m_ButtonInputCallback != null)
			{
				m_ButtonInputCallback(m_GettingInputForButtonType, false, true);
				m_ButtonInputCallback = null;
			}
		}
	}

	/// <summary>
	/// The delay lets the input that completed the rebind pass before the callback runs; the
	/// callback is read when the delay ends, so a newer StartGettingInputToSetButton call replaces
	/// the one that gets invoked.
	/// </summary>
	IEnumerator FireCallbackDelayed(int numFrames, ButtonType type, bool isKeycode, bool wasCancelled)
	{
		//wait for frames
		for(int i = 0; i < numFrames; ++i)
		{
			yield return null;
		}

		if(m_ButtonInputCallback != null)
		{
			m_ButtonInputCallback(type, isKeycode, wasCancelled);
			m_ButtonInputCallback = null;
		}
	}

	void UpdateGettingJoystickInput()
	{
		// Escape is checked before any key list, so it always cancels and can never be bound to an
		// action by this flow.
		if(MogaInput.GetKeyDown(KeyCode.Escape))
		{
			m_IsGettingJoystickInput = false;

			if(m_ButtonInputCallback != null)
			{
				m_ButtonInputCallback(m_GettingInputForButtonType, false, true);
				m_ButtonInputCallback = null;
			}
		}
		else
		{
			List<KeyCode> keyList = null;
			if(MogaInput.anyKey) {
				// Only the first key of the list is bound when several are pressed in the same
				// frame.
				keyList = Util.GetAllKeysPressed();
			}

			// check keys first
			// then check all joysticks
			if(keyList != null && keyList.Count > 0)
			{
				SetKeyBinding(m_GettingInputForButtonType, keyList[0]);

				m_IsGettingJoystickInput = false;
				// Persisting this flag makes Start skip the MogaInput presets on later runs.
				HasChangedControllerInput = true;

				StartCoroutine(FireCallbackDelayed(1, m_GettingInputForButtonType, true, false));
			}
			else
			{
				// check joysticks
				foreach(JoystickInput ji in m_AllPossibleJoystickInputs)
				{
					// Takes the first entry in array order that crossed the threshold this frame,
					// so with two axes crossing together the lower axis number wins, and for a
					// single axis only the side that moved can match.
					if(ji.JustPressed)
					{
						SetJoystickInput(m_GettingInputForButtonType, ji);

						m_IsGettingJoystickInput = false;
						HasChangedControllerInput = true;

						StartCoroutine(FireCallbackDelayed(1, m_GettingInputForButtonType, false, false));

						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Stores the target and callback at once but only starts listening after five frames; a second
	/// call before completion overwrites both and starts another delay coroutine.
	/// </summary>
	public void StartGettingInputToSetButton(ButtonType buttonToSet, FinishedGettingInputForButton callback)
	{
		m_GettingInputForButtonType = buttonToSet;
		m_ButtonInputCallback = callback;

		StartCoroutine(SetGettingInputToTrueDelayed(5)); //ensure the button release from the previous button press is out of the way
	}

	IEnumerator SetGettingInputToTrueDelayed(int numFrames)
	{
		//wait for frames
		for(int i = 0; i < numFrames; ++i)
		{
			yield return null;
		}
		
		m_IsGettingJoystickInput = true;
	}

	/// <summary>
	/// A stored flag wins whenever it exists; otherwise, any binding set other than XboxDefaults,
	/// including the MogaInput presets, counts as changed, and with no instance the answer is
	/// false.
	/// </summary>
	public static bool HasChangedControllerInput
	{
		get
		{
			if(PlayerPrefs.HasKey(HAS_CHANGED_INPUT_PP_KEY))
			{
				return PlayerPrefs.GetInt(HAS_CHANGED_INPUT_PP_KEY, 0) == 1;
			}
			else if(Instance != null)
			{
				return !Instance.IsUsingDefaultKeybindings();
			}
			else
			{
				return false;
			}
		}
		set { PlayerPrefs.SetInt(HAS_CHANGED_INPUT_PP_KEY, value ? 1 : 0); }		
	}
}
