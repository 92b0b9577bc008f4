// Stand-in for NGUI 3.x widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel) and UIFont: data holders, no drawing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	float mAlpha = 1f;

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;

	public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont bitmapFont;
}

// A reference font draws with its replacement; switching that switches every label using it.
public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : UIRect { }
