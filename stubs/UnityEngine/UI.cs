// Stand-in for the game engine: screen, GUI, camera, sound and the UI components; nothing is drawn
// or heard, the start reads what would be.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "(x:{0}, y:{1}, width:{2}, height:{3})", x, y, width, height);
		}
	}

	public static class Screen {
		public static int width { get { return 640; } }
		public static int height { get { return 480; } }
	}

	public class Texture : Object {
	}

	// A blank placeholder: it keeps no pixels.
	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
		}
	}

	public static class GUI {
		// What was drawn this frame.
		public static List<(Texture image, Rect position)> labels = new List<(Texture, Rect)>();

		public static void Label(Rect position, Texture image) {
			labels.Add((image, position));
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;

		// The camera tagged MainCamera.
		public static Camera main {
			get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
		}
	}

	// A blank clip of the given length.
	public class AudioClip : Object {
		public float length;
	}

	// Starts when an object holding it is made.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1;
	}

	public class LineRenderer : Component {
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) {
			positions[index] = position;
		}
	}

	public class HideInInspector : Attribute {
	}

	namespace UI {
		public class Text : Behaviour {
			public string text;
		}

		public class Image : Behaviour {
		}
	}
}
