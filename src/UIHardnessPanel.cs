/*
 * Shows an island's type: a plain message for tutorial or boss islands, or an icon and label for a
 * hardness. Start localises all strings once. The Display methods then toggle which widgets are
 * visible and fill them, and OnEnter places whichever widget is active at a shared height.
 */
using UnityEngine;

public class UIHardnessPanel : MonoBehaviour
{
    public dfLabel Label;
    public dfSprite Icon;
    public dfLabel Message;

    public static readonly string[] Icons = new string[]
    {
        "choose_island_easy_sprite",
        "choose_island_medium_sprite",
        "choose_island_hard_sprite"
    };

    public static readonly string[] LocalisationKey = new string[]
    {
        "EASY",
        "MEDIUM",
        "HARD"
    };

    /// <summary>
    /// Slots 0 and 1 hold the tutorial and boss texts, and slots 2 to 4 hold the three hardness
    /// texts in LocalisationKey order. They are filled in Start, so the Display methods must run
    /// after it.
    /// </summary>
    public string[] LocalisedStrings = new string[6];

    public void Start()
    {
        this.LocalisedStrings[0] = Localisation.Get("TUTORIAL_ISLAND");
        this.LocalisedStrings[1] = Localisation.Get("BOSS_ISLAND");
        this.LocalisedStrings[2] = Localisation.Get(UIHardnessPanel.LocalisationKey[0]);
        this.LocalisedStrings[3] = Localisation.Get(UIHardnessPanel.LocalisationKey[1]);
        this.LocalisedStrings[4] = Localisation.Get(UIHardnessPanel.LocalisationKey[2]);
    }

    internal void DisplayTutorial()
    {
        this.OnEnter();
        this.Message.Text = this.LocalisedStrings[0];
        this.Message.gameObject.SetActive(true);
        this.Icon.gameObject.SetActive(false);
        this.Label.gameObject.SetActive(false);
        this.OnEnter();
    }

    internal void DisplayBoss()
    {
        this.Message.Text = this.LocalisedStrings[1];
        this.Message.gameObject.SetActive(true);
        this.Icon.gameObject.SetActive(false);
        this.Label.gameObject.SetActive(false);
        this.OnEnter();
    }

    internal void DisplayHardess(eIslandHardness hardness)
    {
        this.Message.gameObject.SetActive(false);
        this.Icon.gameObject.SetActive(true);
        this.Label.gameObject.SetActive(true);
        // The hardness value indexes both tables: hardness 1 gives Icons[1] and
        // LocalisedStrings[3]. It must lie in 0 to 2 to match the three icons.
        this.Icon.SpriteName = UIHardnessPanel.Icons[(int)hardness];
        this.Label.Text = this.LocalisedStrings[2 + (int)hardness];
        this.OnEnter();
    }

    private float _labelY;
    private bool _originalYPosRecorded;
    private float _originalYPos;

    /// <summary>
    /// Records the Message's starting y on the first call only, then moves each active widget to
    /// that y plus MainScript.Main.ChooseIslandHack(); the Label uses the Message's recorded y too.
    /// Visibility is checked with activeInHierarchy, so the Display methods set it before calling
    /// this.
    /// </summary>
    internal void OnEnter()
    {
        if(!this._originalYPosRecorded)
        {
            this._originalYPos = this.Message.Position.y;
            this._originalYPosRecorded = true;
        }

        if(this.Message.gameObject.activeInHierarchy)
        {
            this.Message.Position = new UnityEngine.Vector3(this.Message.Position.x, this._originalYPos + MainScript.Main.ChooseIslandHack(), this.Message.Position.z);
        }

        if(this.Label.gameObject.activeInHierarchy)
        {
            this.Label.Position = new UnityEngine.Vector3(this.Label.Position.x, this._originalYPos + MainScript.Main.ChooseIslandHack(), this.Label.Position.z);
        }
    }
}
