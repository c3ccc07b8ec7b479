/*
 * Records the label's first position once, then on every enable places it at that position shifted
 * vertically by MainScript.Main.HackStatValue(), so the offsets never add up.
 */
using UnityEngine;

public class UpgradeCostLabel : MonoBehaviour 
{
    public dfLabel Label;
    private bool _storedPos;
    private Vector3 _pos;
    
    internal void InitPos()
    {
        if (!_storedPos)
        {
            _pos = Label.Position;
            _storedPos = true;
        }

        Label.Position = _pos + new Vector3(0f, MainScript.Main.HackStatValue(), 0f);
    }

    public void OnEnable()
    {
        InitPos();
    }
}
