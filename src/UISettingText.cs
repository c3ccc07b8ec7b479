/*
 * Colours one settings text line with the focus colour or the disabled colour, and carries a
 * resolution value.
 */
using UnityEngine;

public class UISettingText : MonoBehaviour
{
    public dfControl TextControl;

    public dfLabel Text;
    public ESResolution Resolution;

    internal void SetFocus(bool value)
    {
        if (value)
        {
            Text.Color = MainScript.Main.ButtonLabelFocus;
        }
        else
        {
            Text.Color = MainScript.Main.ButtonLabelDisabled;
        }
    }
}
