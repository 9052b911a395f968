// A stand-in for the Unity engine: its scenes and player loop, and a text screen in place of its
// renderer, holding only what the game's scripts and its start call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		// Called in a frame, the level loads at the end of that frame; else at once.
		public static void LoadLevel(int index)
		{
			Engine.m_iLevelToLoad = index;
			if(!Engine.m_bInFrame)
			{
				Engine.LoadPendingLevel();
			}
		}

		public static void LoadLevel(string name)
		{
			LoadLevel(Engine.m_tLevels.FindIndex(tLevel => tLevel.Item1 == name));
		}
	}

	// The player loop: it builds the registered scenes and runs the scripts frame by frame, as the
	// engine does.
	public static class Engine
	{
		internal static List<GameObject> m_tObjects = new List<GameObject>();
		internal static List<(Object, float)> m_tDestroyQueue = new List<(Object, float)>();
		internal static List<(string, Action)> m_tLevels = new List<(string, Action)>();
		internal static int m_iLevelToLoad = -1;
		internal static bool m_bInFrame;

		// Scenes are registered in build order; the builder creates the scene's objects.
		public static void AddLevel(string sName, Action tBuild)
		{
			m_tLevels.Add((sName, tBuild));
		}

		// One frame of the given duration, with the keys pressed in it.
		public static void Frame(float fDuration, params KeyCode[] tKeys)
		{
			Input.m_tKeys = new HashSet<KeyCode>(tKeys);
			Time.deltaTime = fDuration * Time.timeScale;
			Time.time += Time.deltaTime;

			m_bInFrame = true;
			List<MonoBehaviour> tBehaviours = new List<MonoBehaviour>();
			foreach(GameObject tObject in m_tObjects)
			{
				tBehaviours.AddRange(tObject.m_tComponents.OfType<MonoBehaviour>());
			}
			// Every Start of the frame before its first Update.
			foreach(MonoBehaviour tBehaviour in tBehaviours)
			{
				StartOnce(tBehaviour);
			}
			foreach(MonoBehaviour tBehaviour in tBehaviours)
			{
				if(StartOnce(tBehaviour))
				{
					Call(tBehaviour, "Update");
				}
			}
			m_bInFrame = false;

			List<(Object, float)> tDue = m_tDestroyQueue.FindAll(tEntry => tEntry.Item2 <= Time.time);
			m_tDestroyQueue.RemoveAll(tEntry => tEntry.Item2 <= Time.time);
			foreach((Object, float) tEntry in tDue)
			{
				Kill(tEntry.Item1);
			}
			if(m_iLevelToLoad >= 0)
			{
				LoadPendingLevel();
			}
		}

		// Runs frames at about 30 a second with their real durations, reads the keys as they come and
		// draws the given area of the world after each frame, until Ctrl+C.
		public static void Run(int iLeft, int iBottom, int iWidth, int iHeight)
		{
			Console.Write("\x1b[2J");
			Stopwatch tClock = Stopwatch.StartNew();
			double fLast = 0.0;
			while(true)
			{
				List<KeyCode> tKeys = new List<KeyCode>();
				while(Console.KeyAvailable)
				{
					tKeys.Add(ToKeyCode(Console.ReadKey(true).Key));
				}
				double fNow = tClock.Elapsed.TotalSeconds;
				Frame((float)(fNow - fLast), tKeys.ToArray());
				fLast = fNow;
				Console.Write("\x1b[H" + Draw(iLeft, iBottom, iWidth, iHeight));
				Thread.Sleep(33);
			}
		}

		// The renderer's plain stand-in: a text grid of world space, one character a unit, y up.
		static string Draw(int iLeft, int iBottom, int iWidth, int iHeight)
		{
			char[][] tRows = new char[iHeight][];
			for(int y = 0; y < iHeight; ++y)
			{
				tRows[y] = new string(' ', iWidth).ToCharArray();
			}
			foreach(GameObject tObject in m_tObjects)
			{
				if(!tObject.activeSelf)
				{
					continue;
				}
				Vector3 tPos = tObject.transform.position;
				int iX = (int)MathF.Floor(tPos.x + 0.5f) - iLeft;
				int iY = iBottom + iHeight - 1 - (int)MathF.Floor(tPos.y + 0.5f);
				foreach(Component tComponent in tObject.m_tComponents)
				{
					string sText = null;
					if(tComponent is Renderer tRenderer && tRenderer.enabled && tRenderer.material)
					{
						sText = tRenderer.material.name.Substring(0, 1);
					}
					else if(tComponent is TextMesh tMesh)
					{
						sText = Regex.Replace(tMesh.text ?? "", "<[^>]*>", "");
					}
					else if(tComponent is GUITexture tTexture && tTexture.enabled)
					{
						sText = tObject.name;
					}
					if(sText == null)
					{
						continue;
					}
					string[] tLines = sText.Split('\n');
					for(int iLine = 0; iLine < tLines.Length; ++iLine)
					{
						for(int i = 0; i < tLines[iLine].Length; ++i)
						{
							if(iY + iLine >= 0 && iY + iLine < iHeight && iX + i >= 0 && iX + i < iWidth)
							{
								tRows[iY + iLine][iX + i] = tLines[iLine][i];
							}
						}
					}
				}
			}
			return string.Join("\r\n", Array.ConvertAll(tRows, tRow => new string(tRow))) + "\r\n";
		}

		internal static void LoadPendingLevel()
		{
			int iLevel = m_iLevelToLoad;
			m_iLevelToLoad = -1;
			foreach(GameObject tObject in m_tObjects.ToArray())
			{
				Kill(tObject);
			}
			Application.loadedLevelName = m_tLevels[iLevel].Item1;
			m_tLevels[iLevel].Item2();
			foreach(GameObject tObject in m_tObjects.ToArray())
			{
				Awake(tObject);
			}
		}

		internal static void Awake(GameObject tObject)
		{
			foreach(Component tComponent in tObject.m_tComponents.ToArray())
			{
				if(tComponent is MonoBehaviour tBehaviour && tObject.activeSelf && !tBehaviour.m_bAwoken)
				{
					tBehaviour.m_bAwoken = true;
					Call(tBehaviour, "Awake");
				}
			}
		}

		// True when the behaviour runs: alive, enabled and on an active object; Awake and Start come
		// first, once.
		static bool StartOnce(MonoBehaviour tBehaviour)
		{
			if(!tBehaviour || !tBehaviour.enabled || !tBehaviour.gameObject.activeSelf)
			{
				return false;
			}
			Awake(tBehaviour.gameObject);
			if(!tBehaviour.m_bStarted)
			{
				tBehaviour.m_bStarted = true;
				Call(tBehaviour, "Start");
			}
			return true;
		}

		static void Call(MonoBehaviour tBehaviour, string sMethod)
		{
			MethodInfo tMethod = tBehaviour.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if(tMethod != null)
			{
				tMethod.Invoke(tBehaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		static void Kill(Object tObject)
		{
			tObject.m_bDestroyed = true;
			if(tObject is GameObject tGameObject)
			{
				m_tObjects.Remove(tGameObject);
				tGameObject.m_tComponents.ForEach(tComponent => tComponent.m_bDestroyed = true);
			}
		}

		static KeyCode ToKeyCode(ConsoleKey eKey)
		{
			switch(eKey)
			{
				case ConsoleKey.Enter:
					return KeyCode.Return;
				case ConsoleKey.Spacebar:
					return KeyCode.Space;
				case ConsoleKey.NumPad0:
					return KeyCode.Keypad0;
			}
			KeyCode eCode;
			return Enum.TryParse(eKey.ToString(), out eCode) ? eCode : KeyCode.None;
		}
	}
}
