// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: plain input state, empty unless the host sets it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Only None and Escape exist here, unlike Unity's KeyCode, which lists every key. Escape keeps
	/// Unity's value of 27.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	// The host sets the state between frames (SetTouches, SetMouseButton, SetKey) and calls EndFrame()
	// after each frame, which clears the "this frame" down/up flags.
	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static readonly HashSet<int> s_Mouse = new HashSet<int>(), s_MouseDown = new HashSet<int>(), s_MouseUp = new HashSet<int>();
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;

		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Vector3 mousePosition { get; set; }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}

		public static bool GetMouseButton(int button) { return s_Mouse.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return s_MouseDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_MouseUp.Contains(button); }

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		// Virtual buttons of the default input settings: "Fire1" is the left mouse button (a touch on phones).
		public static bool GetButtonDown(string buttonName) { return GetMouseButtonDown(ButtonToMouse(buttonName)); }
		public static bool GetButtonUp(string buttonName) { return GetMouseButtonUp(ButtonToMouse(buttonName)); }

		/// <summary>
		/// Only the mouse buttons count here. In Unity's default settings, left Ctrl, Alt and Shift
		/// also press Fire1, Fire2 and Fire3.
		/// </summary>
		static int ButtonToMouse(string buttonName)
		{
			switch (buttonName) {
				case "Fire1": return 0;
				case "Fire2": return 1;
				case "Fire3": return 2;
			}
			throw new ArgumentException("Input Button " + buttonName + " is not setup.");
		}

		// --- host side (not Unity API) ---
		public static void SetTouches(params Touch[] value) { s_Touches = value != null ? (Touch[])value.Clone() : new Touch[0]; }

		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && s_Mouse.Add(button)) s_MouseDown.Add(button);
			else if (!pressed && s_Mouse.Remove(button)) s_MouseUp.Add(button);
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && s_Keys.Add(key)) s_KeysDown.Add(key);
			else if (!pressed && s_Keys.Remove(key)) s_KeysUp.Add(key);
		}

		public static void EndFrame()
		{
			s_MouseDown.Clear(); s_MouseUp.Clear();
			s_KeysDown.Clear(); s_KeysUp.Clear();
		}

		public static void Reset()
		{
			s_Touches = new Touch[0];
			s_Mouse.Clear(); s_Keys.Clear();
			EndFrame();
		}
	}
}
