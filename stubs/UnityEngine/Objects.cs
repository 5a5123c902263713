// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with Unity 4's component shortcuts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = string.Empty;
		internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object o) { if (!ReferenceEquals(o, null)) Engine.toDestroy.Add(o); }
		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? (o as Component)?.gameObject).keep = true; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var clone = Clone(src, null, map);
			clone.name = src.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var c in map.Values.OfType<Component>())
				foreach (var f in Engine.Fields(c.GetType()))
					if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
			Engine.AwakeTree(clone);
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, activeSelf_ = src.activeSelf_ };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.parent_ = parent;
			parent?.children.Add(go.transform);
			go.transform.localPos = src.transform.localPos;
			go.transform.localRot = src.transform.localRot;
			foreach (var c in src.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				n.CopyFrom(c);
				map[c] = n;
			}
			foreach (var child in src.transform.children) Clone(child.gameObject, go.transform, map);
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf_ = true, keep;
		public string tag = "Untagged";

		internal bool prefab = Engine.prefabMode;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { go = this });
			if (!prefab) Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => activeSelf_;
		public bool activeInHierarchy => activeSelf_ && (transform.parent_ == null || transform.parent_.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value)
		{
			activeSelf_ = value;
			if (value) Engine.AwakeTree(this);
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy && !Engine.building) Engine.AwakeTree(this);
			return c;
		}

		/// <summary>
		/// Matches the whole name only, so a path such as "Parent/Child" finds nothing, while
		/// Unity's Find walks such a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
		/// <summary>
		/// Any string is accepted as a tag, giving null when nothing matches, while Unity throws
		/// for a tag not defined in the project.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => !o.destroyed && o.tag == tag && o.activeInHierarchy);

		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public NetworkView networkView => GetComponent<NetworkView>();
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public bool active { get => go.active; set => go.active = value; }
		public Renderer renderer => go.renderer;
		public AudioSource audio => go.audio;
		public GUITexture guiTexture => go.guiTexture;
		public Rigidbody rigidbody => go.rigidbody;
		public NetworkView networkView => go.networkView;
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);

		/// <summary>Copies the state of the original for Instantiate.</summary>
		internal virtual void CopyFrom(Component src)
		{
			foreach (var f in Engine.Fields(GetType())) f.SetValue(this, f.GetValue(src));
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// The setter only stores the value; in Unity, changing enabled calls OnEnable or OnDisable
		/// on the script.
		/// </summary>
		public bool enabled { get; set; } = true;
		internal override void CopyFrom(Component src) { base.CopyFrom(src); enabled = ((Behaviour)src).enabled; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) =>
			Engine.StartCoroutine(this, (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(this, null));
		public static void print(object message) => Debug.Log(message);

		/// <summary>Only the fields Unity serializes are copied; the rest keep their initial values.</summary>
		internal override void CopyFrom(Component src)
		{
			enabled = ((Behaviour)src).enabled;
			// Values are copied by reference, so a serialized array or [Serializable] class object
			// is shared between original and clone, where Unity's Instantiate gives the clone its
			// own copy; List<T> fields are skipped as IEnumerable and keep their initial values,
			// though Unity serializes them, and readonly fields are copied, though Unity does not
			// serialize them.
			for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
						f.SetValue(this, f.GetValue(src));
		}
		static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
			|| t.IsArray && Serializable(t.GetElementType()) || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Transform parent_;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get => parent_ == null ? localPos : parent_.position + parent_.rotation * localPos;
			set => localPos = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * (value - parent_.position);
		}
		public Quaternion rotation
		{
			get => parent_ == null ? localRot : parent_.rotation * localRot;
			set => localRot = (parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value).Normalized();
		}
		public Quaternion localRotation { get => localRot; set => localRot = value.Normalized(); }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

		public Transform parent
		{
			get => parent_;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parent_?.children.Remove(this);
				parent_ = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.magnitude > 1e-5f) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
		public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		internal override void CopyFrom(Component src) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }
	/// <summary>
	/// The constructor discards its type, so AddComponent here adds no required component, while
	/// Unity's AddComponent also adds the components a class requires.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
