// Stand-in for NGUI 2's widgets (UIWidget, UISprite, UILabel, UITexture): plain state the scripts set and the host's
// `screen` command reads (color/alpha, spriteName, text). Nothing is drawn; atlases and fonts are blank.
using UnityEngine;

/// <summary>Base of the drawn widgets: a tint whose alpha the scripts and TweenAlpha change.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
	/// <summary>The widget's size before its scale: blank art is a unit square (the scale gives the pixel size).</summary>
	public Vector2 relativeSize { get { return Vector2.one; } }
	/// <summary>Sizes the widget to its art; blank art has no size, so the base keeps the scale as it is.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

/// <summary>Shows a material's texture; with no material given it makes a blank one on first use.</summary>
public class UITexture : UIWidget
{
	[SerializeField] Material mat;
	public Material material
	{
		get { if (mat == null) mat = new Material(Shader.Find("Unlit/Transparent Colored")); return mat; }
		set { mat = value; }
	}
	/// <summary>Scales the widget to the texture's size in pixels, as NGUI 2 widgets are sized by their scale.</summary>
	public override void MakePixelPerfect()
	{
		Texture tex = mat != null ? mat.mainTexture : null;
		if (tex != null) transform.localScale = new Vector3(tex.width, tex.height, 1f);
	}
}
