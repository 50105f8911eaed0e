// Stand-in for the Unity engine's immediate-mode GUI (no registry serves the engine): nothing is
// rendered. Each frame's OnGUI pass is recorded in GUI.drawn, and a button can be pressed by its label.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;

		public float y;

		public float width;

		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleToFit
	}

	public class GUIStyle
	{
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle GetStyle(string styleName)
		{
			return new GUIStyle();
		}
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin;

		public static int depth;

		// this frame's texts, the names of its textures, and "[width]" for a box without text
		public static List<string> drawn = new List<string>();

		// the label of a button to press the next time it is drawn
		public static string press;

		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			GUI.drawn.Add(text.Length > 0 ? text : "[" + Mathf.RoundToInt(position.width) + "]");
		}

		public static void Label(Rect position, string text)
		{
			GUI.drawn.Add(text);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			GUI.drawn.Add(text);
		}

		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			GUI.drawn.Add(text);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			GUI.DrawTexture(position, image, ScaleMode.StretchToFill);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			GUI.drawn.Add(image ? image.name : "");
		}

		public static Rect Window(int id, Rect clientRect, GUI.WindowFunction func, string text)
		{
			GUI.drawn.Add(text);
			func(id);
			return clientRect;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text)
		{
			GUI.drawn.Add(text);
		}

		public static void FlexibleSpace()
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.drawn.Add(text);
			if (GUI.press != text)
			{
				return false;
			}
			GUI.press = null;
			return true;
		}

		public static GUILayoutOption MaxWidth(float maxWidth)
		{
			return new GUILayoutOption();
		}
	}
}
