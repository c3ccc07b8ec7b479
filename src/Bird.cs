/*
 * Moves a GameObject in a straight line from a start point to an end point, shrinking it to a
 * fifth of its scale. A tween is advanced on each Update call, and callers poll IsFinished before
 * calling Destroy to remove the object.
 */
using UnityEngine;

public class Bird
{
    Tween _tween;

    public Bird(Vector3 start, Vector3 end, GameObject obj)
    {
        obj.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        
        this.Start = start;
        this.End = end;

        this.BirdObj = obj;

        _tween = new Tween(0, 1, 1);

        BirdObj.transform.position = start;
    }

    private Vector3 Start { get; set; }
    private Vector3 End { get; set; }
    private GameObject BirdObj { get; set; }

    public void Update()
    {
        _tween.Update(Time.deltaTime);
        // The tween's Value is the Lerp factor, so the position follows the tween's curve rather
        // than elapsed time. Vector3.Lerp clamps that factor, so the object never passes End.
        BirdObj.transform.position = Vector3.Lerp(this.Start, this.End, _tween.Value);
    }

    public bool IsFinished
    {
        get
        {
            return _tween.IsFinished();
        }
    }

    public void Destroy()
    {
        GameObject.Destroy(BirdObj);
    }
}
