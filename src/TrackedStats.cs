/*
 * Holds one set of gameplay counters and a play-time total, and every property setter clamps its
 * value to an upper limit. Add merges another set through those setters, while Clear and Clone
 * write the fields directly. StatAsString formats one chosen value for display using the culture
 * of the current language.
 */
using System;

[Serializable]
public class TrackedStats
{
    /// <summary>
    /// Cap for every counter setter, ten digits; only values above it are changed, so negative
    /// values pass through.
    /// </summary>
    public const long UpperLimit = 9999999999;
    /// <summary>
    /// Cap on GameTime in total hours, which keeps the four-digit hour field of StatAsString's time
    /// format at four digits.
    /// </summary>
    public const long UpeerLimitHours = 9999;

    private long _roomsDiscovered;
    private long _crewRescued;
    private long _xpGained;
    private long _crittersKilled;
    private long _coinsCollected;
    private long _itemsUsed;
    private long _deaths;

    private TimeSpan _gameTime = new TimeSpan(0);

    public TrackedStats()
    {
    }

    public TimeSpan GameTime 
    { 
        get
        {
            return _gameTime;
        } 
        set 
        { 
            _gameTime = value;
            // Anything over 9999 total hours is replaced by exactly 9999:00:00, so the minutes and
            // seconds are dropped.
            if(_gameTime.TotalHours > UpeerLimitHours)
                _gameTime = new TimeSpan((int)UpeerLimitHours, 0 , 0);
        } 
    }

    public long RoomsDiscovered 
    { 
        get
        {
            return _roomsDiscovered;
        }
        set 
        {
            // Math.Min clamps only from above, and the other counter setters work the same way;
            // for example, setting 10000000005 stores 9999999999.
            this._roomsDiscovered = Math.Min(UpperLimit, value); 
        } 
    }

    public long CrewRescued 
    { 
        get
        {
            return _crewRescued;
        } 
        set 
        { 
            _crewRescued = Math.Min(UpperLimit, value); 
        } 
    }

    public long XPGained 
    { 
        get
        {
            return _xpGained;
        } 
        set 
        { 
            _xpGained = Math.Min(UpperLimit, value); 
        } 
    }

    public long CrittersKilled 
    { 
        get
        {
            return _crittersKilled;
        } 
        set 
        { 
            _crittersKilled = Math.Min(UpperLimit, value);
        } 
    }

    public long CoinsCollected 
    { 
        get
        {
            return _coinsCollected;
        } 
        set 
        { 
            _coinsCollected = Math.Min(UpperLimit, value); 
        } 
    }

    public long ItemsUsed 
    { 
        get
        {
            return _itemsUsed;
        }
        set 
        { 
            _itemsUsed = Math.Min(UpperLimit, value); 
        } 
    }

    public long Deaths 
    { 
        get
        {
            return _deaths;
        }
        set 
        {
            _deaths = Math.Min(UpperLimit, value); 
        } 
    }

    public void IncrementDeaths()
    {
        // Goes through the Deaths setter, so the count stops at UpperLimit.
        this.Deaths++;
    }

    public string StatAsString(eTrackedStat stat)
    {
        switch(stat)
        {
            case eTrackedStat.Rooms: 
                return NumberToString(RoomsDiscovered); 
            case eTrackedStat.Rescues:
                return NumberToString(CrewRescued); 
            case eTrackedStat.XP:
                return NumberToString(XPGained); 
            case eTrackedStat.Kills:
                return NumberToString(CrittersKilled); 
            case eTrackedStat.Coins:
                return NumberToString(CoinsCollected); 
            case eTrackedStat.Items:
                return NumberToString(ItemsUsed); 
            case eTrackedStat.Deaths:
                return NumberToString(Deaths); 
            case eTrackedStat.Time:
                // Hours use floored TotalHours so that days roll into hours; 26 h 5 min 3 s gives
                // 0026:05:03, and milliseconds are not shown.
                return string.Format("{0:0000}:{1:00}:{2:00}", (int)Math.Floor(GameTime.TotalHours), GameTime.Minutes, GameTime.Seconds);
            // Any enum value not listed yields a question mark.
            default: return "?";
        }
    }

    string NumberToString(long num)
    {
        // N0 gives group separators and no decimals in the culture picked by the current language,
        // so 1234567 becomes 1,234,567 in an English culture.
        string num_s = num.ToString("N0", Localisation.LookUpCulture[(int)MainScript.Main.Language]);
        // Cultures that group digits with a no-break space get an ordinary space instead.
        num_s = num_s.Replace('\u00A0', ' ');
        return num_s;
    }

    /// <summary>
    /// Copies the fields directly, bypassing the setters, so the values are taken as they are.
    /// </summary>
    internal TrackedStats Clone()
    {
        return new TrackedStats()
        {
            _gameTime = this._gameTime,
            _roomsDiscovered = this._roomsDiscovered,
            _crewRescued = this._crewRescued,
            _xpGained = this._xpGained,
            _crittersKilled = this._crittersKilled,
            _coinsCollected = this._coinsCollected,
            _itemsUsed = this._itemsUsed,
            _deaths = this._deaths
        };
    }

    /// <summary>
    /// Writes the fields directly, so no clamping runs; the result is zero counters and zero time.
    /// </summary>
    public void Clear()
    {
        _gameTime = new TimeSpan(0);
        _roomsDiscovered = 0;
        _crewRescued = 0;
        _xpGained = 0;
        _crittersKilled = 0;
        _coinsCollected = 0;
        _itemsUsed = 0;
        _deaths = 0;
    }

    /// <summary>
    /// Each sum goes through a setter, so totals saturate at the caps; for example, 9999999998 plus
    /// 5 stores 9999999999.
    /// </summary>
    public void Add(TrackedStats stats)
    {
        this.GameTime += stats.GameTime;
        this.RoomsDiscovered += stats.RoomsDiscovered;
        this.CrewRescued += stats.CrewRescued;
        this.XPGained += stats.XPGained;
        this.CrittersKilled += stats.CrittersKilled;
        this.CoinsCollected += stats.CoinsCollected;
        this.ItemsUsed += stats.ItemsUsed;
        this.Deaths += stats.Deaths;
    }
}
