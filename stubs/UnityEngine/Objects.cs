// Stand-in for UnityEngine's objects and components (GameObject, Transform, MonoBehaviour, Camera,
// LineRenderer, Material, AudioSource, assets): only what Kink and its start use.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		public static void DontDestroyOnLoad(Object target) { ((target as Component)?.gameObject ?? (GameObject)target).kept = true; }
	}

	public class GameObject : Object
	{
		public bool kept;
		public Transform transform;
		public List<Component> components = new List<Component>();
		public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); Player.objects.Add(this); }
		/// <summary>
		/// Sends no Awake or OnEnable, unlike Unity, which calls Awake at once; Start comes only on
		/// the next Player.Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() where T : Component { foreach (var c in components) if (c is T t) return t; return null; }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) { Player.StartCoroutine(this, routine); }
	}

	// Orthographic, looking along +z from its transform (the start puts it at z -10).
	public class Camera : Component
	{
		public float orthographicSize = 5;
		float Unit { get { return Screen.height / (2 * orthographicSize); } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / Unit, c.y + (p.y - Screen.height / 2f) / Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) * Unit + Screen.width / 2f, (w.y - c.y) * Unit + Screen.height / 2f, w.z - c.z);
		}
	}

	public class Material : Object
	{
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string property, Color color) { colors[property] = color; }
		public Color GetColor(string property) { Color c; colors.TryGetValue(property, out c); return c; }
	}

	public class LineRenderer : Component
	{
		public Material material = new Material();
		public float startWidth = 0.3f, endWidth = 0.3f;
		public Vector3[] positions = new Vector3[0];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Texture2D : Object { }
	public class Font : Object { }
	/// <summary>
	/// Every clip lasts 0.2 seconds here whatever it is, while a Unity clip's length comes from its
	/// audio data.
	/// </summary>
	public class AudioClip : Object { public float length = 0.2f; }

	// Plays nothing: it logs each sound for the start and is busy for the clip's length.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		float end = -1;
		public bool isPlaying { get { return Time.time < end; } }
		public void Play() { end = Time.time + clip.length / pitch; PlayOneShot(clip); }
		public void PlayOneShot(AudioClip sound) { Player.log.Add(string.Format("sound {0} volume {1:0.##} pitch {2:0.##}", sound.name, volume, pitch)); }
	}

	public static class Cursor { public static bool visible; }
}
