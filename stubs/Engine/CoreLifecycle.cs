// Stand-in for the Unity engine (UnityEngine): messages by reflection, activation, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Core
	{
		internal static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// The most derived method of that name: with an argument, one whose parameter accepts it; else one without parameters.
		static MethodInfo Method(Type type, string name, object arg)
		{
			var key = (type, name, arg?.GetType());
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo none = null, one = null, oneNull = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) none ??= m;
					else if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) one ??= m;
					else if (ps.Length == 1 && arg == null && !ps[0].ParameterType.IsValueType) oneNull ??= m;
				}
			return methods[key] = one ?? none ?? oneNull;
		}

		internal static readonly string[] FrameMessages = { "Start", "Update", "LateUpdate", "FixedUpdate", "OnGUI" };
		static readonly Dictionary<Type, MethodInfo[]> frameMethods = new Dictionary<Type, MethodInfo[]>();

		internal static MethodInfo FrameMethod(Component c, int index)
		{
			if (c.frameMethods == null && !frameMethods.TryGetValue(c.GetType(), out c.frameMethods))
				frameMethods[c.GetType()] = c.frameMethods = Array.ConvertAll(FrameMessages, n => Method(c.GetType(), n, null));
			return c.frameMethods[index];
		}

		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name, arg);
			if (m == null) return false;
			Run(c, m, arg);
			return true;
		}

		// Runs the method; one returning IEnumerator is started as a coroutine and its Coroutine returned.
		internal static object Invoke(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name, arg);
			return m == null ? null : Run(c, m, arg);
		}

		internal static object Run(Component c, MethodInfo m, object arg)
		{
			try
			{
				object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
				return r is IEnumerator e && c is MonoBehaviour mb ? mb.StartCoroutine(e) : r;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		internal static void Sync(GameObject root)
		{
			foreach (GameObject g in root.Subtree())
				foreach (Component c in g.comps.ToArray()) SyncComp(c);
		}

		// Brings a component in line with its object's activity: Awake once when first active, then OnEnable/OnDisable.
		internal static void SyncComp(Component c)
		{
			if (c.destroyed) return;
			GameObject g = c.go;
			if (!c.awoken && g.activeInHierarchy) { c.awoken = true; Call(c, "Awake"); }
			bool on = !c.destroyed && g.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
			if (on && !c.isOn) { c.isOn = true; Call(c, "OnEnable"); }
			else if (!on && c.isOn) { c.isOn = false; Call(c, "OnDisable"); }
			if (!g.activeInHierarchy && c is MonoBehaviour mb) Scheduler.Stop(mb, false);
		}

		internal static void DestroyDue()
		{
			foreach (var d in doomed.ToArray())
				if (d.due <= Time.t + 1e-6) { doomed.Remove(d); DestroyNow(d.obj); }
		}

		internal static void DestroyNow(Object o)
		{
			// Destroying a Transform is ignored silently in this stub, whereas Unity refuses it
			// with a logged error telling the caller to destroy the game object instead.
			if (Object.Dead(o) || o is Transform) return;
			if (o is Component comp)
			{
				Kill(new[] { comp });
				comp.go.comps.Remove(comp);
				return;
			}
			if (!(o is GameObject g)) { o.destroyed = true; return; }
			List<GameObject> tree = g.Subtree();
			Kill(tree.SelectMany(x => x.comps).ToArray());
			foreach (GameObject x in tree) { x.destroyed = true; GameObject.objects.Remove(x); }
			g.transform.parentT?.children.Remove(g.transform);
			g.transform.parentT = null;
		}

		static void Kill(Component[] comps)
		{
			foreach (Component c in comps) if (c.isOn) { c.isOn = false; Call(c, "OnDisable"); }
			foreach (Component c in comps)
			{
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				if (c is MonoBehaviour mb) Scheduler.Stop(mb, true);
			}
		}

		// Deep copy of the whole hierarchy; references into it are remapped to the copies, then OnCloned runs on each copy.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src is null)
			{
				Object o = original.CloneRaw();
				map[original] = o;
				o.OnCloned(map);
				return o;
			}
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			foreach (Object o in map.Values) if (o is Component c && !(o is Transform)) Remap(c, map);
			foreach (Object o in map.Values.ToArray()) o.OnCloned(map);
			Sync(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.name) { tag = s.tag, layer = s.layer, activeFlag = s.activeFlag };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.CopyLocal(s.transform, parent);
			foreach (Component c in s.comps)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, so private and non-serialized fields keep
				// the original's values (collections and nested objects are shared, apart from the
				// arrays and List<T> fields that Remap copies). Unity's Instantiate copies only
				// serialized fields and leaves the rest at their defaults.
				Component k = (Component)c.CloneRaw();
				k.go = g;
				k.awoken = k.isOn = k.started = false;
				g.comps.Add(k);
				map[c] = k;
			}
			foreach (Transform child in s.transform.children.ToArray()) CopyTree(child.go, g.transform, map);
			return g;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					object v = f.GetValue(c);
					if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); }
					else if (v is Array a) f.SetValue(c, RemapList((Array)a.Clone(), map));
					else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, RemapList((IList)Activator.CreateInstance(v.GetType(), v), map));
				}
		}

		static IList RemapList(IList list, Dictionary<Object, Object> map)
		{
			Type e = list is Array a ? a.GetType().GetElementType() : list.GetType().GetGenericArguments()[0];
			if (!e.IsValueType)
				for (int i = 0; i < list.Count; i++)
					if (list[i] is Object o && map.TryGetValue(o, out Object n)) list[i] = n;
			return list;
		}
	}
}
