// A stand-in for the Unity engine: its objects and components, holding only what the game's
// scripts and its start call.
using System.Collections.Generic;

namespace UnityEngine
{
	// Equals stays the reference's own: only == and != treat a destroyed object as null.
#pragma warning disable CS0660, CS0661
	public class Object
	{
		internal bool m_bDestroyed;

		public string name { get; set; }

		// A destroyed object equals null and converts to false, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool bANull = (object)a == null || a.m_bDestroyed;
			bool bBNull = (object)b == null || b.m_bDestroyed;
			return bANull || bBNull ? bANull && bBNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object tObject)
		{
			return tObject != null;
		}

		// Clones the original's GameObject with all its components, their fields copied, and returns
		// the clone's counterpart of the original.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject tSource = original as GameObject ?? ((Component)original).gameObject;
			GameObject tClone = (GameObject)tSource.MemberwiseClone();
			tClone.m_tComponents = new List<Component>();
			foreach(Component tComponent in tSource.m_tComponents)
			{
				Component tCopy = (Component)tComponent.MemberwiseClone();
				tCopy.gameObject = tClone;
				if(tCopy is MonoBehaviour tBehaviour)
				{
					tBehaviour.m_bAwoken = false;
					tBehaviour.m_bStarted = false;
				}
				tClone.m_tComponents.Add(tCopy);
			}
			tClone.transform.position = position;
			Engine.m_tObjects.Add(tClone);
			Engine.Awake(tClone);

			if(original is GameObject)
			{
				return tClone;
			}
			return tClone.m_tComponents[tSource.m_tComponents.IndexOf((Component)original)];
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0.0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.m_tDestroyQueue.Add((obj, Time.time + t));
		}
	}

#pragma warning restore CS0660, CS0661

	public sealed class GameObject : Object
	{
		internal List<Component> m_tComponents = new List<Component>();

		bool m_bActive = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.m_tObjects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)m_tComponents[0]; }
		}

		public bool activeSelf
		{
			get { return m_bActive; }
		}

		public void SetActive(bool value)
		{
			m_bActive = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T tComponent = new T();
			tComponent.gameObject = this;
			m_tComponents.Add(tComponent);
			return tComponent;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component tComponent in m_tComponents)
			{
				if(tComponent is T)
				{
					return (T)tComponent;
				}
			}
			return null;
		}

		// Active objects only, as in the engine.
		public static GameObject Find(string name)
		{
			return Engine.m_tObjects.Find(tObject => tObject.m_bActive && tObject.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		// The Renderer on the same object, as the engine's fourth version had it.
		public Renderer renderer
		{
			get { return gameObject.GetComponent<Renderer>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 eulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken;
		internal bool m_bStarted;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class Material : Object
	{
	}

	// There is no sound device: a source keeps its state only.
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class GUITexture : Behaviour
	{
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeFieldAttribute : System.Attribute
	{
	}
}
