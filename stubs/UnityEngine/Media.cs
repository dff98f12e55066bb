/*
 * Stand-in for the Unity engine: cameras, renderers, materials, textures, sound and particles.
 * Nothing is drawn or heard; the state the scripts set is kept so that it can be read, and
 * GUI.DrawTexture and Graphics.DrawTexture keep the current frame's draws.
 */
using System.Collections.Generic;

namespace UnityEngine {
	// An orthographic camera looking along +z from its position.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		static Camera main_camera;

		/// <summary>
		/// Unlike Unity, which returns the first enabled camera tagged MainCamera, this stub
		/// returns the first live Camera it finds and looks again only once the cached one is
		/// destroyed or not live.
		/// </summary>
		public static Camera main {
			get {
				if (main_camera == null || !main_camera.gameObject.live) {
					main_camera = Object.FindObjectOfType<Camera> ();
				}
				return main_camera;
			}
		}

		float unitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		/// <summary>
		/// Unlike Unity, this stub ignores the camera's rotation and any perspective, so it only
		/// offsets and scales x and y around the screen centre.
		/// </summary>
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 eye = transform.position;
			return new Vector3 ((position.x - eye.x) / unitsPerPixel + Screen.width / 2f, (position.y - eye.y) / unitsPerPixel + Screen.height / 2f, position.z - eye.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position) {
			Vector3 eye = transform.position;
			return new Vector3 (eye.x + (position.x - Screen.width / 2f) * unitsPerPixel, eye.y + (position.y - Screen.height / 2f) * unitsPerPixel, eye.z + position.z);
		}
	}

	public class Texture : Object {
		public int width;
		public int height;
	}

	public class Texture2D : Texture {
		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object {
		Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2> ();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();
		Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public Material () {}

		public Material (Material source) {
			textures = new Dictionary<string, Texture> (source.textures);
			scales = new Dictionary<string, Vector2> (source.scales);
			offsets = new Dictionary<string, Vector2> (source.offsets);
			colors = new Dictionary<string, Color> (source.colors);
		}

		public Texture mainTexture {
			get { Texture t; return textures.TryGetValue ("_MainTex", out t) ? t : null; }
			set { textures ["_MainTex"] = value; }
		}

		public Vector2 mainTextureScale { get { return GetTextureScale ("_MainTex"); } set { SetTextureScale ("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset ("_MainTex"); } set { SetTextureOffset ("_MainTex", value); } }

		public Vector2 GetTextureScale (string name) { Vector2 v; return scales.TryGetValue (name, out v) ? v : new Vector2 (1, 1); }
		public void SetTextureScale (string name, Vector2 scale) { scales [name] = scale; }
		public Vector2 GetTextureOffset (string name) { Vector2 v; return offsets.TryGetValue (name, out v) ? v : new Vector2 (0, 0); }
		public void SetTextureOffset (string name, Vector2 offset) { offsets [name] = offset; }
		public Color GetColor (string name) { Color c; return colors.TryGetValue (name, out c) ? c : new Color (0, 0, 0, 0); }
		public void SetColor (string name, Color color) { colors [name] = color; }
	}

	// Each renderer has its own material, as Unity's renderer.material gives.
	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material ();

		internal override void Copied () { material = new Material (material); }
	}

	public class LineRenderer : Renderer {
		Vector3[] positions = new Vector3[2];

		public void SetVertexCount (int count) { System.Array.Resize (ref positions, count); }

		public void SetPosition (int index, Vector3 position) {
			if (index < positions.Length) {
				positions [index] = position;
			}
		}

	}

	public class AudioClip : Object {
		public float length;

		public AudioClip (string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	// Sound lasts in real time: isPlaying holds while a played clip (or a one-shot) lasts.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool mute;
		float clip_end;
		float paused_left;
		float one_shot_end;

		public bool isPlaying { get { return Time.realtimeSinceStartup < clip_end || Time.realtimeSinceStartup < one_shot_end; } }

		// After Pause, Play goes on from where the clip stopped.
		public void Play () {
			if (clip != null) {
				// Unlike Unity, where pitch changes how fast a clip plays, this stub ignores
				// pitch, so the clip always lasts clip.length seconds.
				clip_end = Time.realtimeSinceStartup + (paused_left > 0 ? paused_left : clip.length);
				paused_left = 0;
			}
		}

		public void Pause () {
			if (Time.realtimeSinceStartup < clip_end) {
				paused_left = clip_end - Time.realtimeSinceStartup;
				clip_end = 0;
			}
		}

		public void PlayOneShot (AudioClip clip) { PlayOneShot (clip, 1); }

		public void PlayOneShot (AudioClip clip, float volumeScale) {
			if (clip != null) {
				one_shot_end = System.Math.Max (one_shot_end, Time.realtimeSinceStartup + clip.length);
			}
		}
	}

	public class ParticleSystem : Component {
		public int particleCount;

		/// <summary>
		/// Unlike Unity, where particleCount falls as particles die, this stub only adds, so the
		/// count is the total emitted since the start.
		/// </summary>
		public void Emit (int count) { particleCount += count; }
	}

	public static class GUI {
		public static List<KeyValuePair<Rect, Texture>> draws = new List<KeyValuePair<Rect, Texture>> ();

		public static void DrawTexture (Rect position, Texture image) { draws.Add (new KeyValuePair<Rect, Texture> (position, image)); }
	}

	public static class Graphics {
		/// <summary>
		/// Unlike Unity, this stub ignores mat and records a plain GUI draw of the texture.
		/// </summary>
		public static void DrawTexture (Rect screenRect, Texture texture, Material mat) { GUI.DrawTexture (screenRect, texture); }
	}
}
