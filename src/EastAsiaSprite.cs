using UnityEngine;

/// <summary>
/// A HUD sprite drawn outside the dfGUI hierarchy (the compass), so the HUD fades it and orders it
/// against the menus by hand.
/// </summary>
public class EastAsiaSprite : MonoBehaviour
{
	public SpriteRenderer Sprite;

	/// <summary>The render queue it is drawn in; the pause screen puts it under the menus.</summary>
	public int RenderQueue { get; private set; }

	public void SetRenderQueue(int queue)
	{
		RenderQueue = queue;
	}

	public void SetOpacity01(float opacity)
	{
		Color c = Sprite.color;
		c.a = opacity;
		Sprite.color = c;
	}
}
