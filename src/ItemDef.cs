/*
 * Describes an item by its localisation key, on-screen notice and sprite id, with optional timing.
 */
using UnityEngine;



public class ItemDef {
    /// <summary>
    /// The short constructor always makes an untimed item with a duration of zero seconds.
    /// </summary>
    public ItemDef(string nameKey, string screenNotice, string spriteId) {
        NameKey = nameKey;
        IsTimed = false;
        DurationSecs = 0;
        SpriteId = spriteId;
        ScreenNotice = screenNotice;
    }

    /// <summary>
    /// The duration is stored as given; nothing here checks it against isTimed.
    /// </summary>
    public ItemDef( string nameKey, string screenNotice, string spriteId, bool isTimed, float duration ) {
        NameKey = nameKey;
        IsTimed = isTimed;
        DurationSecs = duration;
        SpriteId = spriteId;
        ScreenNotice = screenNotice;
    }

    public string NameKey { get; set; }
    public bool IsTimed { get; set; }
    public float DurationSecs { get; set; }
    public string SpriteId { get; set; }
    public string ScreenNotice { get; set; }
}
