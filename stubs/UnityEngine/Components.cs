// Stand-in for Unity's engine: assets (TextAsset, Sprite, AudioClip, Material, Shader, Texture) and the non-script components kept as plain holders of state (audio, animation, renderers, lights, particles).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}
		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return Color.white;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) pixels[Mathf.Clamp(y + j, 0, height - 1) * width + Mathf.Clamp(x + i, 0, width - 1)] = colors[j * blockWidth + i];
		}
		/// <summary>
		/// ReadPixels does nothing here, while Unity copies screen pixels into the texture.
		/// EncodeToJPG below gives an empty array, where Unity gives the encoded image.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public byte[] EncodeToJPG() { return new byte[0]; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object
	{
		public float length;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Find always gives a new Shader here, while Unity gives null for a shader it doesn't
		/// know.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture = new Texture2D(1, 1);
		public Shader shader;
		internal Material() { }
		/// <summary>
		/// SetFloat keeps nothing here, and SetColor and SetTexture store only _Color and _MainTex.
		/// Unity keeps every named property on the material.
		/// </summary>
		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
		public void SetTexture(string name, Texture value) { if (name == "_MainTex") mainTexture = value; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;
		float endTime;

		public bool isPlaying
		{
			get { return playing && (loop || Time.time < endTime); }
		}
		// No sound output: a play is printed instead, so the host and tests can see it.
		public void Play()
		{
			playing = true;
			endTime = Time.time + (clip == null ? 0f : clip.length);
			if (clip != null) Debug.Log("AudioSource.Play " + clip.name);
		}
		public void Stop() { playing = false; }
		/// <summary>
		/// Pause works as Stop here, while Unity keeps the playback position so that UnPause can
		/// resume from it.
		/// </summary>
		public void Pause() { playing = false; }
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	// Plays its clip for the clip's length (0: done at once).
	// A clip asked for by name has the Animation's `length`.
	public class Animation : Behaviour
	{
		public float length;
		public bool playAutomatically = true;
		public AnimationClip clip = new AnimationClip { name = "Default" };
		string playingClip;
		float endTime;
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public bool isPlaying { get { return playingClip != null && Time.time < endTime; } }

		public AnimationClip GetClip(string name)
		{
			if (clip != null && clip.name == name) return clip;
			if (!clips.TryGetValue(name, out AnimationClip c)) clips[name] = c = new AnimationClip { name = name, length = length };
			return c;
		}

		public bool Play()
		{
			if (clip == null) return false;
			playingClip = clip.name;
			endTime = Time.time + (clip.length > 0f ? clip.length : length);
			return true;
		}
		public bool Play(string animation)
		{
			playingClip = animation;
			endTime = Time.time + GetClip(animation).length;
			return true;
		}
		public void Stop() { playingClip = null; }
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
				return s;
			}
		}

		internal void AutoPlay() { if (playAutomatically && isEnabled) Play(); }
	}

	public class Animator : Behaviour { }

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	// `material` is this renderer's own instance, as in Unity: a copy (Instantiate) gets a copy of it on first use.
	public class Renderer : Component
	{
		Material mat;
		int matOwner;
		public bool enabled = true;
		public Material material
		{
			get
			{
				if (mat == null) mat = new Material { name = name };
				else if (matOwner != GetInstanceID()) mat = new Material { name = mat.name, color = mat.color, mainTexture = mat.mainTexture, shader = mat.shader };
				matOwner = GetInstanceID();
				return mat;
			}
			set { mat = value; matOwner = GetInstanceID(); }
		}
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class TrailRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}
}
