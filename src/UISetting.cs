/*
 * Holds the widgets for one settings row: a title, a slider, a dropdown value or a true/false
 * toggle, depending on the row. ApplyToggle redraws the toggle from ToggleValue by highlighting
 * the chosen side and showing its focus sprite.
 */
using UnityEngine;

public class UISetting : MonoBehaviour
{
    public enum eSettingType
    {
        Music,
        SFX,
        Vibration,
        Credits,
        Controls,
        Graphics,
        FullScreen,
        Resolution,
        VSync,
        AA,
        ShadowQuality,
    }

    public eSettingType SettingType;

    public dfControl Control;

    // Text, readonly
    public dfLabel Title;

    // Slider
    public dfControl Backing;

    public dfSlider Slider;

    public dfSprite Focus;

    // Dropdown
    public dfLabel DropDownValue;

    // Toggle
    public dfLabel ToggleTrue;

    public dfLabel ToggleFalse;

    public dfSprite ToggleFocusOn;

    public dfSprite ToggleFocusOff;

    public string NameKey;

    public bool ToggleValue = true;

    /// <summary>
    /// Does nothing on rows without both toggle labels. Otherwise it colours the chosen label with
    /// the focus colour and the other with the disabled colour, shows only the matching focus
    /// sprite, and puts the chosen label one zindex above that sprite so the text draws on top of
    /// it.
    /// </summary>
    public void ApplyToggle()
    {
        if (ToggleTrue == null || ToggleFalse == null)
        {
            return;
        }

        if (ToggleValue)
        {
            ToggleTrue.Color = MainScript.Main.ButtonLabelFocus;
            ToggleFalse.Color = MainScript.Main.ButtonLabelDisabled;
            ToggleFocusOn.gameObject.SetActive(true);
            ToggleFocusOff.gameObject.SetActive(false);
            ToggleTrue.zindex = ToggleFocusOn.zindex + 1;
        }
        else
        {
            ToggleFalse.Color = MainScript.Main.ButtonLabelFocus;
            ToggleTrue.Color = MainScript.Main.ButtonLabelDisabled;
            ToggleFocusOn.gameObject.SetActive(false);
            ToggleFocusOff.gameObject.SetActive(true);
            ToggleFalse.zindex = ToggleFocusOff.zindex + 1;
        }
    }
}
