// Stand-in for Unity 4's rendering, sound and animation components: plain data holders (no renderer, no sound output).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int cullingMask { get; set; } = -1;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public float aspect { get { return Screen.width * rect.width / Math.Max(1f, Screen.height * rect.height); } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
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
			// Every ray runs along the camera's forward axis, as Unity's do only for an
			// orthographic camera; Unity's perspective camera fans rays out through each pixel.
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
		}
	}

	public class Renderer : Component
	{
		Material[] mats;

		public bool enabled { get; set; } = true;

		public Material material
		{
			// Gives the stored material itself, where Unity hands back a copy of the shared
			// material made for this renderer alone.
			get { return materials[0]; }
			set { mats = new Material[] { value }; }
		}

		public Material[] materials
		{
			get
			{
				if (mats == null || mats.Length == 0) mats = new Material[] { new Material() };
				return mats;
			}
		}

		public Bounds bounds
		{
			get
			{
				// The box is the transform's scale centred on its position, not the mesh's own
				// extent that Unity measures.
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class TrailRenderer : Renderer { }

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class AudioClip : Object
	{
		public AudioClip(float length) { this.length = length; }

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
	}

	public class AnimationClip : Object
	{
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

		/// <summary>
		/// Starts the clip at once and ignores fadeLength; Unity blends over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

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

		public IEnumerator GetEnumerator() { return States().GetEnumerator(); }
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Play and Stop do nothing here, while Unity starts and stops emitting particles.
		/// </summary>
		public void Play() { }

		public void Stop() { }
	}

	public enum LightType { Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; } = Color.white;
		public static Material skybox { get; set; }
	}
}
