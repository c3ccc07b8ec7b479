/*
 * Holds tunable item values and a definition table per item type, and picks random item drops. The
 * lookups read the table by the item type's integer value. Awake overwrites three timed durations
 * from inspector fields. Start builds the weighted table that GetRandomItem draws from, so a
 * random item can only be requested after Start has run.
 */
using UnityEngine;

public class ItemSettings : MonoBehaviour
{
    /// <summary>
    /// Null until Start builds it, and Start builds it once, so changing a Weighting field during
    /// play does not change drops.
    /// </summary>
    OddmentTable<int> _weightedItems;

    public float BombDelaySecs = 3f;
    public float XPMultiplierDurationSecs = 30f;  
    public float ArmourDurationSecs = 10f;  
    public int BulletDamage = 5;  
    public float SpeedUpDurationSecs = 40f; 
    public float SpeedUpMultiplier = 2f; 
    public int BezerkDmgMultiplier = 2; 
    public int HealAllAmount = 100; 
	public int HealPlayerAmount = 100; 
	
	public int WeightingHealPlayer = 1;
	public int WeightingTeleport = 1;
	public int WeightingUnlock = 1;
	public int WeightingXPMultiplier = 1;
	public int WeightingBomb = 1;
	public int WeightingBullet = 1;
	public int WeightingForceDay = 1;
	public int WeightingArmorUp = 1;
	public int WeightingHealParty = 1;
	public int WeightingSpeedUp = 1;
	public int WeightingAdrenaline = 1;
	
	
	/// <summary>
	/// Every lookup below indexes this array with (int)eItemType, so the entry order has to match
	/// the enum's values, counting the first placeholder entry. A type past the last entry throws
	/// IndexOutOfRangeException.
	/// </summary>
	ItemDef[] _itemDefinitions = new ItemDef[]
	{
		new ItemDef( "NULL", 			"ITEM_HEAL_PLAYER",	"dp_fruit" ),
		new ItemDef( "ITEM_HEAL_PLAYER",	"ITEM_HEAL_PLAYER",	"heal" ),
		new ItemDef( "ITEM_TELEPORT_TO_BOAT",	"ITEM_TELEPORTER",	"teleport" ),
		new ItemDef( "ITEM_OPEN_DOOR_CHEST",	"ITEM_UNLOCK",		"lock_pick" ),
		new ItemDef( "ITEM_XP_UP",		"ITEM_XP_MULTIPLIER",	"xp_up",		true, 30f ),
		new ItemDef( "ITEM_BOMB",		"ITEM_BOMB",		"bomb" ),
		new ItemDef( "ITEM_BULLET",		"ITEM_BULLET",		"bullet",		true, 0.21f ),
		new ItemDef( "ITEM_FORCE_DAY",		"ITEM_FORCE_DAY",	"force_day" ),
		new ItemDef( "ITEM_ARMOR",		"ITEM_ARMOR",		"armor",		true, 10f ),
		new ItemDef( "ITEM_CAMPIRE",		"ITEM_CAMPIRE",		"heal_all" ),
		new ItemDef( "ITEM_SPEED_UP",		"ITEM_SPEED_UP",	"speed_up",		true, 45f ),
		new ItemDef( "ITEM_BEZERK",		"ITEM_ADRENALINE",	"berzerk",	    true, 20f ),
	};

    public int BombDamage = 20;
    public int BombDamageVariance = 30;
    public int BulletDamageVariance = 10;
	
	
	public eItemType GetRandomItem()
	{
        // The table holds only ints added in Start, and each of them is a cast eItemType value, so
        // this cast reverses that.
        int randomNumber = _weightedItems.Pick();

		return (eItemType)randomNumber;
	}

	public void Awake()
	{
		// The inspector values override the durations in the table for XP multiplier, speed-up and
		// armour. The other entries keep whatever their definitions set.
		_itemDefinitions[(int)eItemType.XPMultiplier].DurationSecs = XPMultiplierDurationSecs;
		_itemDefinitions[(int)eItemType.SpeedUp].DurationSecs = SpeedUpDurationSecs;
		_itemDefinitions[(int)eItemType.Armor].DurationSecs = ArmourDurationSecs;
	}

    public void Start()
    {
        // Eleven types are registered, each with the weighting field named for it, passed as is.
        _weightedItems = new OddmentTable<int>();
        _weightedItems.Add((int)eItemType.HealPlayer, WeightingHealPlayer);
        _weightedItems.Add((int)eItemType.Teleporter, WeightingTeleport);
        _weightedItems.Add((int)eItemType.Unlock, WeightingUnlock);
        _weightedItems.Add((int)eItemType.XPMultiplier, WeightingXPMultiplier);
        _weightedItems.Add((int)eItemType.Bomb, WeightingBomb);
        _weightedItems.Add((int)eItemType.Bullet, WeightingBullet);
        _weightedItems.Add((int)eItemType.ForceDay, WeightingForceDay);
        _weightedItems.Add((int)eItemType.Armor, WeightingArmorUp);
        _weightedItems.Add((int)eItemType.HealParty, WeightingHealParty);
        _weightedItems.Add((int)eItemType.SpeedUp, WeightingSpeedUp);
        _weightedItems.Add((int)eItemType.Bezerk, WeightingAdrenaline);
    }

    public bool IsItemTimed(eItemType item) { return _itemDefinitions[(int)item].IsTimed; }
    internal float GetItemDuration(eItemType item) { return _itemDefinitions[(int)item].DurationSecs; }
    internal string GetIconSprite(eItemType item) { return _itemDefinitions[(int)item].SpriteId; }

    /// <summary>
    /// The definition stores a localisation key rather than display text, and Localisation.Get
    /// resolves it on every call.
    /// </summary>
    internal string GetScreenNotice(eItemType item) { return Localisation.Get(_itemDefinitions[(int)item].ScreenNotice); }
}
