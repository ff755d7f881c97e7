// Replaces the sprite classes of the sprite/panel UI library: sprites and text that keep their
// colour, text and hidden state. Nothing is drawn; hiding a sprite also turns off its renderer,
// if it has one, so a hidden control is not seen.
using UnityEngine;

/// <summary>
/// A control the player can use; disabled controls take no input.
/// </summary>
public interface IUIObject
{
	bool controlIsEnabled { get; set; }
}

public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	[SerializeField] bool m_Hidden;

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	/// <summary>
	/// A hidden sprite keeps its object; only its state and renderer change.
	/// </summary>
	public void Hide(bool hide)
	{
		m_Hidden = hide;
		if (renderer != null)
			renderer.enabled = !hide;
	}

	public bool IsHidden()
	{
		return m_Hidden;
	}
}

public class SpriteBase : SpriteRoot
{
}

/// <summary>
/// A sprite showing part of a texture; the values are only kept.
/// </summary>
public class SimpleSprite : SpriteBase
{
	[SerializeField] Texture2D m_Texture;
	[SerializeField] Vector2 m_LowerLeftPixel;
	[SerializeField] Vector2 m_PixelDimensions;

	public void SetTexture(Texture2D texture)
	{
		m_Texture = texture;
	}

	public void SetLowerLeftPixel(float x, float y)
	{
		m_LowerLeftPixel = new Vector2(x, y);
	}

	public void SetPixelDimensions(float x, float y)
	{
		m_PixelDimensions = new Vector2(x, y);
	}

	public void UpdateUVs()
	{
	}
}

/// <summary>
/// The base of the controls: a sprite with a label that can be turned off for input.
/// </summary>
public class AutoSpriteControlBase : SpriteBase, IUIObject
{
	[SerializeField] bool m_ControlIsEnabled = true;
	[SerializeField] string m_Text = "";

	public bool controlIsEnabled
	{
		get { return m_ControlIsEnabled; }
		set { m_ControlIsEnabled = value; }
	}

	public string Text
	{
		get { return m_Text; }
		set { m_Text = value; }
	}
}

/// <summary>
/// A line of text, kept with the colour and hidden state of a sprite. The text field and the Text
/// property are one value, and so are color and Color.
/// </summary>
public class SpriteText : SpriteRoot
{
	public string text = "";
	[SerializeField] Camera m_RenderCamera;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public Camera RenderCamera
	{
		get { return m_RenderCamera; }
		set { m_RenderCamera = value; }
	}
}
