// Stand-in of the Unity 4 engine: objects, game objects, components and the transform tree. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		internal bool destroyed;
		internal bool keepOnLoad;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			if (o == null)
				return !this;
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		// Destroy takes effect at the end of the frame, as in the engine.
		public static void Destroy(Object o)
		{
			if (o)
				Host.pendingDestroy.Add(o);
		}

		public static void DestroyImmediate(Object o)
		{
			if (o)
				o.DestroyNow();
		}

		/// <summary>
		/// The flag is ignored and this just calls DestroyImmediate(o). Unity refuses to destroy an
		/// asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowDestroyingAssets)
		{
			DestroyImmediate(o);
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object o)
		{
			if (o is Component)
				o = ((Component)o).gameObject;
			GameObject go = o as GameObject;
			while (go != null && go.transform.parent != null)
				go = go.transform.parent.gameObject;
			if (go != null)
				go.keepOnLoad = true;
			else if (o != null)
				o.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.objects.ToArray())
			{
				if (!go || !go.activeInHierarchy)
					continue;
				if (type.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject)
				return ((GameObject)original).Clone(null);
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = c.gameObject.Clone(null);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		/// <summary>
		/// The clone's behaviours are handed to Host.Awake inside Instantiate, before this overload
		/// sets the position and rotation. In Unity the object is already placed at position and
		/// rotation when Awake runs.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : (o is Component ? ((Component)o).transform : null);
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return o;
		}
	}

	public sealed partial class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		Transform trans;
		bool active = true;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			trans.Attach(this);
			components.Add(trans);
			Host.objects.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Creates the component and runs its Awake at once, as the engine does.
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (c is MonoBehaviour)
				Host.Awake((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && c)
					return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !active)
				return;
			foreach (Component c in components)
				if (c is T && c)
					list.Add((T)c);
			foreach (Transform child in trans.children)
				child.gameObject.Collect(list, includeInactive);
		}

		/// <summary>
		/// The name is compared whole, so a name with '/' matches only an object named exactly
		/// that. Unity reads '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects)
				if (go && go.activeInHierarchy && go.name == name)
					return go;
			return null;
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.layer = layer;
			copy.tag = tag;
			copy.active = active;
			copy.trans.SetParent(parent);
			copy.trans.localPosition = trans.localPosition;
			copy.trans.localRotation = trans.localRotation;
			copy.trans.localScale = trans.localScale;
			List<MonoBehaviour> awake = new List<MonoBehaviour>();
			foreach (Component c in components)
			{
				if (c is Transform)
					continue;
				Component cc = c.CloneComponent();
				cc.Attach(copy);
				copy.components.Add(cc);
				if (cc is MonoBehaviour)
					awake.Add((MonoBehaviour)cc);
			}
			foreach (Transform child in trans.children.ToArray())
				child.gameObject.Clone(copy.trans);
			foreach (MonoBehaviour mb in awake)
				Host.Awake(mb);
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			destroyed = true;
			foreach (Transform child in trans.children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
				c.DestroyNow();
			trans.SetParent(null);
			Host.objects.Remove(this);
		}
	}

	public partial class Component : Object
	{
		GameObject owner;

		internal void Attach(GameObject go)
		{
			owner = go;
		}

		internal virtual Component CloneComponent()
		{
			return (Component)MemberwiseClone();
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			set { if (owner == null) base.name = value; else owner.name = value; }
		}
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Animation animation { get { return owner.animation; } }

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return owner.GetComponentsInChildren<T>();
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			// Destroying a Transform here destroys its whole game object. Unity refuses to destroy
			// a Transform and logs an error.
			if (this is Transform && owner != null && !owner.destroyed)
			{
				owner.DestroyNow();
				return;
			}
			destroyed = true;
			if (owner != null)
				owner.components.Remove(this);
			if (this is MonoBehaviour)
				Host.Removed((MonoBehaviour)this);
		}
	}

	public partial class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

	}

	public partial class ScriptableObject : Object
	{
	}

	public sealed partial class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal bool done;
	}

	public partial class Transform : Component, IEnumerable
	{
		Transform parentTrans;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		Quaternion localRot = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTrans; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }
		public Transform root { get { return parentTrans == null ? this : parentTrans.root; } }

		/// <summary>
		/// Only the link changes, and localPosition, localRotation and localScale keep their
		/// values, so the world pose moves with the new parent. In Unity, the parent setter and
		/// SetParent(p) keep the world pose. There is also no check against making a transform a
		/// child of its own descendant.
		/// </summary>
		public void SetParent(Transform p)
		{
			if (parentTrans != null)
				parentTrans.children.Remove(this);
			parentTrans = p;
			if (p != null)
				p.children.Add(this);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Quaternion rotation
		{
			get { return parentTrans == null ? localRot : parentTrans.rotation * localRot; }
			set { localRot = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get
			{
				if (parentTrans == null)
					return localPosition;
				return parentTrans.position + parentTrans.rotation * Vector3.Scale(parentTrans.lossyScale, localPosition);
			}
			set
			{
				if (parentTrans == null)
					localPosition = value;
				else
				{
					Vector3 s = parentTrans.lossyScale;
					Vector3 p = Quaternion.Inverse(parentTrans.rotation) * (value - parentTrans.position);
					localPosition = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
				}
			}
		}

		public Vector3 lossyScale
		{
			get { return parentTrans == null ? localScale : Vector3.Scale(parentTrans.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0, 0, 1); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRot = localRot * Quaternion.AngleAxis(angle, axis);
		}
	}
}
