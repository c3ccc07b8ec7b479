/*
 * Groups a menu entry's object, dfSprite and angle, set through the constructor.
 */
using UnityEngine;

public class MenuNode
{
    public GameObject GameObject;
    public dfSprite Sprite;
    public float Angle;

    public MenuNode(GameObject go, dfSprite sprite, float angle)
    {
        GameObject = go;
        Sprite = sprite;
        Angle = angle;
    }
}
