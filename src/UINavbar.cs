/*
 * Builds the bottom navigation bar of button hints. Reset picks the padding and legend size for
 * the current language and hides all hints. Each SetTip call then fills one label and button pair
 * and lays it out leftward from the previous pair. A button press effect is advanced by
 * ManualUpdate, and sliding on and off screen goes through UISlideIn. SaveState and RestoreState
 * copy the whole bar into and out of a NavbarState snapshot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Snapshot of one hint label used by SaveState and RestoreState.
/// </summary>
public class LabelState
{
    public string Text;
    public Color Color;
    public bool Active;
    public Vector3 RelativePosition;
}

/// <summary>
/// Snapshot of one hint button; the sprite name is stored so the icon can be reapplied.
/// </summary>
public class ButtonState
{
    public string SpriteName;
    public Color Color;
    public bool Active;
    public Vector3 RelativePosition;
}

/// <summary>
/// Whole-bar snapshot, with one entry per label and button in array order.
/// </summary>
public class NavbarState
{
    public List<LabelState> Labels = new List<LabelState>();
    public List<ButtonState> Buttons = new List<ButtonState>();
    public bool Active;
    public Vector3 Position;
    public UISlideIn.eState Slidestate;
    public string LegendText;
}

public class UINavbar : MonoBehaviour
{
    public dfPanel Panel;

    public float MoveTime = 0.5f;

    public float Padding = 8f;

    bool _smallLegend;

    public dfLabel NormalLabel, SmallerLabel;

    /// <summary>
    /// Returns whichever legend label Reset chose for the current language.
    /// </summary>
    public dfLabel Legend
    {
        get
        {
            if (_smallLegend)
            {
                return SmallerLabel;
            }
            else
            {
                return NormalLabel;
            }
        }
    }

    public dfLabel[] Labels;
    public dfSprite[] Buttons;

    public UISlideIn SlideIn;

    /// <summary>
    /// Maps each control icon to its sprite name.
    /// </summary>
    public static Dictionary<eControlIcon, string> ControlIconDict =
        new Dictionary<eControlIcon, string>()
        {
            { eControlIcon.Accept, "cross" },
            { eControlIcon.Decline, "circle" },
            { eControlIcon.Triangle, "triangle" },
            { eControlIcon.Square, "square" },
            { eControlIcon.LeftStick, "L3" },
            { eControlIcon.RightStick, "R3" },
            { eControlIcon.Map, "touchpad" },
            { eControlIcon.L1, "L1"},
            { eControlIcon.L2, "L2"},
            { eControlIcon.R1, "R1"},
            { eControlIcon.R2, "R2"},
            { eControlIcon.Pause, "options"}
        };

    /// <summary>
    /// Sprite names for disabled hints; only the four face buttons use separate disabled sprites.
    /// </summary>
    public static Dictionary<eControlIcon, string> ControlIconDisabledDict =
        new Dictionary<eControlIcon, string>()
        {
            { eControlIcon.Accept, "cross_disable" },
            { eControlIcon.Decline, "circle_disable" },
            { eControlIcon.Triangle, "triangle_disable" },
            { eControlIcon.Square, "square_disable" },
            { eControlIcon.LeftStick, "L3" },
            { eControlIcon.RightStick, "R3" },
            { eControlIcon.Map, "touchpad" },
            { eControlIcon.L1, "L1"},
            { eControlIcon.L2, "L2"},
            { eControlIcon.R1, "R1"},
            { eControlIcon.R2, "R2"},
            { eControlIcon.Pause, "options"}
        };


    public void Awake()
    {

    }

    public void Reset()
    {
        // These languages use a smaller gap of 4; the others keep the value set in the inspector,
        // which defaults to 8.
        if (MainScript.Main.Language == eLanguage.EN ||
            MainScript.Main.Language == eLanguage.DE_DE ||
            MainScript.Main.Language == eLanguage.ES_ES ||
            MainScript.Main.Language == eLanguage.ES_LA ||
            MainScript.Main.Language == eLanguage.PT_PT ||
            MainScript.Main.Language == eLanguage.PT_BR ||
            MainScript.Main.Language == eLanguage.PL_PL ||
            MainScript.Main.Language == eLanguage.IT_IT)
        {
            Padding = 4f;
        }

        if (MainScript.Main.Language == eLanguage.PT_BR ||
            MainScript.Main.Language == eLanguage.PL_PL || MainScript.Main.Language == eLanguage.PT_PT)
        {
            // These languages switch to the smaller legend label and hide the normal one.
            _smallLegend = true;
            SmallerLabel.gameObject.SetActive(true);
            NormalLabel.gameObject.SetActive(false);
        }
        else
        {
            _smallLegend = false;
            SmallerLabel.gameObject.SetActive(false);
            NormalLabel.gameObject.SetActive(true);
        }

        for (int i = 0; i < Labels.Length; ++i)
        {
            // Every hint starts hidden, and SetTip makes each pair visible again.
            Labels[i].IsVisible = false;
        }

        for (int i = 0; i < Buttons.Length; ++i)
        {
            Buttons[i].IsVisible = false;
        }

        gameObject.SetActive(true);
    }

    public void SetTip(int index, eControlIcon icon, string key, bool enabled = true)
    {
        Labels[index].IsVisible = true;
        Buttons[index].IsVisible = true;
        // The label text is looked up through Localisation from the given key.
        Labels[index].Text = Localisation.Get(key);
        if (enabled)
        {
            Buttons[index].SpriteName = ControlIconDict[icon];
            // Invalidates the sprite after the name change and before its pixel size is read, so
            // the button is sized to the new icon.
            Buttons[index].Invalidate();
            Buttons[index].Size = Buttons[index].SpriteInfo.sizeInPixels;
            Labels[index].Color = MainScript.Main.ButtonLabelDefault;
        }
        else
        {
            Buttons[index].SpriteName = ControlIconDisabledDict[icon];
            Buttons[index].Invalidate();
            Buttons[index].Size = Buttons[index].SpriteInfo.sizeInPixels;
            Labels[index].Color = MainScript.Main.ButtonLabelDisabled;
        }
        // Placement depends on the previous button, so tips should be set in rising index order
        // starting at 0.
        PositionLabel(index);
    }

    void PositionLabel(int i)
    {
        // Pair 0 is anchored on label 0's existing x; the button goes to its left with a gap of
        // Padding.
        if (i == 0)
        {
            // Position the button first based on first label
            Vector3 pos = Buttons[0].RelativePosition;
            pos.x = Labels[0].RelativePosition.x - (Buttons[0].Width + Padding);
            Buttons[0].RelativePosition = pos;

            Vector3 new_pos = Labels[0].RelativePosition;
            new_pos.y = pos.y - MainScript.Main.NavBarHack();
            Labels[0].RelativePosition = new_pos;
        }
        else
        {
            Vector3 new_pos = Labels[i].RelativePosition;
            // Each later label sits left of the previous button with a gap of eight times Padding.
            // For example, a button at x 200, a label 60 wide and Padding 4 give 200 - (60 + 32) =
            // 108.
            new_pos.x = Buttons[i - 1].RelativePosition.x - (Labels[i].Width + Padding * 8);
            new_pos.y = Buttons[i - 1].RelativePosition.y - MainScript.Main.NavBarHack();
            Labels[i].RelativePosition = new_pos;

            Vector3 new_pos2 = Buttons[i].RelativePosition;
            new_pos2.x = Labels[i].RelativePosition.x - (Buttons[i].Width + Padding);
            Buttons[i].RelativePosition = new_pos2;
        }
    }

    public void SetLegend(string text_key)
	{
        // The legend is lifted 5 above the first button's row, or lowered 3 when the small legend
        // is in use.
        int offset = 5;
		if(_smallLegend)
		{
			offset = -3;
		}
		
        Legend.Text = Localisation.Get(text_key);
        Vector3 new_pos = Legend.RelativePosition;
        new_pos.y = Buttons[0].RelativePosition.y - MainScript.Main.NavBarHack() - offset;
        Legend.RelativePosition = new_pos;
    }

    internal void ManualUpdate(float dt)
    {
        // Advances the press effect by the caller's dt and drops it once it has finished.
        if (_buttonPress != null)
        {
            _buttonPress.Update(dt);
            if (_buttonPress.IsFinished)
            {
                _buttonPress = null;
            }
        }
    }

    ButtonPressEffect _buttonPress;

    internal void PressButton(int index)
    {
        // Finishes any running press before starting a new one, so only one button animates at a
        // time.
        if (_buttonPress != null)
        {
            _buttonPress.Finish();
        }
        _buttonPress = new ButtonPressEffect(Buttons[index], 1.1f, 0.2f);
    }

    public bool IsButtonPressFinished
    {
        get
        {
            return _buttonPress == null || _buttonPress.IsFinished;
        }
    }

    private bool HasButtonPressFinished()
    {
        if (_buttonPress != null)
        {
            return _buttonPress.IsFinished;
        }
        return true;
    }

    internal void TurnOn()
    {
        gameObject.SetActive(true);
        // Activates the object first, then starts sliding on screen.
        SlideIn.MoveOnScreen();
    }

    internal void TurnOff()
    {
        SlideIn.MoveOffScreen();
    }

    internal void TurnOffImmediate()
    {
        // Skips the slide, resets the position and deactivates the bar at once.
        SlideIn.MoveOffScreenNow();
        gameObject.SetActive(false);
    }

    internal bool HasFinishedEntrance
    {
        get
        {
            return SlideIn.IsOut;
        }
    }

    #region State Saving

    public void OnExit()
    {
        SlideIn.MoveOffScreen();
    }

    /// <summary>
    /// True while the bar is on screen or still sliding on.
    /// </summary>
    public bool IsOn { get { return SlideIn.IsOut || SlideIn.IsMovingOut; } }

    /// <summary>
    /// Stores only the visible state of the labels and buttons; RestoreState reads those lists
    /// back.
    /// </summary>
    public NavbarState SaveState()
    {
        NavbarState s = new NavbarState();
        s.Active = this.gameObject.activeSelf;
        s.Position = this.gameObject.transform.position;
        Debug.Log("Slide in state " + SlideIn.State);
        s.Slidestate = SlideIn.State;
        s.LegendText = Legend.Text;
        s.Labels.Clear();
        for (int i = 0; i < Labels.Length; i++)
        {
            LabelState ls = new LabelState();
            ls.Active = Labels[i].IsVisible;
            ls.Color = Labels[i].Color;
            ls.RelativePosition = Labels[i].RelativePosition;
            ls.Text = Labels[i].Text;
            s.Labels.Add(ls);
        }
        s.Buttons.Clear();
        for (int i = 0; i < Buttons.Length; i++)
        {
            ButtonState bs = new ButtonState();
            bs.Active = Buttons[i].IsVisible;
            bs.Color = Buttons[i].Color;
            bs.RelativePosition = Buttons[i].RelativePosition;
            bs.SpriteName = Buttons[i].SpriteName;
            s.Buttons.Add(bs);
        }
        return s;
    }

    public void RestoreState(NavbarState s)
    {
        // Labels and buttons are read by index from the snapshot, so the snapshot must come from a
        // navbar with the same array lengths.
        this.gameObject.SetActive(s.Active);
        this.gameObject.transform.position = s.Position;
        Legend.Text = s.LegendText;
        SlideIn.State = s.Slidestate;
        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].IsVisible = s.Labels[i].Active;
            Labels[i].Color = s.Labels[i].Color;
            Labels[i].RelativePosition = s.Labels[i].RelativePosition;
            Labels[i].Text = s.Labels[i].Text;
        }
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].IsVisible = s.Buttons[i].Active;
            Buttons[i].Color = s.Buttons[i].Color;
            Buttons[i].SpriteName = s.Buttons[i].SpriteName;
            // Invalidates after the sprite name changes so the restored icon is used.
            Buttons[i].Invalidate();
            Buttons[i].RelativePosition = s.Buttons[i].RelativePosition;
        }
        // An inactive navbar only gets its position, legend, tips and slide state back.
        if (s.Active == false) return;

        // Slide them in so it doesn't dissappear on restore
        if (s.Active)
        {
            // A bar that was on screen or sliding on is slid on again, restarting the tween from
            // its current value.
            if (SlideIn.State == UISlideIn.eState.MovingOnScreen ||
                SlideIn.State == UISlideIn.eState.OnScreen)
            {
                TurnOn();
            }
        }
    }

    #endregion
}
