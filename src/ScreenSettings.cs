using UnityEngine;

public class ScreenSettings : MonoBehaviour
{
    public dfControl Control;

    public UISetting[] SettingList;

    // Represents the colors of the Tabs 
    public Color TabDefault;
    public Color TabFocus;
    public Color BackingDefault;
    public Color BackingFocus;

    // The sound loop that plays for this screen
    public AudioSource Music;

    /// <summary>
    /// Shows the Focus highlight for the setting at index and hides all others. An index outside
    /// the list hides every highlight.
    /// </summary>
    internal void SetFocus(int index, float dt)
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
