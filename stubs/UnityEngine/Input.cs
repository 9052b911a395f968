// A stand-in for the Unity engine: its input, reading the keys pressed in the current frame through
// the named axes and buttons that the start sets, as the engine's input manager settings would.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Backspace,
		Return,
		Escape,
		Space,
		A,
		D,
		E,
		Q,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow,
		Keypad0,
		RightControl
	}

	public static class Input
	{
		internal static HashSet<KeyCode> m_tKeys = new HashSet<KeyCode>();

		static Dictionary<string, KeyCode[]> m_tAxes = new Dictionary<string, KeyCode[]>();

		// An axis reads -1 for its negative key and 1 for either positive key; a button is an axis
		// whose positive key was pressed.
		public static void SetAxis(string sName, KeyCode eNegative, KeyCode ePositive, KeyCode eAltPositive = KeyCode.None)
		{
			m_tAxes[sName] = new KeyCode[] { eNegative, ePositive, eAltPositive };
		}

		public static float GetAxis(string axisName)
		{
			KeyCode[] tKeys = m_tAxes[axisName];
			return (GetKeyDown(tKeys[1]) || GetKeyDown(tKeys[2]) ? 1.0f : 0.0f) - (GetKeyDown(tKeys[0]) ? 1.0f : 0.0f);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return GetAxis(buttonName) > 0.0f;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key != KeyCode.None && m_tKeys.Contains(key);
		}

		// Key names as the engine writes them, such as "return".
		public static bool GetKeyDown(string name)
		{
			KeyCode eKey;
			return System.Enum.TryParse(name, true, out eKey) && GetKeyDown(eKey);
		}

		// A key that has no KeyCode here arrives as None, and still counts.
		public static bool anyKeyDown
		{
			get { return m_tKeys.Count > 0; }
		}
	}
}
