using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A blade swing for the player or a slashing critter. It sits on a child of the actor and sweeps
/// a Slash (see StatsParent.cs) of SwipeAngle degrees and SwipeRadius units across its forward in
/// SlashTimeInSecs, hitting the HitMetas it is given; the spin swipe sweeps a full circle.
/// </summary>
public class Swipe : MonoBehaviour
{
    public enum eRotationAxisSnap
    {
        None,
        Four,
        Six,
        Eight,
    }

    /// <summary>
    /// Layers of what the swipe can hit.
    /// </summary>
    public LayerMask Targets;
    /// <summary>
    /// Width of the arc in degrees.
    /// </summary>
    public float SwipeAngle = 120f;
    public float SwipeRadius = 2.5f;
    /// <summary>
    /// Radius of the swinger's body; the blade starts outside it.
    /// </summary>
    public float BodyRadius = 0.5f;
    public float SlashTimeInSecs = 0.25f;
    /// <summary>
    /// Where along the blade the effect sits, as a fraction of its reach.
    /// </summary>
    public float FXPosition = 1f;
    /// <summary>
    /// Seconds after a swipe before the next may start.
    /// </summary>
    public float SwipeCoolOff = 0.3f;
    /// <summary>
    /// Stick input shorter than this keeps the current facing for the swipe.
    /// </summary>
    public float AxisThresholdForDirChange = 0.3f;
    public eRotationAxisSnap RotationAxisSnap = eRotationAxisSnap.None;
    public Vector3[] FourRotationAxis = new Vector3[]
    {
        new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, -1f), new Vector3(-1f, 0f, 0f),
    };
    public Vector3[] SixRotationAxis = new Vector3[]
    {
        new Vector3(0f, 0f, 1f), new Vector3(0.866f, 0f, 0.5f), new Vector3(0.866f, 0f, -0.5f),
        new Vector3(0f, 0f, -1f), new Vector3(-0.866f, 0f, -0.5f), new Vector3(-0.866f, 0f, 0.5f),
    };
    public Vector3[] EightRotationAxis = new Vector3[]
    {
        new Vector3(0f, 0f, 1f), new Vector3(0.7071f, 0f, 0.7071f), new Vector3(1f, 0f, 0f), new Vector3(0.7071f, 0f, -0.7071f),
        new Vector3(0f, 0f, -1f), new Vector3(-0.7071f, 0f, -0.7071f), new Vector3(-1f, 0f, 0f), new Vector3(-0.7071f, 0f, 0.7071f),
    };
    /// <summary>
    /// The blade effect; each slash running at the same time gets its own copy.
    /// </summary>
    public GameObject SlashFX;

    List<Slash> _slashes = new List<Slash>();

    /// <summary>
    /// Seconds until the next swipe may start; exactly 0 when ready.
    /// </summary>
    public float SwipeCoolCounter { get; private set; }

    public bool IsSlashing
    {
        get
        {
            for (int i = 0; i < _slashes.Count; i++)
            {
                if (_slashes[i].Alive)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public void Update()
    {
        SwipeCoolCounter = Mathf.Max(0f, SwipeCoolCounter - Time.deltaTime);

        for (int i = 0; i < _slashes.Count; i++)
        {
            if (_slashes[i].Alive)
            {
                _slashes[i].Update();
            }
        }
    }

    /// <summary>
    /// Sweeps the arc across the swinger's forward, hitting crew as well.
    /// </summary>
    public void DoSwipe(HitMeta[] targets, int damage)
    {
        FreeSlash().DoSlash(this, targets, damage);
        SwipeCoolCounter = SwipeCoolOff;
    }

    /// <summary>
    /// Sweeps a full circle, areaMultiplier times as wide and timeMultiplier times as long as a
    /// swipe; it leaves the crew alone.
    /// </summary>
    public void DoSpinSwipe(HitMeta[] targets, float areaMultiplier, float timeMultiplier, int damage)
    {
        FreeSlash().DoSpinSlash(this, targets, areaMultiplier, timeMultiplier, false, damage);
        SwipeCoolCounter = SwipeCoolOff;
    }

    public void CancelAllSlashes()
    {
        for (int i = 0; i < _slashes.Count; i++)
        {
            if (_slashes[i].Alive)
            {
                _slashes[i].Alive = false;
                _slashes[i].OnDie();
            }
        }
    }

    /// <summary>
    /// Snaps dir to the nearest of the given axes.
    /// </summary>
    public Vector3 LockToAxis(Vector3 dir, Vector3[] axes)
    {
        Vector3 best = dir;
        float bestDot = float.MinValue;
        for (int i = 0; i < axes.Length; i++)
        {
            Vector3 axis = axes[i].normalized;
            float dot = Vector3.Dot(dir, axis);
            if (dot > bestDot)
            {
                bestDot = dot;
                best = axis;
            }
        }
        return best;
    }

    /// <summary>
    /// A slash not running now; the first uses SlashFX itself, later ones a copy of it.
    /// </summary>
    Slash FreeSlash()
    {
        for (int i = 0; i < _slashes.Count; i++)
        {
            if (!_slashes[i].Alive)
            {
                return _slashes[i];
            }
        }

        GameObject fx = SlashFX;
        if (_slashes.Count > 0)
        {
            fx = (GameObject)Instantiate(SlashFX);
            fx.transform.parent = SlashFX.transform.parent;
        }
        Slash slash = new Slash(fx);
        _slashes.Add(slash);
        return slash;
    }

    public void OnDrawGizmos()
    {
        for (int i = 0; i < _slashes.Count; i++)
        {
            _slashes[i].DebugDraw();
        }
    }
}
