/*
 * A map icon that wraps the dfSprite on its own GameObject, caching it in Awake and exposing it as
 * a dfControl. SetImage maps each eMapIcon value to a sprite name; any value without a case leaves
 * the current sprite unchanged. The other properties are plain state set and read by other code,
 * and Awake resets Placed to false.
 */
using UnityEngine;

public class MapIcon : MonoBehaviour
{
    dfSprite _sprite;

    void Awake()
    {
        Placed = false;
        _sprite = GetComponent<dfSprite>();
    }

    public Vector3 WorldSpacePos { get; set; }
    public bool Placed { get; set; }
    public dfControl Control { get { return _sprite; } }
    public dfControl ControlToDestroy;
    public GameObject GameObjectToDestroy;
    public GameObject Track { get; set; }
    public float Distance01 { get; set; }
    public float ForwardRot { get; set; }
    /// <summary>
    /// True only while the sprite last set is the one SetImage uses for eMapIcon.Door.
    /// </summary>
    public bool DebugIsDoor { get { return _sprite.SpriteName == "map_door"; } }

    public void SetImage(eMapIcon icon)
    {
        switch (icon)
        {
            case eMapIcon.Tablet: _sprite.SpriteName = "map_tablet"; break;
            case eMapIcon.Crew: _sprite.SpriteName = "map_crew"; break;
            case eMapIcon.Lock: _sprite.SpriteName = "map_chest"; break;
            case eMapIcon.Door: _sprite.SpriteName = "map_door"; break;
            case eMapIcon.Player: _sprite.SpriteName = "map_player"; break;
            default: break;
        }
    }
}
