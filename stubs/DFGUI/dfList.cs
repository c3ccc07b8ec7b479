// Stand-in for DFGUI's dfList<T> (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using System.Collections.Generic;

/// <summary>DFGUI's list type; here a plain list.</summary>
public class dfList<T> : List<T>
{
}
