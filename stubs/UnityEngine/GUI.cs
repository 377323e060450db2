// Stand-in of the Unity engine's immediate GUI and input: nothing is rendered, each call is recorded
// (kind, rect on the screen, text) so the host can tell what the screen shows; clicks come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerCenter = 7,
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public partial class Font : Object
	{
	}

	public partial class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public partial class GUIStyle
	{
		static GUIStyle noneStyle = new GUIStyle();

		public GUIStyle()
		{
			normal = new GUIStyleState();
			active = new GUIStyleState();
		}

		public static GUIStyle none { get { return noneStyle; } }
		public GUIStyleState normal { get; set; }
		public GUIStyleState active { get; set; }
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
	}

	public static partial class GUI
	{
		static Stack<Vector2> groups = new Stack<Vector2>();

		static GUI()
		{
			Reset();
		}

		public static Color color { get; set; }
		public static int depth { get; set; }
		public static bool enabled { get; set; }
		public static Matrix4x4 matrix { get; set; }

		internal static void Reset()
		{
			groups.Clear();
			color = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
		}

		// The rect on the screen: inside the open groups, through GUI.matrix.
		internal static Rect ToScreen(Rect r)
		{
			Vector2 off = groups.Count > 0 ? groups.Peek() : Vector2.zero;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + off.x, r.y + off.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + off.x + r.width, r.y + off.y + r.height, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		internal static void Record(string kind, Rect r, string text)
		{
			Host.DrawCall d;
			d.Kind = kind;
			d.Rect = ToScreen(r);
			d.Text = text;
			Host.drawing.Add(d);
		}

		static bool Clicked(Rect r)
		{
			return enabled && Host.click.HasValue && ToScreen(r).Contains(Host.click.Value);
		}

		public static void BeginGroup(Rect r)
		{
			Vector2 off = groups.Count > 0 ? groups.Peek() : Vector2.zero;
			groups.Push(new Vector2(off.x + r.x, off.y + r.y));
		}

		public static void EndGroup()
		{
			if (groups.Count > 0)
				groups.Pop();
		}

		public static bool Button(Rect r, string text, GUIStyle style)
		{
			Record("Button", r, text);
			return Clicked(r);
		}

		public static bool Button(Rect r, Texture image, GUIStyle style)
		{
			Record("Button", r, "");
			return Clicked(r);
		}

		public static void Label(Rect r, string text)
		{
			Record("Label", r, text);
		}

		public static void Label(Rect r, string text, GUIStyle style)
		{
			Record("Label", r, text);
		}

		public static void Box(Rect r, string text)
		{
			Record("Box", r, text);
		}

		public static void DrawTexture(Rect r, Texture image)
		{
			Record("Texture", r, "");
		}

		public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords)
		{
			Record("Texture", r, "");
		}
	}

	public static partial class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			Vector3 p = new Vector3(pivot.x, pivot.y, 0);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static partial class Graphics
	{
		public static void DrawTexture(Rect r, Texture image, Material mat)
		{
			GUI.Record("Texture", r, "");
		}
	}

	// A queued tap is down and up within its frame.
	public static partial class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Host.key.HasValue && Host.key.Value == key;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && Host.click.HasValue;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && Host.click.HasValue;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && Host.click.HasValue;
		}

		static Vector2 lastMouse;

		public static Vector3 mousePosition
		{
			get
			{
				if (Host.click.HasValue)
					lastMouse = Host.click.Value;
				return new Vector3(lastMouse.x, Screen.height - lastMouse.y, 0);
			}
		}
	}
}
