/*
 * Drives the in-game HUD. It fades the root panel and the compass sprites together, and flies
 * pooled resource and key icons from the HUD centre to their counters. It shows damage and heal
 * numbers by cycling through a fixed set of reusable labels. A small state machine swings the HP
 * bar around the avatar to make room for the stamina bar. Awake must run before the effect
 * methods, because it finds the pool and hides every number label. UpdateHPStaminaBars steps with
 * Time.deltaTime, so it expects a per-frame call; SetDefaultStatusBars resets that state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIHUD : MonoBehaviour
{
    /// <summary>
    /// Root GUI control; its opacity, centre and GUI manager are used for fading, effect start
    /// points and world-to-GUI conversion.
    /// </summary>
    public dfControl ControlParent;

    public EastAsiaSprite Compass, CompassBoatIcon;

    public GameObject CompassMiscIcon;

    public DayNightUIScript DayNightUI;

    public Pipbar HPBar, StaminaBar;

    public dfSprite Avatar;
    public GameObject XPIcon, CoinIcon, HPIcon;

    public dfSprite[] DpadEnabled;
    public dfSprite[] DpadDisabled;
    public dfControl DpadParent;

    public GameObject KeyItem;

    public SpriteBounce XPBounce, CoinBounce, HeartBounce, KeyBounce;

    // DAMAGE NUMBERS
    public GameObject PrefabMenuButton;

    /// <summary>
    /// Fixed pool of number labels, reused in round-robin order by FloatNumber and EjectNumber.
    /// </summary>
    public dfLabel[] DamageNumberList;

    private int _damageNumberIndex;
    private PoolScript _pool;

    public eDpadDisplay DpadDisplay { get; set; }

    public float Opacity
    {
        get { return ControlParent.Opacity; }
        // Sets the root control and then the two compass sprites to the same 0-1 opacity.
        set
        {
            ControlParent.Opacity = value;
            Compass.GetComponent<EastAsiaSprite>().SetOpacity01(value);
            CompassBoatIcon.GetComponent<EastAsiaSprite>().SetOpacity01(value);
        }

    }

    public void Awake()
    {
        // Overwrites any bounce references set in the inspector with the components found on the
        // icon objects.
        XPBounce = XPIcon.GetComponent<SpriteBounce>();
        CoinBounce = CoinIcon.GetComponent<SpriteBounce>();
        HeartBounce = HPIcon.GetComponent<SpriteBounce>();
        KeyBounce = KeyItem.GetComponent<SpriteBounce>();
        // The d-pad starts fully transparent and in the Hidden display mode.
        DpadParent.Opacity = 0;
        DpadDisplay = eDpadDisplay.Hidden;

        _pool = FindObjectOfType<PoolScript>();

        // Every number label starts inactive and is only activated when it is handed a number.
        DeactivateNumbers();
    }

    public void DeactivateNumbers()
    {
        for (int i = 0; i < DamageNumberList.Length; ++i) DamageNumberList[i].gameObject.SetActive(false);
    }

    public void PlayResourceScreenEffect(eResource resource)
    {
        // Effects start 0.1 units above the HUD centre and fly to the matching icon over 0.75.
        Vector3 offset = ControlParent.GetCenter() + new Vector3(0f, .1f, 0f);

        GameObject to_use = null;
        // If the resource matches none of the three branches, the target defaults to the XP icon
        // but no pooled object is taken.
        GameObject to_go = XPIcon.gameObject;

        if (resource == eResource.Coin)
        {
            to_use = _pool.ScreenCoin();
            to_go = CoinIcon.gameObject;
        }
        else if (resource == eResource.XP)
        {
            to_use = _pool.ScreenXP();
            to_go = XPIcon.gameObject;
        }
        else if (resource == eResource.HP)
        {
            to_use = _pool.ScreenHP();
            to_go = HPIcon.gameObject;
        }

        to_use.transform.position = offset;
        to_use.GetComponent<ScreenResourceScript>().GoTo(to_go, 0.75f);
    }

    public void PlayKeyScreenEffect()
    {
        GameObject to_go = KeyItem.gameObject;
        dfGUIManager man = ControlParent.GUIManager;
        Vector3 offset = ControlParent.GetCenter() + new Vector3(0f, .1f, 0f);

        // Looks up the pool again here instead of using the cached _pool.
        PoolScript pool = GameObject.FindObjectOfType<PoolScript>();
        GameObject to_use = pool.ScreenKey();
        to_use.transform.position = offset;
        to_use.GetComponent<ScreenResourceScript>().GoTo(to_go, 0.75f);
    }

    // DAMAGE NUMBERS

    public void TriggerDamageNumber(GameObject go, int number, eDamageNumberFor target, float delay)
    {
        // A delay of exactly zero shows the number in the same frame; any other delay waits in a
        // coroutine.
        if (delay == 0) EjectNumber(go, number, target);
        else StartCoroutine(WaitAndEjectNumber(go, number, target, delay));
    }

    public void FloatNumber(GameObject go, int num)
    {
        // The position two units above the object is converted to GUI space, and its y is negated
        // before it is passed to NumberBounce.
        Vector2 gui = ControlParent.GetManager().WorldPointToGUI(go.transform.position + new Vector3(0f, 2f, 0f));
        gui.y *= -1.0f;

        // The next label in the ring is taken even if it is still animating, so the oldest number
        // is cut short when more numbers arrive than there are labels.
        dfLabel t = DamageNumberList[_damageNumberIndex];
        t.gameObject.SetActive(true);
        // Heal numbers use the heal colour, and the label is reset to full scale after possibly
        // being shrunk by EjectNumber.
        if (t.Color != MainScript.Main.NumbersHeal)
        {
            t.Color = MainScript.Main.NumbersHeal;
        }
        t.gameObject.transform.localScale = new Vector3(1, 1, 1);

        t.gameObject.GetComponent<NumberBounce>().Float(gui, num);

        // Wraps the index; with 8 labels, index 7 goes back to 0.
        _damageNumberIndex = (_damageNumberIndex + 1) % DamageNumberList.Length;
    }

    public void EjectNumber(GameObject go, int num, eDamageNumberFor forWho)
    {
        Vector2 gui = ControlParent.GetManager().WorldPointToGUI(go.transform.position + new Vector3(0f, 2f, 0f));
        gui.y *= -1.0f;

        dfLabel t = DamageNumberList[_damageNumberIndex];
        t.gameObject.SetActive(true);

        // Color them based on type
        switch (forWho)
        {
            // Player damage is shown at full scale, while enemy and crew damage are shrunk to
            // 0.75.
            case eDamageNumberFor.Player:
                t.Color = MainScript.Main.NumbersPlayerDamage;
                t.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
            case eDamageNumberFor.Enemy:
                t.Color = MainScript.Main.NumbersEnemyDamage;
                t.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.5f);
                break;
            case eDamageNumberFor.Crew:
                t.Color = MainScript.Main.NumbersCrewDamage;
                t.gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.5f);
                break;
        }

        t.gameObject.GetComponent<NumberBounce>().Go(gui, num);

        _damageNumberIndex = (_damageNumberIndex + 1) % DamageNumberList.Length;
    }

    IEnumerator WaitAndEjectNumber(GameObject go, int num, eDamageNumberFor forWho, float delay)
    {
        yield return new UnityEngine.WaitForSeconds(delay);
        // Skips the number if the target was destroyed during the delay.
        if (go == null) yield break;
        EjectNumber(go, num, forWho);
    }

    // HP and Stamina

    public void CenterHP(float angle)
    {
        // Places the HP bar on a circle around the avatar centre. With an avatar 100 wide, the
        // radius is 50 - 20 = 30, so angle 0 puts the point 30 to the right of the centre, and
        // negative angles rotate it about the z axis.
        const float radius = 20f;

        float offset = Avatar.Width / 2 - radius;
        Vector3 c = Avatar.RelativePosition + new Vector3(Avatar.Width / 2, Avatar.Height / 2);
        Vector3 p = new Vector3(offset, 0f);
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        p = q * p;

        // Subtracts half the bar height so the bar's middle, not its top edge, sits on the
        // computed point.
        HPBar.Control.RelativePosition = c + p + new Vector3(0f, -HPBar.Control.Height / 2);
    }

    /// <summary>
    /// Hides the stamina bar and puts the HP bar back at angle 0 in the HP-only state.
    /// </summary>
    public void SetDefaultStatusBars()
    {
        StaminaBar.Control.Opacity = 0f;
        _hpAngle = 0.0f;
        _status = eStatusBars.HP;
        CenterHP(_hpAngle);
    }

    public void ShowStaminaBar()
    {
        // Only starts the transition from the HP-only state, so repeated calls during or after it
        // do nothing.
        if (_status == eStatusBars.HP)
        {
            _status = eStatusBars.AddingStamina;
        }
    }

    enum eStatusBars
    {
        HP,
        AddingStamina,
        HPandStamina,
    }

    /// <summary>
    /// HP waits for a stamina upgrade, AddingStamina animates, and HPandStamina has no case in the
    /// update and stays as it is.
    /// </summary>
    eStatusBars _status;
    float _hpAngle;

    public void UpdateHPStaminaBars()
    {
        switch (_status)
        {
            case eStatusBars.HP:
                {
                    // Display stamina only if you possess a stamina-related upgrade
                    bool does_player_have_stamina = MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Dash) ||
                    MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Roll) ||
                    MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Spin) ||
                    MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Sprint) ||
                    MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Stamina_Up_I) ||
                    MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Stamina_Up_II) ||
                    MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Stamina_Up_III) ||
                    MainScript.Main.PlayerScript.HasUpgrade(eUpgrade.Player_Stamina_Regen_Up);
                    // Any single one of the listed upgrades starts the stamina bar transition.
                    if (does_player_have_stamina)
                    {
                        ShowStaminaBar();
                    }
                }
                break;
            case eStatusBars.AddingStamina:
                {
                    // Eases the angle toward -26 degrees by a fraction of deltaTime times 3 of the
                    // remaining gap each frame.
                    _hpAngle = Mathf.Lerp(_hpAngle, -26f, Time.deltaTime * 3.0f);
                    // The stamina bar starts fading in only once the HP bar has swung past -15
                    // degrees.
                    if (_hpAngle < -15f)
                    {
                        StaminaBar.Control.Opacity = Mathf.Lerp(StaminaBar.Control.Opacity, 1f, Time.deltaTime * 3.0f);
                    }
                    CenterHP(_hpAngle);

                    // The state advances only when both the angle and the opacity have reached
                    // their targets exactly.
                    if (_hpAngle == -26f && StaminaBar.Control.Opacity == 1f)
                    {
                        _status = eStatusBars.HPandStamina;
                    }
                }
                break;
        }
    }
}
