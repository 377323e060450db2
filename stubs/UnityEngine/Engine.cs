// Stand-in of the Unity engine: application, time, screen, saves, log, resources, bundles and loading. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		Android = 11,
	}

	public static partial class Application
	{
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static string persistentDataPath { get { return Host.DataPath; } }
		public static string loadedLevelName { get; internal set; }

		public static void Quit()
		{
			Host.QuitRequested = true;
		}

		// The level is loaded at the end of the frame, then OnLevelWasLoaded(index) is sent.
		public static void LoadLevel(string name)
		{
			Host.pendingLevel = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.progress = 0.9f;
			Host.pendingLevel = name;
			Host.pendingLevelOp = op;
			return op;
		}
	}

	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1f;
		}

		// One frame at the target rate (30 a second), on a clock of its own so runs repeat.
		internal static void Advance()
		{
			float step = 1f / 30f;
			deltaTime = step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
			frameCount++;
		}
	}

	public static partial class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
		public static int sleepTimeout { get; set; }
	}

	public static partial class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static partial class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	public static partial class RenderSettings
	{
		public static Color ambientLight { get; set; }
	}

	public static partial class Debug
	{
		static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			lock (Host.Log)
			{
				Host.Log.Add(line);
				if (Host.Log.Count > 5000)
					Host.Log.RemoveRange(0, 1000);
			}
			if (Host.EchoLog)
				Console.Error.WriteLine(line);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogError(object message) { Write("Error: ", message); }
	}

	// The save: string pairs kept in a file under persistentDataPath, written on every change.
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Host.DataPath, "PlayerPrefs.txt"); } }

		internal static void Reload()
		{
			values = null;
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Host.DataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values)
				lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
			File.WriteAllLines(FilePath, lines, Encoding.UTF8);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static string GetString(string key)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : "";
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
			Save();
		}

	}

	public partial class TextAsset : Object
	{
		byte[] data;

		public TextAsset(byte[] data)
		{
			this.data = data;
		}

		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	public partial class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// Art is missing: every texture is a blank placeholder of its size.
	public partial class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			pixels = (Color[])colors.Clone();
		}

		public void Apply() { }
	}

	public static partial class Resources
	{
		// <root>/<path>.bytes, <path>.txt or <path> as it is
		internal static string FindFile(string path)
		{
			foreach (string p in new string[] { path + ".bytes", path + ".txt", path })
			{
				string full = Path.Combine(Host.ResourcesRoot, p);
				if (File.Exists(full))
					return full;
			}
			return null;
		}

		public static Object Load(string path, Type type)
		{
			if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				Texture2D tex = new Texture2D(64, 64);
				tex.name = Path.GetFileName(path);
				return tex;
			}
			string file = FindFile(path);
			if (file == null)
				return null;
			if (type == typeof(AudioClip))
				return new AudioClip { name = Path.GetFileName(path) };
			TextAsset asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = Path.GetFileName(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static void UnloadAsset(Object o)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.progress = 1f;
			return op;
		}
	}

	public partial class AsyncOperation
	{
		public float progress { get; internal set; }
		public bool isDone { get { return progress >= 1f; } }
	}

	public partial class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	/// <summary>
	/// A bundle of named objects. The stand-in's own bundle format is UTF-8 text, one object a line,
	/// fields split by tabs: the kind (GameObject, Material, Texture2D, TextAsset, StringHolder, AnimationClip…),
	/// the name, then for a GameObject its component types split by commas (engine or game types), for a
	/// TextAsset its text, for a Material its shader and for a StringHolder its strings split by commas.
	/// A GameObject named "a/b" is the child b of the bundle's object at path a (bones, attach points).
	/// The first object is the main asset. A line "Scene<TAB>level" makes it a scene bundle: loading that
	/// level then places copies of the bundle's root GameObjects in the scene.
	/// </summary>
	public partial class AssetBundle : Object
	{
		internal List<Object> content = new List<Object>();

		public Object mainAsset { get { return content.Count > 0 ? content[0] : null; } }

		public static AssetBundleCreateRequest CreateFromMemory(byte[] data)
		{
			AssetBundleCreateRequest req = new AssetBundleCreateRequest();
			req.assetBundle = Parse(data);
			req.progress = 1f;
			return req;
		}

		internal static AssetBundle Parse(byte[] data)
		{
			if (data == null)
				return null;
			AssetBundle ab = new AssetBundle();
			Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();
			string level = null;
			foreach (string raw in Encoding.UTF8.GetString(data).Split('\n'))
			{
				string[] f = raw.TrimEnd('\r').Split('\t');
				if (f.Length < 2 || f[0].StartsWith("#"))
					continue;
				if (f[0] == "Scene")
				{
					level = f[1];
					continue;
				}
				int slash = f[1].LastIndexOf('/');
				Object o = Make(f[0], slash < 0 ? f[1] : f[1].Substring(slash + 1), f.Length > 2 ? f[2] : "");
				if (o is GameObject)
				{
					paths[f[1]] = (GameObject)o;
					GameObject parent;
					if (slash >= 0 && paths.TryGetValue(f[1].Substring(0, slash), out parent))
					{
						((GameObject)o).transform.SetParent(parent.transform);
						continue;
					}
				}
				if (o != null)
					ab.content.Add(o);
			}
			if (level != null)
				Host.sceneObjects[level] = ab.content.FindAll(o => o is GameObject).ConvertAll(o => (GameObject)o);
			return ab;
		}

		// An engine type (UnityEngine.X) or, failing that, a type of that name in any loaded assembly.
		static Type FindType(string name)
		{
			Type t = Type.GetType("UnityEngine." + name);
			if (t != null)
				return t;
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((t = a.GetType(name)) != null)
					return t;
			return null;
		}

		static Object Make(string kind, string name, string extra)
		{
			Object o;
			if (kind == "GameObject")
			{
				GameObject go = new GameObject(name);
				foreach (string c in extra.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					Type t = FindType(c.Trim());
					if (t != null && typeof(Component).IsAssignableFrom(t))
					{
						Component comp = go.AddComponent(t);
						// A skinned mesh comes with its mesh.
						if (comp is SkinnedMeshRenderer)
							((SkinnedMeshRenderer)comp).sharedMesh = new Mesh();
					}
				}
				Host.objects.Remove(go);
				o = go;
			}
			else if (kind == "TextAsset")
				o = new TextAsset(Encoding.UTF8.GetBytes(extra.Replace("\\n", "\n")));
			else if (kind == "Texture2D")
				o = new Texture2D(64, 64);
			else if (kind == "Material")
				o = new Material(Shader.Find(extra == "" ? "Diffuse" : extra));
			else
			{
				Type t = FindType(kind);
				if (t == null || !typeof(Object).IsAssignableFrom(t))
					return null;
				o = (Object)Activator.CreateInstance(t, true);
				System.Reflection.FieldInfo field = t.GetField("content");
				if (field != null && field.FieldType == typeof(string[]))
					field.SetValue(o, extra.Split(','));
			}
			o.name = name;
			return o;
		}

		public Object Load(string name, Type type)
		{
			foreach (Object o in content)
				if (o.name == name && type.IsInstanceOfType(o))
					return o;
			return null;
		}

		public Object[] LoadAll()
		{
			return content.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in content)
					DestroyImmediate(o);
			destroyed = true;
		}
	}

	/// <summary>Reads a file:// address (or a plain path) at once: the game loads only its installed bundles this way.</summary>
	public partial class WWW : IDisposable
	{
		byte[] data;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get { return data; } }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
		public AssetBundle assetBundle { get { return error == null ? AssetBundle.Parse(data) : null; } }

		public void Dispose()
		{
			data = null;
		}
	}
}
