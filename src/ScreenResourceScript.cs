/*
 * Animates a pickup (XP, coin, key or heart) flying along a curved three-point spline from where
 * it sits to a target object, then bounces the matching HUD element. GoTo builds the spline and a
 * linear 0-to-1 tween and enters FollowSpline. Update then walks through FollowSpline,
 * MoveTheLastBit and, for XP, Coin and HP only, SlowXPDeath before returning to Off. If the game
 * is paused or a menu is open during any active state, ForceEndEffect finishes the effect at once
 * and parks the object at ActorController.ResetPosition.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenResourceScript : MonoBehaviour
{
    public enum eEffecType
    {
        XP,
        Coin,
        Key,
        HP
    }

    // Defines how long to wait at a particular lifted point
    public float XPDeathWait = 2.0f;

    // The type of item displayed, used when it gets to its destination
    public eEffecType EffectType;

    // References to particle systems that support the item
    public ParticleSystem[] ParticleSystems;

    // Internal variables
    private Spline _spline;
    private GameObject _goTarget;
    private Vector3 _target;
    private Tween _tween;

    public MeshRenderer Mesh;
    /// <summary>
    /// Counts down from XPDeathWait while in SlowXPDeath.
    /// </summary>
    private float _xpDeathCounter = 0;

    // The state of the item
    enum eState
    {
        Off,
        FollowSpline,
        MoveTheLastBit,
        SlowXPDeath
    };
    eState _state = eState.Off;

    void Start()
    {
        // The object starts parked at the shared reset position until GoTo is called.
        _target = ActorController.ResetPosition;
        _state = eState.Off;
    }

    // Update is called once per frame
    void Update()
    {
        switch(_state)
        {
            case eState.SlowXPDeath:
                if (MainScript.Main.IsPaused || MainScript.Main.InMenu)
                {
                    ForceEndEffect();
                    return;
                }
                _xpDeathCounter -= Time.deltaTime;
                // With XPDeathWait at 2 the object stays hidden at the target for about two
                // seconds. This leaves time for particles already emitted to play out before it is
                // moved away.
                if (_xpDeathCounter <= 0)
                {
                    _state = eState.Off;
                    _target = ActorController.ResetPosition;
                    this.gameObject.transform.position = _target;
                }
                break;

            case eState.FollowSpline:
                if (MainScript.Main.IsPaused || MainScript.Main.InMenu)
                {
                    ForceEndEffect();
                    return;
                }
                _tween.Update(Time.deltaTime);
                this.gameObject.transform.position = _spline.GetPositionOnLine(_tween.Value);
                // Within 0.03 units, the spline hands over to a straight MoveTowards. _target was
                // captured in GoTo, so a target that moves afterwards is not followed.
                if ((this.gameObject.transform.position - _target).magnitude < 0.03f)
                {
                    _state = eState.MoveTheLastBit;
                }
                break;

            case eState.MoveTheLastBit:
                if (MainScript.Main.IsPaused || MainScript.Main.InMenu)
                {
                    ForceEndEffect();
                    return;
                }
                // At 4 units per second and 60 frames per second, each step is about 0.067 units.
                // That closes the remaining gap of under 0.03 in a single frame.
                this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, _target, Time.deltaTime * 4);
                if (U.V3Equal(this.gameObject.transform.position, _target))
                {
                    EndEffect();
                }
                break;
      }
    }
    void ForceEndEffect()
    {
        // EndEffect runs first so the HUD bounce and the key item still appear. Its SlowXPDeath
        // state is then overridden with Off.
        EndEffect();
        _state = eState.Off;
        _target = ActorController.ResetPosition;
        this.gameObject.transform.position = _target;
    }
    void EndEffect()
    {
        // XP, Coin and HP hide the mesh, stop the particles, bounce the HUD and linger in
        // SlowXPDeath. Any other type goes straight to Off.
        if (EffectType == eEffecType.XP || EffectType == eEffecType.Coin || EffectType == eEffecType.HP)
        {
            if (Mesh) Mesh.enabled = false;
            this.gameObject.transform.position = _target;

            for (int i = 0; i < ParticleSystems.Length; ++i)
            {
                ParticleSystems[i].Stop();
                ParticleSystems[i].enableEmission = false;
            }

            if (EffectType == eEffecType.XP)
                MainScript.Main.Menus.HUD.XPBounce.Trigger();
            else if (EffectType == eEffecType.Coin)
                MainScript.Main.Menus.HUD.CoinBounce.Trigger();
            else if (EffectType == eEffecType.HP)
                MainScript.Main.Menus.HUD.HeartBounce.Trigger();
            
            _xpDeathCounter = XPDeathWait;
            _state = eState.SlowXPDeath;
        }
        else
        {
            // Special nastyness to effect it when it reaches the end
            // Only for keys though, the rest should work naturally
            if (EffectType == eEffecType.Key)
            {
                // When the key touches the ground, I turn on the item in the HUD
                MainScript.Main.Menus.HUD.KeyItem.gameObject.SetActive(true);
                MainScript.Main.Menus.HUD.KeyBounce.Trigger();
            }

            // Turn the effect off
            _state = eState.Off;
            _target = ActorController.ResetPosition;
            this.gameObject.transform.position = _target;
        }
    }
    internal void GoTo(GameObject target, float speed = 0.75f)
    {
        _goTarget = target;
        _target = target.transform.position;
        // The tween drives the spline parameter from 0 to 1.
        _tween = new Tween(0, 1, speed, Tween.Linear);

        Vector3 start = this.gameObject.transform.position;
        float dir = 1;

        // The midpoint arcs 0.6 units upward when the target is lower and downward when it is
        // higher. For example, start (0,0,0) and target (2,1,0) give dir -1 and a middle of
        // (1,-0.1,0).
        if (_target.y > this.gameObject.transform.position.y)
            dir = -1;

        if (EffectType == eEffecType.XP || EffectType == eEffecType.Coin || EffectType == eEffecType.HP)
        {
            for (int i = 0; i < ParticleSystems.Length; ++i)
            {
                ParticleSystems[i].Play();
                ParticleSystems[i].enableEmission = true;
            }
        }
        if (Mesh) Mesh.enabled = true;

        Vector3 middle = (this.gameObject.transform.position + _target) * 0.5f + new Vector3(0, 0.6f * dir, 0);
        Vector3 end = _target;
        
        _spline = new Spline(new List<Vector3>() { start, middle, end });
        _state = eState.FollowSpline;

        // This check comes after setup, so a GoTo issued while paused resolves immediately and the
        // HUD still registers the pickup.
        if (MainScript.Main.IsPaused || MainScript.Main.InMenu)
        {
            ForceEndEffect();
            return;
        }
    }
}
