// Stand-in for Unity's UnityEngine.Input: keys, buttons and axes are set from outside for each frame
// (SetKey, SetButton, SetAxis); Down/Up are worked out against the previous frame in EngineLoop.Step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
		static readonly HashSet<string> s_Buttons = new HashSet<string>();
		static HashSet<string> s_PrevButtons = new HashSet<string>();
		static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();
		static readonly HashSet<string> s_ButtonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Vector3 s_MousePosition;

		/// <summary>Holds (true) or releases (false) a key; mouse buttons are KeyCode.Mouse0 and on.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (down) s_Keys.Add(key);
			else s_Keys.Remove(key);
		}

		/// <summary>Holds (true) or releases (false) a virtual button of the Input Manager.</summary>
		public static void SetButton(string buttonName, bool down)
		{
			if (down) s_Buttons.Add(buttonName);
			else s_Buttons.Remove(buttonName);
		}

		/// <summary>Sets the value (-1..1) that GetAxis/GetAxisRaw return for an axis.</summary>
		public static void SetAxis(string axisName, float value)
		{
			s_Axes[axisName] = value;
		}

		internal static void Reset()
		{
			s_Keys.Clear();
			s_PrevKeys.Clear();
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			s_Buttons.Clear();
			s_PrevButtons.Clear();
			s_ButtonsDown.Clear();
			s_ButtonsUp.Clear();
			s_Axes.Clear();
			s_MousePosition = Vector3.zero;
		}

		internal static void BeginFrame()
		{
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			foreach (KeyCode k in s_Keys) if (!s_PrevKeys.Contains(k)) s_KeysDown.Add(k);
			foreach (KeyCode k in s_PrevKeys) if (!s_Keys.Contains(k)) s_KeysUp.Add(k);
			s_PrevKeys = new HashSet<KeyCode>(s_Keys);

			s_ButtonsDown.Clear();
			s_ButtonsUp.Clear();
			foreach (string b in s_Buttons) if (!s_PrevButtons.Contains(b)) s_ButtonsDown.Add(b);
			foreach (string b in s_PrevButtons) if (!s_Buttons.Contains(b)) s_ButtonsUp.Add(b);
			s_PrevButtons = new HashSet<string>(s_Buttons);
		}

		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

		public static bool GetButton(string buttonName) { return s_Buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_ButtonsDown.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return s_ButtonsUp.Contains(buttonName); }

		/// <summary>
		/// An axis that was never set gives 0 in this stub, unlike Unity, which throws for an axis
		/// not set up in the Input Manager; Unity also smooths keyboard axes here, which this stub
		/// does not.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return axisName != null && s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>
		/// Always zero in this stub, as nothing sets it; Unity reports the pointer's position in
		/// screen pixels.
		/// </summary>
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		/// <summary>
		/// Always empty in this stub; Unity lists the names of connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }
	}
}
