/*
 * Holds references to a dialog box's control, its accept and decline buttons, and their rich-text
 * labels.
 */
using UnityEngine;

public class UIDialogbox : MonoBehaviour
{
	public dfControl Control;
	public dfSprite AcceptButton;
	public dfSprite DeclineButton;
	public dfRichTextLabel AcceptText;
	public dfRichTextLabel DeclineText;
	public dfRichTextLabel DialogText;
}
