// Stand-in for the Unity engine's built-in components and assets the scripts use: Renderer,
// Material, Shader, Texture, Light, Camera, Collider, CharacterController, Rigidbody, AudioSource,
// AudioClip and MovieTexture (media play for their length in game time).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal string source;
		internal static string Source(Texture t) => t == null ? "none" : t.source ?? (t.name == string.Empty ? "blank" : t.name);
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// This stub ignores width and height, unlike Unity, which creates a texture of that size.
		/// </summary>
		public Texture2D(int width, int height) { }
		internal Texture2D(string url) { source = url; }
	}

	public class AudioClip : Object
	{
		internal string source;
		internal float length_;
		internal bool ready;
		public bool isReadyToPlay => ready;
	}

	public class MovieTexture : Texture
	{
		internal AudioClip clip;
		double started = -1;
		public bool loop { get; set; }
		public bool isReadyToPlay => clip.ready;
		public AudioClip audioClip => clip;
		public bool isPlaying => started >= 0 && (loop || Time.time < started + clip.length_);
		public void Play() { started = Time.time; }
		public void Stop() { started = -1; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip clip_;
		double started = -1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public AudioClip clip { get => clip_; set { clip_ = value; started = -1; } }
		public bool isPlaying => clip_ != null && started >= 0 && (loop || Time.time < started + clip_.length_);
		public void Play() { if (clip_ != null) started = Time.time; }
		public void Stop() { started = -1; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; } = Shader.Find("Diffuse");
		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out var o) ? o : new Vector2(0, 0);
		internal Material Copy() { var m = new Material { mainTexture = mainTexture, shader = shader }; foreach (var o in offsets) m.offsets[o.Key] = o.Value; return m; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// This stub returns a new shader with that name for any name, unlike Unity, which gives
		/// null when no shader of that name is found.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Renderer : Component
	{
		Material material_;
		public bool enabled { get; set; } = true;
		/// <summary>Size of the bounds around the object's position (set by the scene).</summary>
		public Vector3 size = new Vector3(1, 1, 1);
		public Material material { get => material_ ??= new Material(); set => material_ = value; }
		public Bounds bounds => new Bounds(transform.position, size);
		internal override void CopyFrom(Component src)
		{
			var r = (Renderer)src;
			enabled = r.enabled;
			size = r.size;
			material_ = r.material.Copy();
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
		public float range = 10;
	}

	public class Camera : Behaviour
	{
		public static Camera main => Engine.objects.Where(o => !o.destroyed && o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		/// <summary>Size of the box around the object's position (set by the scene).</summary>
		public Vector3 size = new Vector3(1, 1, 1);
		public Bounds bounds => new Bounds(transform.position, size);
	}

	/// <summary>Moves without gravity and is always grounded; entering a trigger's bounds sends
	/// OnTriggerEnter to both objects.</summary>
	public class CharacterController : Collider
	{
		public void Move(Vector3 motion)
		{
			if (!enabled) return;
			Vector3 before = transform.position;
			transform.position = before + motion;
			foreach (var o in Engine.objects.ToList())
				foreach (var t in o.components.OfType<Collider>().ToList())
					if (t.isTrigger && t.enabled && o != gameObject && o.activeInHierarchy && !t.bounds.Contains(before) && t.bounds.Contains(transform.position))
					{
						Engine.SendMessage(o, "OnTriggerEnter", this);
						Engine.SendMessage(gameObject, "OnTriggerEnter", t);
					}
		}
	}
}
