// Stand-in for NGUI 3.x widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel): data holders, no drawing.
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
