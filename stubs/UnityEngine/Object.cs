// Stand-in for the Unity engine's object model (no registry serves the engine): only the members
// that the game's scripts and the start call. Objects live in one scene that Engine runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public static implicit operator bool(Object o)
		{
			return (object)o != null;
		}

		// a blank asset of that type named after the asset: the stand-in's assets hold no art
		internal static Object Placeholder(string name, Type type)
		{
			Object o = (Object)RuntimeHelpers.GetUninitializedObject(type);
			o.name = name;
			return o;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return this.gameObject.transform; }
		}

		public override string name
		{
			get { return this.gameObject.name; }
			set { this.gameObject.name = value; }
		}

		public Component GetComponent(Type type)
		{
			return this.gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;

		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(routine);
		}
	}

	public class Transform : Component
	{
		public Quaternion rotation = new Quaternion(0f, 0f, 0f, 1f);

		public Vector3 forward
		{
			get { return this.rotation * new Vector3(0f, 0f, 1f); }
		}
	}

	public class Camera : Behaviour
	{
		// the camera on the active GameObject tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.scene)
				{
					if (go.active && go.tag == "MainCamera")
					{
						return go.GetComponent(typeof(Camera)) as Camera;
					}
				}
				return null;
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();

		internal List<Component> components = new List<Component>();

		private bool activeSelf = true;

		public string tag = "Untagged";

		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			this.transform = (Transform)this.AddComponent(typeof(Transform));
			GameObject.scene.Add(this);
		}

		// set false to add components and fill their fields before Awake, then true to wake them
		public bool active
		{
			get { return this.activeSelf; }
			set
			{
				this.activeSelf = value;
				foreach (Component c in this.components.ToArray())
				{
					this.Wake(c);
				}
			}
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			this.components.Add(c);
			this.Wake(c);
			return c;
		}

		public Component AddComponent(string className)
		{
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null)
				{
					return this.AddComponent(t);
				}
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in this.components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in GameObject.scene)
			{
				if (go.active && go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		private void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (this.activeSelf && b != null && !b.awoken)
			{
				b.awoken = true;
				Engine.Send(b, "Awake");
			}
		}
	}
}
