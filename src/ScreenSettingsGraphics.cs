using UnityEngine;

public class ScreenSettingsGraphics : MonoBehaviour
{
    public dfControl Control;

    // The list of settings this screen controls
    public UISetting[] SettingList;

    // Helpers to make life easier
    public GameObject OptionScrollerParent;
    public dfScrollPanel OptionsScroller;
    public GameObject ResolutionScrollerParent;
    public dfScrollPanel ResolutionScroller;
    public int OffsetX;
    public int OffsetY;

    public GameObject PrefabTextEntry;

    // The padding for the dfScrollPanel for different panel types
    public int PadX;
    public int SpacingY;
    public int PadY;

    /// <summary>
    /// Shows the Focus highlight only on the setting at index. Every other entry is hidden, so at
    /// most one is visible. A negative or too-large index leaves none visible.
    /// </summary>
    public void SetFocus(int index, float dt)
    {
        for (int i = 0; i < SettingList.Length; ++i)
        {
            if (i == index)
            {
                SettingList[i].Focus.gameObject.SetActive(true);
            }
            else
            {
                SettingList[i].Focus.gameObject.SetActive(false);
            }
        }
    }
}
