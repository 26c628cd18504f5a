// Stand-in for UnityEngine's immediate-mode GUI: it draws nothing, it records what each OnGUI
// shows (in screen pixels, through GUI.matrix and scroll views) and answers clicks and typing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleCenter }

	public class GUIStyleState { public Color textColor; }

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public float fixedHeight;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
		public Font font;
	}

	public class GUIItem
	{
		public string kind, text;
		public Rect rect;
		public bool selected;
		// Centre in mouse coordinates (origin bottom-left), as `click` takes it.
		public override string ToString()
		{
			return string.Format("{0}{1} \"{2}\" at {3:0},{4:0} size {5:0}x{6:0}", kind, selected ? "*" : "", text.Replace("\n", "\\n"),
				rect.x + rect.width / 2, Screen.height - rect.y - rect.height / 2, rect.width, rect.height);
		}
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin;
		public static Color color, backgroundColor;
		public static List<GUIItem> drawn = new List<GUIItem>();
		static Stack<Vector2> scrollOrigins = new Stack<Vector2>();
		static Rect? focus;
		static bool selectAll;

		static Vector2 Mouse { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

		static Rect Draw(string kind, Rect position, string text, bool selected = false)
		{
			if (scrollOrigins.Count > 0) { position.x += scrollOrigins.Peek().x; position.y += scrollOrigins.Peek().y; }
			var item = new GUIItem { kind = kind, text = text, rect = matrix.Apply(position), selected = selected };
			drawn.Add(item);
			return item.rect;
		}

		static bool Released(Rect screenRect) { return Input.mouseButtonUp && screenRect.Contains(Mouse); }

		// A label whose text colour is fully transparent shows nothing.
		public static void Label(Rect position, string text) { if (skin == null || skin.label.normal.textColor.a > 0) Draw("label", position, text); }
		/// <summary>
		/// Records only the texture's name, as an image item, and draws nothing.
		/// </summary>
		public static void Label(Rect position, Texture2D image) { Draw("image", position, image.name); }
		public static void Box(Rect position, string text) { Draw("box", position, text); }
		public static bool Button(Rect position, string text) { return Released(Draw("button", position, text)); }

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			var rows = (texts.Length + xCount - 1) / xCount;
			float w = position.width / xCount, h = position.height / rows;
			var result = selected;
			for (var i = 0; i < texts.Length; i++)
				if (Released(Draw("grid", new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h), texts[i], i == selected)))
					result = i;
			return result;
		}

		// A click puts the field in focus with its text selected: what is typed first replaces it.
		public static string TextField(Rect position, string text)
		{
			var r = Draw("field", position, text);
			if (Input.mouseButtonDown) { focus = r.Contains(Mouse) ? r : (Rect?)null; selectAll = true; }
			if (focus.Equals(r) && Input.typed.Length > 0) { text = (selectAll ? string.Empty : text) + Input.typed; selectAll = false; }
			drawn[drawn.Count - 1].text = text;
			return text;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			// Returns the scroll position unchanged, so nothing ever scrolls here, unlike Unity,
			// where the wheel or a drag changes it.
			scrollOrigins.Push(new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
			return scrollPosition;
		}

		public static void EndScrollView() { scrollOrigins.Pop(); }
	}
}
