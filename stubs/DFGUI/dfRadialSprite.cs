// Stand-in for DFGUI's dfRadialSprite (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.

/// <summary>A sprite filled round its centre.</summary>
public class dfRadialSprite : dfSprite
{
}
