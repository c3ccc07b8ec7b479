// Stand-in for DFGUI's dfGUICamera (a bought Unity GUI library): keeps the values the game sets; nothing is drawn.
using UnityEngine;

/// <summary>Marks the camera that renders the user interface.</summary>
public class dfGUICamera : MonoBehaviour
{
}
