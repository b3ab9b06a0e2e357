// Stand-in for the Unity engine (UnityEngine): Object, Component, Behaviour, MonoBehaviour and GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() { return name; }

		internal static bool Dead(Object o) { return o is null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// Called on each clone after Instantiate; map holds original -> copy for the whole copied hierarchy.
		protected internal virtual void OnCloned(Dictionary<Object, Object> map) { }
		internal Object CloneRaw() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

		public static Object Instantiate(Object original) { return Core.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Core.Clone(original, position, rotation); }
		public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) Core.doomed.Add((obj, Time.t + t)); }
		/// <summary>
		/// This does nothing in this stub; Unity marks the target so that it survives the loading
		/// of a new scene.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, isOn, started;
		internal System.Reflection.MethodInfo[] frameMethods;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Animation animation { get { return go.animation; } }

		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : class { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (go is not null) Core.SyncComp(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Core.Invoke(this, methodName, value) as Coroutine;
		}

		public void Invoke(string methodName, float time) { Scheduler.Invoke(this, methodName, time, 0f, false); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Scheduler.Invoke(this, methodName, time, repeatRate, true); }
		public void CancelInvoke(string methodName = null) { Scheduler.Cancel(this, methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal readonly List<Component> comps = new List<Component>();
		internal bool asset, activeFlag = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			objects.Add(this);
		}

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { return activeFlag && !destroyed && !asset && (transform.parentT is null || transform.parentT.go.activeInHierarchy); }
		}
		internal bool InScene { get { return !asset && (transform.parentT is null || transform.parentT.go.InScene); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Core.Sync(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in Subtree()) g.activeFlag = state;
			Core.Sync(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Core.SyncComp(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in comps) if (c is T t) return t;
			return null;
		}

		public Component GetComponent(Type type) { return comps.Find(type.IsInstanceOfType); }

		public Component GetComponent(string type)
		{
			return comps.Find(c =>
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type || t.FullName == type) return true;
				return false;
			});
		}

		public T[] GetComponents<T>() where T : class { return Collect<T>(new List<GameObject> { this }, true); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return Collect<T>(Subtree(), includeInactive); }
		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		static T[] Collect<T>(List<GameObject> gos, bool includeInactive) where T : class
		{
			List<T> found = new List<T>();
			foreach (GameObject g in gos)
				if (includeInactive || g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is T t) found.Add(t);
			return found.ToArray();
		}

		// Inactive objects get no messages; every MonoBehaviour on the object is reached, enabled or not.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in comps.ToArray())
					if (c is MonoBehaviour && !c.destroyed) received |= Core.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// Active objects by name, or by a path "a/b" (a leading "/" means from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
			foreach (GameObject g in objects)
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && t is not null && t.go.name == parts[i]; i--) t = t.parentT;
				if (i < 0 && (!name.StartsWith("/") || t is null)) return g;
			}
			return null;
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(transform, list);
			return list;
		}

		static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t.go);
			foreach (Transform c in t.children) AddTree(c, list);
		}
	}
}
