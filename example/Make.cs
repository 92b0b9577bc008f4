// Small builders the host's scene and prefab code shares: objects, widgets and blank placeholder art.
using UnityEngine;

static class Make
{
	// The NGUI reference font every label uses; FontSwitcher sets its replacement.
	public static UIFont font;

	/// <summary>
	/// With a parent, the object sits at the parent's origin and takes the parent's layer. A
	/// non-zero layer then overrides it, so passing 0 cannot force layer 0 under a parent on
	/// another layer.
	/// </summary>
	public static GameObject Go(string name, Transform parent = null, int layer = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.layer = parent.gameObject.layer;
		}
		if (layer != 0) go.layer = layer;
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		// The font is read when the label is made, so labels created before Make.font is assigned
		// keep the value it held then.
		label.bitmapFont = font;
		return label;
	}

	public static UIFont Font(string name)
	{
		return Player.MakeAsset(() => Add<UIFont>(name).gameObject).GetComponent<UIFont>();
	}

	public static UISprite Sprite(string name, Transform parent, string spriteName = "")
	{
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// value defaults to 1, a full bar. The foreground widget is a blank child sprite.
	/// </summary>
	public static T Bar<T>(string name, Transform parent, float value = 1f) where T : UIProgressBar
	{
		T bar = Add<T>(name, parent);
		bar.foregroundWidget = Sprite("Foreground", bar.transform);
		bar.value = value;
		return bar;
	}

	// A clickable NGUI button: a collider to hit and an optional caption.
	public static GameObject Button(string name, Transform parent, string caption = null)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<BoxCollider>();
		if (caption != null) Label("Label", go.transform, caption);
		return go;
	}

	public static UICamera UiCamera(string name, Transform parent, string layerName)
	{
		// The camera draws only its own layer, and UICamera takes input only from it. For example,
		// layer 5 gives the mask 1 << 5 = 32.
		GameObject go = Go(name, parent, LayerMask.NameToLayer(layerName));
		Camera cam = go.AddComponent<Camera>();
		cam.cullingMask = 1 << go.layer;
		UICamera ui = go.AddComponent<UICamera>();
		ui.eventReceiverMask = 1 << go.layer;
		return ui;
	}

	public static Texture2D Texture(string name)
	{
		// The texture is a blank 4×4 placeholder that carries only a name.
		Texture2D tex = new Texture2D(4, 4);
		tex.name = name;
		return tex;
	}

	public static AudioClip Clip(string name, float length = 1f)
	{
		AudioClip clip = new AudioClip(length);
		clip.name = name;
		return clip;
	}
}
