// Stand-in for the immediate-mode GUI of the Unity 4 engine: GUI, GUILayout. Nothing is drawn and there
// is no pointer input here, so no control is ever clicked: Button returns false, Toggle/TextField/scroll
// views return the value passed in.
using System;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);
		static int s_ScrollDepth;

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static string TextField(Rect position, string text) { return text; }
		// The window's contents are laid out by calling its function, as Unity does each GUI pass.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			if (func != null) func(id);
			return clientRect;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { s_ScrollDepth++; return scrollPosition; }
		public static void EndScrollView()
		{
			if (s_ScrollDepth == 0) throw new InvalidOperationException("EndScrollView: no scroll view was begun");
			s_ScrollDepth--;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
	}
}
