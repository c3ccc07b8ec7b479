/// <summary>
/// Playable characters. The value indexes PlayerScript.AvatarSpriteIds and the Avatars arrays, and
/// character select casts 0..7 to it, so the order follows the sprite ids.
/// </summary>
public enum eAvatar
{
	Bruce,
	Castaway,
	Skipper,
	Rake,
	Goon,
	Explorer,
	Pilot,
	Detective,
}
