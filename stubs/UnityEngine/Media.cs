// Stand-in for Unity 4's rendering, sound and animation components: plain data holders (no renderer, no sound output).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public float aspect { get { return Screen.width * rect.width / Math.Max(1f, Screen.height * rect.height); } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		// Orthographic-style mapping: orthographicSize is half the view height in world units, around the camera's position.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographicSize, w = h * aspect;
			return new Vector3(Screen.width * (rect.x + rect.width * (0.5f + local.x / (2f * w))),
				Screen.height * (rect.y + rect.height * (0.5f + local.y / (2f * h))), local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 local = new Vector3(((position.x / Screen.width - rect.x) / rect.width - 0.5f) * 2f * w,
				((position.y / Screen.height - rect.y) / rect.height - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
		}
	}

	public class Renderer : Component
	{
		Material[] mats;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get { return materials[0]; }
			set { mats = new Material[] { value }; }
		}

		public Material sharedMaterial { get { return material; } set { material = value; } }

		public Material[] materials
		{
			get
			{
				if (mats == null || mats.Length == 0) mats = new Material[] { new Material() };
				return mats;
			}
			set { mats = value; }
		}

		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public class Material : Object
	{
		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object
	{
		public AudioClip() { }

		public AudioClip(float length) { this.length = length; }

		public AudioClip(string name, float length) { this.name = name; this.length = length; }

		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		double started;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null || !enabled || !gameObject.activeInHierarchy) return false;
				return loop || (Time.realTime - started) * Math.Abs(pitch) < clip.length;
			}
		}

		public void Play()
		{
			playing = clip != null;
			started = Time.realTime;
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { }

		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AnimationClip : Object
	{
		public AnimationClip() { }

		public AnimationClip(float length) { this.length = length; }

		public AnimationClip(string name, float length) { this.name = name; this.length = length; }

		public float length { get; set; }
	}

	public class AnimationState
	{
		internal Animation owner;
		internal bool playing;
		internal double started;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;

		public float length { get { return clip != null ? clip.length : 0f; } }

		public float time { get { return playing ? (float)((Time.gameTime - started) * speed) : 0f; } }

		internal bool IsPlaying()
		{
			if (!playing || !owner.enabled || !owner.gameObject.activeInHierarchy) return false;
			return speed == 0f || (Time.gameTime - started) * Math.Abs(speed) < length;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		AnimationClip defaultClip;
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> names = new List<string>();
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && !clips.Contains(value)) AddClip(value, value.name);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			int i = names.IndexOf(newName);
			if (i >= 0) { clips[i] = clip; states.Remove(newName); }
			else { clips.Add(clip); names.Add(newName); }
		}

		List<AnimationState> States()
		{
			List<AnimationState> list = new List<AnimationState>();
			for (int i = 0; i < names.Count; i++)
			{
				AnimationState s;
				if (!states.TryGetValue(names[i], out s))
					states[names[i]] = s = new AnimationState { owner = this, name = names[i], clip = clips[i] };
				list.Add(s);
			}
			return list;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States()) if (s.name == name) return s;
				return null;
			}
		}

		public bool Play()
		{
			if (defaultClip == null) return false;
			int i = clips.IndexOf(defaultClip);
			return Play(i >= 0 ? names[i] : defaultClip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null || !enabled || !gameObject.activeInHierarchy) return false;
			foreach (AnimationState s in States()) s.playing = false;
			state.playing = true;
			state.started = Time.gameTime;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { foreach (AnimationState s in States()) s.playing = false; }

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.playing = false;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.IsPlaying();
		}

		public bool isPlaying { get { return States().Exists(s => s.IsPlaying()); } }

		public IEnumerator GetEnumerator() { return States().GetEnumerator(); }
	}

	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this })
				p.playing = true;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this })
				p.playing = false;
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; } = Color.white;
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
	}
}
