/*
 * Drives an actor through a timed knockback. On entry it marks the tracker as Knockback, disables
 * the ActorController, attaches a dust effect to the actor and starts a tween lasting
 * NEWKnockbackTime. In the Knockback phase the CharacterController is pushed along the last hit
 * direction with a downward gravity term each frame, until the tween finishes and the phase
 * becomes Flash. Flash either hands a Caveman critter straight to the slam state as a counter
 * attack, or waits for the animator to settle and then sets the tracker to Cooloff. OnExit undoes
 * the entry changes and turns the actor back along the hit direction.
 */
using System;
using UnityEngine;

public class BSKnockback : IState
{
    public const string Id = "knockback";

    enum eState
    {
        Knockback,
        Flash
    }

    /// <summary>
    /// Selects which phase Update runs; reset to Knockback on every OnEnter.
    /// </summary>
    eState _state;

    Vector3 _knockDir;
    Brain _brain;

    AITracker _tracker;
    ActorController _controller;
    CharacterController _charController;
    GameObject _gameObject;
    Animator _animator;
    Knockback _knockback;
    ParticleSystem _particle;
    /// <summary>
    /// Saved on entry and restored in OnExit, because non-plant critters are moved to
    /// Layer.CritterKnockback while knocked back.
    /// </summary>
    int _originalLayer;
    bool _isPlant;
    Tween _knockbackTween = new Tween(0, 0, 0);

    public BSKnockback(Brain brain, AITracker tracker)
    {
        _brain = brain;
        _gameObject = _brain.gameObject;
        _tracker = tracker;
        _controller = _brain.gameObject.GetComponent<ActorController>();
        _charController = _brain.gameObject.GetComponent<CharacterController>();
        _knockback = _brain.Stats.Knockback;
        _animator = _brain.Animator;
    }

    public string IdForCompare { get { return Id; } }

    public void Update()
    {
        switch (_state)
        {
            case eState.Knockback:
                _knockbackTween.Update(Time.deltaTime);
                // Speed is constant, and gravity is subtracted from y every frame rather than
                // accumulated; e.g. with NEWKnockSpeedWound 10, ActorGravity 20 and a 0.02 s
                // frame, a flat hit direction gives 0.2 units of push and 0.4 units down.
                Vector3 diff = _knockDir * _knockback.NEWKnockSpeedWound;
                diff.y -= MainScript.Main.ActorGravity;
                
                if (!_isPlant)
                {
                    _charController.Move(diff * Time.deltaTime);    
                }                

                if (_knockbackTween.IsFinished())
                {
                    _state = eState.Flash;
                }
                break;
            case eState.Flash:
                //IE THIS IS A YETI!!!
                if (_brain.Stats is CritterStats && ((CritterStats)_brain.Stats).CritterType == eCritterType.Caveman)
                {
                    // The explicit cast below assumes ChangeState has already made the slam state
                    // current; casting any other state object throws.
                    _brain.ChangeState(BSSlamAttack.Id);
                    BSSlamAttack slamAtt = (BSSlamAttack)_brain.State;
                    slamAtt.OnKnockbackRecover();
                    _tracker.Status = eActorStatus.Special;
                    break;
                }

                // Waits until base layer 0 is out of any transition, then sets Cooloff when the
                // current state is the idle state or any state other than the hurt one.
                if (!_animator.IsInTransition(0))
                {
                    AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                    if (stateInfo.nameHash == AnimatorCritterStateIds.IdleId ||
                        stateInfo.nameHash != AnimatorCritterStateIds.HurtId)
                    {
                        _tracker.Status = eActorStatus.Cooloff;
                    }
                }
                break;
        }
    }

    public void OnEnter(object data = null)
    {
        _isPlant = false;
        _tracker.Status = eActorStatus.Knockback;
        _controller.enabled = false;
        _brain.StandStill();
        _originalLayer = _gameObject.layer;
        _state = eState.Knockback;
        // Parenting the effect keeps it following the actor during the push; OnExit stops it and
        // detaches it.
        _particle = ParticleEffectManager.Instance.Play(eParticleEffect.DustKnockback, _gameObject.transform.position, false);
        _particle.gameObject.transform.parent = _gameObject.transform;
        _knockbackTween = new Tween(0, 1, _knockback.NEWKnockbackTime);
     
        // The angry effect and sound play only on a dodo's first knockback, since DodoAngered
        // stays true afterwards.
        if (_brain.Stats is CritterStats)
        {
            CritterStats stats = (CritterStats)_brain.Stats;
            if (!stats.DodoAngered && stats.IsDodo)
            {
                _brain.AngryParticleEffect.gameObject.SetActive(true);
                SoundEffectManager.Instance.PlayDodoAngry(_brain.transform.position);
                _brain.AngryParticleEffect.Play();
                stats.DodoAngered = true;
            }

            // Plants return early, skipping the layer change, Reset and direction update; Update
            // never moves them, but their tween still runs, so they still reach Flash.
            if (stats.IsPlant)
            {
                _isPlant = true;
                return;
            }
            else
            {
                _gameObject.layer = Layer.CritterKnockback;
            }
        }

        _knockback.Reset();
        _knockDir = _brain.LastHitDir;
        // Normalizing makes the push speed independent of the length of the hit vector.
        _knockDir.Normalize();
    }

    public void OnExit()
    {
        _controller.enabled = true;
        _gameObject.layer = _originalLayer;

        if (_particle)
        {
            _particle.Stop();
            _particle.gameObject.transform.parent = null;
            _particle = null;
        }

        // Hits are allowed again on every exit path.
        _brain.HitMeta.CanBeHit = true;

        if (_brain.Stats is CritterStats)
        {
            CritterStats stats = (CritterStats)_brain.Stats;
            if (stats.IsPlant)
            {
                // Plants go back to a disabled controller and keep their facing.
                _controller.enabled = false;
                return;
            }
        }
        
        _brain.gameObject.transform.forward = _brain.LastHitDir * -1;
    }

    public void OnTop()
    {
        
    }

    public string DebugInfo
    {
        get { return Id; }
    }
}
