/*
 * Drives one on-screen item slot through three states: Empty, Full after Fill, and Timer after
 * Trigger on a timed item. Fill and Trigger switch which sprites show, and Update counts a running
 * timer down while shrinking the radial fill. A timer running out, or using an untimed item,
 * returns the slot to Empty. Other code reads the state through CanUse, CanSwap and IsInEffect.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour
{
    public dfRadialSprite RadialSprite;
    public dfSprite RadialBacking;
    public dfSprite ItemIcon;
    public dfSprite ItemIconAbove;
    private eSlotState _state;
    private eItemType _itemType;
    private float _originalCountSecs;
	private float _countSecs;

    public eItemType ItemType { get { return _itemType; } }

    public void Awake()
    {
        // Starts the slot Empty with every sprite hidden, which needs all four sprite references
        // assigned.
        ClearSlot();
    }

    public bool IsEmpty { get { return _state == eSlotState.Empty; } }
    public bool CanUse { get { return _state == eSlotState.Full; } }
    /// <summary>
    /// False only while a timer runs, so an active timed item cannot be swapped out.
    /// </summary>
    public bool CanSwap { get { return IsEmpty || _state == eSlotState.Full; } }

    /// <summary>
    /// Runs from any state; it does not check CanUse.
    /// </summary>
    public void Trigger()
    {
        Debug.Log(string.Format("Trigger for {0}, isTimed {1}", _itemType.ToString(), MainScript.Main.ItemSettings.IsItemTimed(_itemType)));
	    if( MainScript.Main.ItemSettings.IsItemTimed(_itemType) )
        {
            if (_itemType == eItemType.Bezerk)
            {
                MainScript.Main.PlayerScript.OnBezerkFinished();
            }

            // Both counters start at the full duration. Update decrements _countSecs and measures
            // it against _originalCountSecs for the radial fill.
            _countSecs = MainScript.Main.ItemSettings.GetItemDuration(_itemType);
            _originalCountSecs = _countSecs;
			_state = eSlotState.Timer;	
			ShowTimer();
		}
		else
		{
			ClearSlot();
		}
    }

    public void Fill(eItemType item)
    {
        _itemType = item;
		_state = eSlotState.Full;
		
        this.ItemIcon.SpriteName = MainScript.Main.ItemSettings.GetIconSprite(_itemType);

        ItemIconAbove.IsVisible = false;
        RadialBacking.IsVisible = false;
        RadialSprite.IsVisible = false;
        ItemIcon.IsVisible = true;
    }

    private void ShowTimer()
    {
	    ItemIconAbove.SpriteName = ItemIcon.SpriteName;
        ItemIconAbove.IsVisible = true;
        RadialBacking.IsVisible = true;
        RadialSprite.IsVisible = true;
	    RadialSprite.FillAmount = 1f;
        ItemIcon.IsVisible = false;
    }

    public void ClearSlot()
    {
        _state = eSlotState.Empty;
        _itemType = eItemType.None;
        
        ItemIconAbove.IsVisible = false;
        RadialBacking.IsVisible = false;
        RadialSprite.IsVisible = false;
        ItemIcon.IsVisible = false;
    }

	public void Update()
	{
		// Returning here freezes the countdown while the game is paused or in a menu, because that
		// frame's deltaTime is never subtracted.
		if( MainScript.Main.IsPaused || MainScript.Main.InMenu )
		{
			return;	
		}
		
		switch( _state )
		{
			case eSlotState.Empty:
				break;
            case eSlotState.Full:
				break;
			case eSlotState.Timer:
				// timer for Object
				_countSecs -= Time.deltaTime;

			    float pc = U.LerpF(_countSecs, _originalCountSecs, 0f, 1f, 0f);
				RadialSprite.FillAmount = pc;

				if( _countSecs <= 0f )
			    {
			        if (_itemType == eItemType.Bezerk)
			        {
			            // Example: with Health 41 the number shown is -40 and Health is set to 1,
			            // leaving the player alive.
			            int undoneDmg = (MainScript.Main.PlayerScript.Stats.Health - 1)*-1;
                        MainScript.Main.Menus.HUD.EjectNumber(MainScript.Main.PlayerObject, undoneDmg, eDamageNumberFor.Player);

                        // undo the bezerk dmg 
                        MainScript.Main.PlayerScript.Stats.Health = 1;
			        }
			        ClearSlot();
			    }
			    break;
		}
	}

    public bool IsInEffect(eItemType item)
    {
        return (_itemType == item && _state == eSlotState.Timer); 
    }

    public bool IsInEffect()
    {
        return (_state == eSlotState.Timer);
    }
}
