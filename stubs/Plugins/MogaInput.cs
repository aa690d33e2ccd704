// Stand-in for the MOGA game-controller plug-in. No controller is connected unless a test
// connects one; while none is, every controller query answers as with no controller (no keys, axes 0).
// Like the plug-in, GetKey/GetKeyDown/GetKeyUp/anyKey also report the keyboard (the engine's Input),
// so a key counts when it is held on the keyboard or on a connected controller.
// RegisterInputKey/RegisterInputAxis map Unity key codes / axis names to MOGA key codes / axes.
// Key values follow MOGA: 0 = not pressed, 1 = pressed, 2 = pressed and repeating. A value set between
// frames is read from the next frame on; during that frame the old value is the previous one, after it
// the previous value is the current one again (the controller is polled once a frame).
using System.Collections.Generic;
using UnityEngine;

public class MogaInput
{
	public enum Controller
	{
		None,
		Pocket,
		Pro
	}

	private static Controller s_Connected = Controller.None;
	private static readonly Dictionary<KeyCode, int> s_KeyMap = new Dictionary<KeyCode, int>();
	private static readonly Dictionary<string, int> s_AxisMap = new Dictionary<string, int>();
	private static readonly Dictionary<int, int> s_CurKeys = new Dictionary<int, int>();
	private static readonly Dictionary<int, int> s_PrevKeys = new Dictionary<int, int>();
	private static readonly Dictionary<int, float> s_CurAxes = new Dictionary<int, float>();
	private static readonly Dictionary<int, float> s_PrevAxes = new Dictionary<int, float>();
	private static readonly Dictionary<int, int> s_KeyChangeFrame = new Dictionary<int, int>();
	private static readonly Dictionary<int, int> s_AxisChangeFrame = new Dictionary<int, int>();

	/// <summary>Stand-in for tests: connects a MOGA Pocket or Pro (None disconnects and releases everything).</summary>
	public static void StandInConnect(Controller controller)
	{
		s_Connected = controller;
		if (controller == Controller.None)
		{
			s_CurKeys.Clear();
			s_PrevKeys.Clear();
			s_CurAxes.Clear();
			s_PrevAxes.Clear();
			s_KeyChangeFrame.Clear();
			s_AxisChangeFrame.Clear();
		}
	}

	/// <summary>Stand-in for tests: the controller reports a new value (0/1/2) for a MOGA key code; the old value becomes the previous one.</summary>
	public static void StandInSetKeycode(int mogaKey, int value)
	{
		s_PrevKeys[mogaKey] = Read(s_CurKeys, mogaKey);
		s_CurKeys[mogaKey] = value;
		s_KeyChangeFrame[mogaKey] = NextPolledFrame;
	}

	/// <summary>Stand-in for tests: the controller reports a new value (-1..1) for a MOGA axis; the old value becomes the previous one.</summary>
	public static void StandInSetAxis(int mogaAxis, float value)
	{
		s_PrevAxes[mogaAxis] = Read(s_CurAxes, mogaAxis);
		s_CurAxes[mogaAxis] = value;
		s_AxisChangeFrame[mogaAxis] = NextPolledFrame;
	}

	public static void RegisterInputKey(KeyCode key, int mogaKey)
	{
		s_KeyMap[key] = mogaKey;
	}

	public static void RegisterInputAxis(string axisName, int mogaAxis)
	{
		s_AxisMap[axisName] = mogaAxis;
	}

	public static bool AnyMogaIsConnected()
	{
		return s_Connected != Controller.None;
	}

	public static bool MogaPocketIsConnected()
	{
		return s_Connected == Controller.Pocket;
	}

	public static bool MogaProIsConnected()
	{
		return s_Connected == Controller.Pro;
	}

	public static int GetCurrentKeycodeValue(int mogaKey)
	{
		return AnyMogaIsConnected() ? Read(s_CurKeys, mogaKey) : 0;
	}

	public static int GetPreviousKeycodeValue(int mogaKey)
	{
		return AnyMogaIsConnected() ? Read(ChangedThisFrame(s_KeyChangeFrame, mogaKey) ? s_PrevKeys : s_CurKeys, mogaKey) : 0;
	}

	public static float GetCurrentAxisValue(int mogaAxis)
	{
		return AnyMogaIsConnected() ? Read(s_CurAxes, mogaAxis) : 0f;
	}

	public static float GetPreviousAxisValue(int mogaAxis)
	{
		return AnyMogaIsConnected() ? Read(ChangedThisFrame(s_AxisChangeFrame, mogaAxis) ? s_PrevAxes : s_CurAxes, mogaAxis) : 0f;
	}

	/// <summary>Whether any keyboard key or any registered controller key is held.</summary>
	public static bool anyKey
	{
		get
		{
			if (Input.anyKey)
			{
				return true;
			}
			foreach (int mogaKey in s_KeyMap.Values)
			{
				if (GetCurrentKeycodeValue(mogaKey) != 0)
				{
					return true;
				}
			}
			return false;
		}
	}

	public static bool GetKey(KeyCode key)
	{
		return Input.GetKey(key) || CurKey(key) != 0;
	}

	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key) || (CurKey(key) != 0 && PrevKey(key) == 0);
	}

	public static bool GetKeyUp(KeyCode key)
	{
		return Input.GetKeyUp(key) || (CurKey(key) == 0 && PrevKey(key) != 0);
	}

	public static float GetAxis(string axisName)
	{
		int mogaAxis;
		return s_AxisMap.TryGetValue(axisName, out mogaAxis) ? GetCurrentAxisValue(mogaAxis) : 0f;
	}

	private static int CurKey(KeyCode key)
	{
		int mogaKey;
		return s_KeyMap.TryGetValue(key, out mogaKey) ? GetCurrentKeycodeValue(mogaKey) : 0;
	}

	private static int PrevKey(KeyCode key)
	{
		int mogaKey;
		return s_KeyMap.TryGetValue(key, out mogaKey) ? GetPreviousKeycodeValue(mogaKey) : 0;
	}

	// The frame from which a value set now is read: this one when set by a script during a frame, else the next.
	private static int NextPolledFrame
	{
		get { return Engine.InFrame ? Time.frameCount : Time.frameCount + 1; }
	}

	private static bool ChangedThisFrame(Dictionary<int, int> changeFrames, int id)
	{
		int frame;
		return changeFrames.TryGetValue(id, out frame) && frame == Time.frameCount;
	}

	private static T Read<T>(Dictionary<int, T> values, int id)
	{
		T value;
		values.TryGetValue(id, out value);
		return value;
	}
}
