/*
 * Moves a spore mine through a timed state machine run in Update. Eject flies it along a spline,
 * Drift sinks it to the target height with a sideways sway, Waiting counts down to Armed, and
 * triggering makes it flash and explode after a short delay. A spore that is never ejected starts
 * in Waiting and arms in place. Contact while Armed, its own timer, or a hit sets it off.
 * DoExplode fires a pooled explosion and notifies Parent, whose DestroyOnExplode decides whether
 * the spore is destroyed or kept for Reset.
 */
using UnityEngine;

public class SporeScript : MonoBehaviour, IHitListener
{
  private enum eState { Eject, Drift, Waiting, Armed, Exploded }

  public MeshRenderer           Mesh;
  public SphereCollider         Collider;
  public AnimationCurve         Curve;
  public Projector              Projector;
  public bool                   ExplodeOnTheirOwn = false;

  [ShowFor("USER-PROGRAMMER")]
  public float                  HackAmount = 0.55f;
  public float                  DescentMPS = 1.0f;
  public float                  DriftSpeed = 2.0f;
  public float                  TimeToArm = 0.5f;
  private eState                _state = eState.Waiting;
  public float                  TimeUntilExplode = 0.25f;
  public float                  FlashSpeed = 20.0f;
  public float                  BlastRadius = 2.0f;
  public Color                  RestingColor = Color.white;
  public Color                  ExciteColorA = Color.yellow;
  public Color                  ExciteColorB = Color.red;
  public float                  EjectSpeed = 1.0f;
  public int                    DamageAmount = 20;
  public float                  DamageVariance = 5.0f;
  public float                  ExploreOnTheirOwnTime = 60.0f;

  float                         _counter;
  float                         _currentFlashSpeed;
  Vector3                       _ejectTarget;
  Spline                        _ejectSpline;
  Tween                         _ejectTween;
  Vector3                       _driftVector;
  float                         _preDriftX, _preDriftY, _preDriftZ;
  Tween                         _driftTween;
  Vector3                       _target;
  float                         _driftTimeCounter;
  bool                          _triggering;
  float                         _armCounter;
  float                         _explodeCounter;
  HitMeta                       _hitMeta;
  public IMineOwner             Parent { get; set; }
  public HitMeta                HitMeta { get { return _hitMeta; } }


  #region Unity Methods
  void Awake()
  {
    // if not already valid
    if (Mesh == null)
    {
      Mesh        = GetComponentInChildren<MeshRenderer>();
    }
    if (Collider == null)
    {
      Collider    = GetComponent<SphereCollider>();
    }
    // A HitMeta must exist on this object or a child, since it is used straight away.
    _hitMeta      = GetComponentInChildren<HitMeta>();

    _hitMeta.HitListener = this;
  }

  void Update()
  {
    if (MainScript.Main.CameraController.IsoCamera.Override)
      return;

    // Outside Waiting, an unseen spore drops its collider and skips the rest of Update, so flight,
    // drift and timers pause off screen. A Waiting spore keeps arming regardless.
    if (_state != eState.Waiting)
    {
      if (Mesh.isVisible == false)
      {
        if (Collider.enabled == true)
          Collider.enabled = false;

        return;
      }
      else
      {
        if (Collider.enabled == false)
          Collider.enabled = true;
      }
    }

    if (_triggering == true)
    {
      _currentFlashSpeed        = Mathf.Lerp(_currentFlashSpeed, FlashSpeed, Time.deltaTime * 10.0f);
      // Color.Lerp clamps its factor, so the negative half of the sine holds ExciteColorA, and the
      // colour moves toward ExciteColorB only on the positive half.
      Color   color             = Color.Lerp(ExciteColorA, ExciteColorB, Mathf.Sin(Time.time * FlashSpeed));
      Mesh.materials[0].SetColor("_FlashColor", color);

      _counter += Time.deltaTime;
      // After TimeUntilExplode of flashing (0.25 s by default), the spore explodes and its flash
      // colour is put back.
      if (_counter > TimeUntilExplode)
      {
        DoExplode();
        _state                  = eState.Exploded;
        _counter                = 0;
        _currentFlashSpeed      = 0.0f;
        Mesh.materials[0].SetColor("_FlashColor", RestingColor);
      }
    }

    switch (_state)
    {
      case eState.Eject:
        _ejectTween.Update(Time.deltaTime);

        // move along the curve to create a bounce
        float diff              = Curve.Evaluate(_ejectTween.Value);
        gameObject.transform.position = _ejectSpline.GetPositionOnLine(diff);

        // With HackAmount 0.55, the spore leaves the spline as soon as tween progress passes 0.55,
        // wherever it is on the arc.
        if ((_ejectTween.IsFinished() == true) || // reached the target pos, or
            (_ejectTween.Value > HackAmount))     // rushing the land
        {
          _driftTimeCounter       = 0.0f;
          _preDriftX              = gameObject.transform.position.x;
          _preDriftY              = gameObject.transform.position.y;
          _preDriftZ              = gameObject.transform.position.z;
          // The drift runs from the current height to the target's real height. Its third argument
          // is DescentMPS times the height gap, so 1.0 × 3 m gives 3.
          _driftTween   = new Tween(_preDriftY, _target.y, DescentMPS * Mathf.Abs(_preDriftY - _target.y));
          _armCounter             = 0.0f;
          _state                  = eState.Drift;
        }
        break;

      case eState.Drift:
        _driftTween.Update(Time.deltaTime);
        // _driftVector is horizontal with length one, or zero when there was no horizontal flight,
        // so the spore sways up to one unit either side of its fixed x and z.
        Vector3 sinus           = _driftVector * Mathf.Sin(_driftTimeCounter * DriftSpeed);
        gameObject.transform.position = new Vector3(_preDriftX, _driftTween.Value, _preDriftZ) + sinus;
        _driftTimeCounter += Time.deltaTime;
        if (_driftTween.IsFinished() == true)
        {
          SoundEffectManager.Instance.Play2DSound(SoundEffectManager.Instance.SporeLandSFX);
          _state = eState.Waiting;
        }
        break;

      case eState.Waiting:
        _armCounter += Time.deltaTime;
        if (_armCounter > TimeToArm)
        {
          _explodeCounter         = 0.0f;
          _armCounter             = 0.0f;
          _state                  = eState.Armed;
        }
        break;

      case eState.Armed:
        // The self-timer runs only when ExplodeOnTheirOwn is set. After ExploreOnTheirOwnTime (60
        // s by default) it starts the same flash-and-explode sequence as contact.
        if ((ExplodeOnTheirOwn == true) && (_triggering == false))
        {
          _explodeCounter += Time.deltaTime;
          if(_explodeCounter > ExploreOnTheirOwnTime)
          {
            _triggering = true;
          }
        }
        break;

      case eState.Exploded:
        // did my Parent tell me to stay (for reseting)
        if ((Parent != null) &&
            (Parent.DestroyOnExplode == false))
          return;

        Destroy(gameObject);
        break;
    }
  }
  
  #region Triggers
  void OnTriggerStay(Collider other)
  {
    if (MainScript.Main.CameraController.IsoCamera.Override == true)
      return;

    // Any collider staying in the volume sets the spore off, with no layer check, but only once it
    // is Armed.
    if ((_triggering == false) && (_state == eState.Armed))
    {
      _triggering = true;
    }
  }
  #endregion


  internal void ForceExplode()
  {
    DoExplode();
  }

  private void DoExplode()
  {
    Explosion         explosion = MainScript.Main.Pool.Explosion();
    // Damage is DamageAmount adjusted by a floored random term scaled by DamageVariance.
    explosion.Damage = DamageAmount + Mathf.FloorToInt(U.LerpF(Random.value, 0, 1, -1, 1) * DamageVariance);
    explosion.Fire(gameObject.transform.position, eParticleEffect.Explosion, BlastRadius);
    _state            = eState.Exploded;

    if (Parent != null)
    {
      Parent.OnMineDestroyed(this);
    }
  }

  public void Eject(Vector3 target)
  {
    _target = target;
    // Main's Eject is for a target on the XZ plane
    _ejectTarget = target;
    Vector3 pos = gameObject.transform.position;
    _ejectTarget.y = pos.y;

    // generate spline to the target
    Vector3 adjust1, adjust2, adjust3;
    // The control points are the start, a point 25% of the way raised by 5, and the halfway point
    // from there to the end raised by 2.5. The spline ends at launch height. From (0,0,0) toward
    // (8,y,0) the middle points are (2,5,0) and (5,5,0).
    adjust1   = Vector3.Lerp(gameObject.transform.position, _ejectTarget, 0.25f) + Vector3.up * 5.0f;
    adjust2   = Vector3.Lerp(adjust1, _ejectTarget, 0.5f) + Vector3.up * 2.5f;
    _ejectSpline = new Spline(new System.Collections.Generic.List<Vector3>()
{
  gameObject.transform.position,
  adjust1,
  adjust2,
  _ejectTarget
});
    _ejectTween = new Tween(0.0f, 1.0f, EjectSpeed);
    _state        = eState.Eject;
    // This is the flattened direction from the first control point back to the start. Crossing up
    // with it gives the sideways axis used by Drift.
    adjust3 = gameObject.transform.position - adjust1;
    adjust3.y = 0.0f;
    adjust3.Normalize();
    _driftVector = Vector3.Cross(Vector3.up, adjust3);
  }

  public void OnDrawGizmosSelected()
  {
    if (_state != eState.Eject)
      return;

    Gizmos.color = Color.Lerp(Color.red, Color.yellow, 0.5f);
    U.DrawCircleXZ(_ejectTarget, 1.0f, 30);
    _ejectSpline.DebugDraw(32);
  }
  #endregion


  #region Direct Methods
  public bool OnHit(Vector3 hitDir, Vector3 hitPos, int damage, GameObject hitter, eHitType hitType)
  {
    DoExplode();
    // A hit explodes the spore whatever its state, even mid-flight. Hits are then disabled, and
    // the spore is moved to ActorController.ResetPosition until Update destroys it or Parent keeps
    // it.
    _hitMeta.CanBeHit = false;
    gameObject.transform.position = ActorController.ResetPosition;
    return false; // enemy can explode, important no armour comes off
  }

  public void OnHitDrain()
  {
    DoExplode();
    _hitMeta.CanBeHit = false;
    gameObject.transform.position = ActorController.ResetPosition;
  }

  /// <summary>
  /// Returns the spore to Waiting, so it re-arms in place after TimeToArm. Position is left alone,
  /// and the flash colour becomes Color.clear, not RestingColor.
  /// </summary>
  public void Reset()
  {
    _counter                    = 0.0f;
    _currentFlashSpeed          = 0.0f;
    _hitMeta.CanBeHit           = true;
    _state          = eState.Waiting;
    _triggering                 = false;
    _explodeCounter             = 0.0f;
    _armCounter                 = 0.0f;
    Mesh.materials[0].SetColor("_FlashColor", Color.clear);
    Collider.enabled            = true;
  }
  #endregion

  internal void PrintDebug()
  {
    Debug.Log("State " + _state.ToString());
    Debug.Log("_FlashColor " + Mesh.materials[0].GetColor("_FlashColor"));
  }


  #region Callbacks
  public void OnDestroy()
  {
    // Reading Mesh.materials gives the renderer its own material instances, so the first one is
    // destroyed along with the spore.
    if ((Mesh != null) &&
        (Mesh.materials[0] != null))
    {
      Destroy(Mesh.materials[0]);
    }
  }
  #endregion
}
