// Stand-in for DFGUI's dfSprite (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.

/// <summary>An image from an atlas, filled up to FillAmount.</summary>
public class dfSprite : dfControl
{
	float _fillAmount = 1f;

	public dfAtlas Atlas { get; set; }
	public string SpriteName { get; set; }

	/// <summary>Kept between 0 and 1.</summary>
	public float FillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = UnityEngine.Mathf.Clamp01(value); }
	}

	/// <summary>The atlas entry for SpriteName, or null when there is no atlas or no such sprite.</summary>
	public dfAtlas.ItemInfo SpriteInfo
	{
		get { return Atlas == null ? null : Atlas[SpriteName]; }
	}
}
