/*
 * Runs an acid pool that grows in, damages whatever stands in it at fixed intervals, then fades
 * out and destroys itself. TurnOn starts a tween, and Update then steps the state through
 * TurningOn, On, TurningOff and Off. The trigger callbacks and the On case share the _inners list:
 * the callbacks add and remove occupants, and Update ticks their timers and deals damage. TurnOn
 * must run before the first Update, because the starting state is Off, which destroys the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AcidScript : MonoBehaviour
{
    /// <summary>
    /// Final orthographic size of the projector once fully grown, because the size is the tween
    /// value (0 to 1) times this scale.
    /// </summary>
    public float ProjectorScale = 3f;
    public float LifeTime = 10f;
    public int AcidDamage = 10;
    public int AcidDamageVariance = 2;
    [ShowFor ("USER-PROGRAMMER")]
    public float TurnOnTime = 1f;
    [ShowFor ("USER-PROGRAMMER")]
    public float TurnOffTime = 1f;
    /// <summary>
    /// Seconds each occupant must build up in TimeInAcid before one damage tick. Its timer resets
    /// to 0 after every tick, so someone who stays in is hurt every TimeToHurt seconds.
    /// </summary>
    public float TimeToHurt = 0.8f;
    public ParticleSystem AcidSmokeParticle;
    private enum eState
    {
        Off,
        TurningOn,
        On,
        TurningOff,
    }

    private Projector _projector;
    private MeshRenderer _mesh;

    private float _lifeTimeCount;
    private Tween _tween;
    private SphereCollider _sphereCollider;
    /// <summary>
    /// Starts as Off, the first enum member. Until TurnOn changes it, Update takes the Off branch
    /// and destroys the object.
    /// </summary>
    private eState _state;

    /// <summary>
    /// Occupants being damaged. Entries are only added while On, and TurnOff clears the list, so
    /// nothing is hurt during fading.
    /// </summary>
    private List<StatsParent> _inners = new List<StatsParent> ();


    void Awake ()
    {
        _projector = GetComponentInChildren<Projector> ();
        _mesh = GetComponent<MeshRenderer> ();
        // Size 0 keeps the projection invisible until the turn-on tween grows it.
        _projector.orthographicSize = 0;
        // A per-instance copy, so the alpha fade never changes the shared asset. OnDestroy frees
        // this copy.
        _projector.material = Instantiate (_projector.material) as Material;
        _projector.material.SetColor ("_Color", Color.white);

        _sphereCollider = gameObject.GetComponent<SphereCollider> ();

        AcidSmokeParticle.Stop ();
    }

    public void OnDestroy ()
    {
        if (_projector.material) {
            Destroy (_projector.material);
        }
    }

    public void TurnOn ()
    {
        // Resetting the lifetime gives each TurnOn a full LifeTime of active damage.
        _lifeTimeCount = 0;
        _tween = new Tween (0, 1, TurnOnTime);
        _state = eState.TurningOn;

        AcidSmokeParticle.Play ();
    }

    public void TurnOff ()
    {
        _tween = new Tween (1, 0, TurnOffTime);
        _state = eState.TurningOff;
        _inners.Clear ();

        AcidSmokeParticle.Stop ();
    }
    
    void Update ()
    {
        switch (_state) {
            case eState.TurningOn:
                {
                    if (_tween.IsFinished ()) {
                        _state = eState.On;
                        // OnTriggerEnter ignored everything while TurningOn, so colliders already
                        // inside are collected by this sweep and fed through OnTriggerEnter now
                        // that the state is On. Returning skips this frame's tween step.
                        var cols = Physics.OverlapSphere (_sphereCollider.transform.position, _sphereCollider.radius);
                        for (int i = 0; i < cols.Length; ++i) {
                            OnTriggerEnter (cols [i]);
                        }
                        return;
                    }
                    _tween.Update (Time.deltaTime);
                    // With ProjectorScale 3, a tween value of 0.5 gives orthographic size 1.5.
                    _projector.orthographicSize = _tween.Value * ProjectorScale;
                    break;
                }
            case eState.On:
                {
                    _lifeTimeCount += Time.deltaTime;

                    // Runs backwards over the list. Destroyed occupants compare equal to null in
                    // Unity and are skipped rather than removed here.
                    for (int i = _inners.Count - 1; i >= 0; --i) {
                        if (_inners [i] == null) {
                            // Can't remove in OnTriggerExit because ontrigger->die->destroy->ontrigger remains
                            continue;
                        }
                        _inners [i].TimeInAcid += Time.deltaTime;
                        if (_inners [i].TimeInAcid >= TimeToHurt) {
                            _inners [i].TimeInAcid = 0;
                            if (_inners [i].gameObject.layer == Layer.Player) {
                                // Damage is AcidDamage plus a random offset scaled by
                                // AcidDamageVariance and floored to an int. The player gets it
                                // through the main script's player, and everyone else through
                                // their Brain's HitMeta.
                                MainScript.Main.PlayerScript.TakeDamage (Vector3.up, AcidDamage + Mathf.FloorToInt (U.LerpF (UnityEngine.Random.value, 0, 1, -1, 1) * AcidDamageVariance), eHitType.Acid);
                            } else {
                                var fin = AcidDamage + Mathf.FloorToInt (U.LerpF (UnityEngine.Random.value, 0, 1, -1, 1) * AcidDamageVariance);
                                _inners [i].GetComponent<Brain> ().HitMeta.OnHit (Vector3.up, gameObject.transform.position, fin, gameObject, eHitType.Acid);
                            }
                        }
                    }

                    // When LifeTime runs out, the fade starts and the occupant list is emptied.
                    if (_lifeTimeCount >= LifeTime) {
                        TurnOff ();
                    }
                    break;
                }
            case eState.TurningOff:
                {
                    if (_tween.IsFinished ()) {
                        _state = eState.Off;
                        return;
                    }
                    _tween.Update (Time.deltaTime);
                    // Fading out only lowers the material alpha. The projector keeps its full size
                    // until the object is destroyed.
                    var color = Color.white;
                    color.a = _tween.Value;
                    _projector.material.SetColor ("_Color", color);
                    break;
                }
            case eState.Off:
                {
                    // Because of AstarPath
                    gameObject.transform.position = ActorController.ResetPosition;
                    Destroy (gameObject);
                    break;
                }
        }
    }

    void OnTriggerEnter (Collider other)
    {
        // Enters that come before On are dropped. The sweep at the end of TurningOn catches them.
        if (_state != eState.On) {
            return;
        }

        var sp = other.gameObject.GetComponent<StatsParent> ();
        if (sp == null) {
            return;
        }

        // The Contains check stops the same occupant being listed twice, for example when it has
        // several colliders. Resetting TimeInAcid makes the first tick come a full TimeToHurt
        // after entering.
        if (!_inners.Contains (sp)) {
            sp.TimeInAcid = 0;
            _inners.Add (sp);
        }
    }

    void OnTriggerExit (Collider other)
    {
        var sp = other.gameObject.GetComponent<StatsParent> ();
        if (sp == null) {
            return;
        }

        // Stops damage for this occupant as soon as it leaves.
        if (_inners.Contains (sp)) {
            _inners.Remove (sp);
        }
    }
}
