// Stand-in for the Unity engine's assets and built-in components the scripts touch: TextAsset, AudioClip and
// AudioSource (playing is tracked, no sound), Texture2D, Material, Shader, Renderer, Camera, Rigidbody (velocity and
// gravity are integrated each frame), BoxCollider. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
		public override string ToString() { return text; }
	}

	/// <summary>A blank clip: it lasts one second.</summary>
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class Texture : Object
	{
		public int width = 64, height = 64;
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Only checks that data is there: it decodes nothing and keeps the size. Unity instead
		/// reads PNG or JPG data, resizes the texture to it, and returns false for data it cannot
		/// read.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader, unlike Unity, which gives null for a name it does not find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
	}

	public class Renderer : Component
	{
		public Material material;
		public bool enabled = true;
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f, fieldOfView = 60f;
		public bool orthographic = true;
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
		/// <summary>
		/// Maps points as an unrotated orthographic camera, whatever orthographic says, unlike
		/// Unity, which follows the camera's projection and rotation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			return transform.position + new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 d = p - transform.position;
			return new Vector3((d.x / w + 1f) / 2f * Screen.width, (d.y / h + 1f) / 2f * Screen.height, d.z);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true, isKinematic;
		/// <summary>
		/// Moves bodies by velocity and gravity only, with no collisions, unlike Unity's physics.
		/// </summary>
		internal static void Simulate(float dt)
		{
			if (dt <= 0) return;
			foreach (Rigidbody r in Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
			{
				if (r.isKinematic) continue;
				if (r.useGravity) r.velocity += new Vector3(0, -9.81f, 0) * dt;
				r.transform.position += r.velocity * dt;
			}
		}
	}

	/// <summary>Tracks what plays and for how long, on the unscaled clock; nothing is heard.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake;
		bool playing;
		float startAt, offset;
		public bool isPlaying
		{
			get { return playing && clip != null && Time.realtimeSinceStartup >= startAt && (loop || Time.realtimeSinceStartup - startAt < clip.length); }
		}
		public float time
		{
			get
			{
				if (!playing || clip == null) return offset;
				float t = Math.Max(0f, Time.realtimeSinceStartup - startAt);
				// as in Unity, a non-looping clip that has played out is back at 0
				return loop && clip.length > 0 ? t % clip.length : t < clip.length ? t : 0f;
			}
			set { if (playing) startAt = Time.realtimeSinceStartup - value; else offset = value; }
		}
		public void Play() { PlayDelayed(-offset); offset = 0f; }
		public void PlayDelayed(float delay) { startAt = Time.realtimeSinceStartup + delay; playing = true; }
		public void Stop() { playing = false; offset = 0f; }
		public void Pause() { offset = time; playing = false; }
		/// <summary>
		/// Replaces clip and restarts from its start, unlike Unity, which plays the clip over the
		/// current one and leaves clip as it was.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { clip = c; Play(); }
	}

	/// <summary>Makes the request at once with HttpClient (so runs repeat). Every URL's host gives way to PORTAL_HOST
	/// (default 127.0.0.1:8765, where the portal stand-in listens), so no request leaves this machine.</summary>
	public class WWW
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public static string HostOverride = Environment.GetEnvironmentVariable("PORTAL_HOST") is string h && h != "" ? h : "127.0.0.1:8765";
		public readonly string url;
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { var t = new Texture2D(); t.LoadImage(bytes); return t; } }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, System.Collections.Hashtable headers)
		{
			this.url = url;
			try
			{
				var uri = new Uri(url);
				uri = new Uri("http://" + HostOverride + uri.PathAndQuery);
				var req = new System.Net.Http.HttpRequestMessage(postData == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, uri);
				if (postData != null) req.Content = new System.Net.Http.ByteArrayContent(postData);
				if (headers != null)
					foreach (System.Collections.DictionaryEntry h in headers)
					{
						string k = h.Key.ToString(), v = h.Value.ToString();
						if (k.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
						if (!req.Headers.TryAddWithoutValidation(k, v) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(k, v);
					}
				var res = client.Send(req);
				bytes = res.Content.ReadAsByteArrayAsync().Result;
				foreach (var h in res.Headers.Concat(res.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
			isDone = true;
		}
	}

	/// <summary>The device: the calls the scripts make on the Android plugin answer as a plain device would.</summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Dispose() { }
		public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(className + "." + field); }
		public void CallStatic(string method, params object[] args) { Device.Values[method.Replace("Set", "Get")] = args.Last(); }
		public T CallStatic<T>(string method, params object[] args)
		{
			if (Device.Values.TryGetValue(method, out var v)) return (T)v;
			return default(T);
		}
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
	/// <summary>What the device stand-in answers (host may set values, e.g. the rotation setting).</summary>
	public static class Device
	{
		public static readonly Dictionary<string, object> Values = new Dictionary<string, object>
		{
			{ "GetAndroidID", "0123456789abcdef" }, { "GetAppVer", "1.0.0" }, { "GetAppVerCode", 1 }, { "GetScreenRotation", 0 },
			{ "GetSpmojaHashID", "" }, { "GetAccountName", "player@example.com" },
		};
	}
}
