// Stand-in for DFGUI's dfFontBase (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>A font that labels are set in; no glyphs are held here.</summary>
public class dfFontBase : MonoBehaviour
{
}
