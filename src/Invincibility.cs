/*
 * Runs an invincibility window as a fading flash. Trigger starts a tween over the duration, and a
 * new trigger never shortens a window that is still running. The owner must call ManualUpdate each
 * frame. It advances the tween and writes a pulsing _FlashColor to the main mesh and at most one
 * secondary mesh. IsInvincible holds while the tween runs, and Cancel ends it and makes HitMeta
 * hittable again. Mesh must be set before ManualUpdate or Cancel is called.
 */
using UnityEngine;
using System;

[Serializable]
public class Invincibility
{
    public SkinnedMeshRenderer Mesh { set { _mesh = value; } }
    public HitMeta HitMeta { get; set; }
    private Tween _flashTween = new Tween(0, 0, 0);
    internal const float FlashesPerSecond = 14f;
    public const float FlashEffectLength = 1f;

    public MeshRenderer SecondaryMesh;
    public SkinnedMeshRenderer SecondaryMeshSkinned;

    public Color FlashColor;

    private float _flashCounter = 0;
    private Color _flashColor;
    private SkinnedMeshRenderer _mesh;

    internal void Trigger(float duration, Color color)
    {
        if (!_flashTween.IsFinished())
        {
            // For example, with 0.8 s remaining and a new 0.5 s request, the window lasts 0.8 s.
            duration = Mathf.Max(duration, _flashTween.RemainingTime);
        }
        _flashTween.Construct(1, 0, duration, Tween.EaseInExpo);
        _flashCounter = 0.114285715f;
        _flashColor.a = color.a;
        _flashColor.r = color.r;
        _flashColor.g = color.g; 
        _flashColor.b = color.b; 
    }

    internal void Trigger(float duration)
    {
        if (!_flashTween.IsFinished())
        {
            duration = Mathf.Max(duration, _flashTween.RemainingTime);
        }
        _flashTween.Construct(1, 0, duration);
        _flashCounter = 0.114285715f;
        _flashColor.a = FlashColor.a;
        _flashColor.r = FlashColor.r;
        _flashColor.g = FlashColor.g;   
        _flashColor.b = FlashColor.b; 
    }

    public void ManualUpdate()
    {
        if (_flashTween.IsFinished())
        {
            return;
        }

        _flashTween.Update(Time.deltaTime);
        // The sine runs at 14 radians per second, which is one pulse roughly every 0.45 s. The
        // pulse is then scaled by the tween's value, so the flashes fade out over the window.
        _flashColor.a = U.LerpF(Mathf.Sin(_flashCounter * FlashesPerSecond), -1, 1, 0, 1);
        _flashCounter += Time.deltaTime;
        _flashColor.a *= _flashTween.Value;
        _mesh.material.SetColor("_FlashColor", _flashColor);

        // If both secondary renderers are set, only SecondaryMesh gets the color.
        if (this.SecondaryMesh != null)
        {
            SecondaryMesh.material.SetColor("_FlashColor", _flashColor);
        }
        else if (this.SecondaryMeshSkinned != null)
        {
            SecondaryMeshSkinned.material.SetColor("_FlashColor", _flashColor);
        }

        if (_flashTween.IsFinished())
        {
            Cancel();
        }
    }


    public bool IsInvincible
    {
        get { return !_flashTween.IsFinished(); }
    }

    /// <summary>
    /// Replacing the tween with a zero-length one makes IsInvincible false straight away.
    /// </summary>
    internal void Cancel()
    {
        _flashTween = new Tween(0, 0, 0);
        FlashColor.a = 0;
        _mesh.material.SetColor("_FlashColor", _flashColor);
        if (this.SecondaryMesh != null)
        {
            SecondaryMesh.material.SetColor("_FlashColor", _flashColor);
        }
        else if (this.SecondaryMeshSkinned != null)
        {
            SecondaryMeshSkinned.material.SetColor("_FlashColor", _flashColor);
        }

        if (HitMeta != null)
        {
            HitMeta.CanBeHit = true;
        }
    }
}
