/*
 * Drives an orbiting camera that trails a Focus object at a set Distance and Elevation, and also
 * runs screen shake, debug birds and weather particles. Each UpdateCamera call, unless Override is
 * set, runs UpdatePlayerCamera and then UpdateCameraShake. UpdatePlayerCamera rebuilds the pose
 * every frame: it keeps only the yaw of the current forward, backs off from the eased focus point,
 * tilts up by Elevation, applies any pending yaw, aims at the focus and adds a decaying Offset.
 * The forward and right vectors it caches are reused by ForwardWithNoRotation,
 * CameraPositionForTarget and SetTransformForPlayerControl.
 */
using UnityEngine;
using System.Collections.Generic;

public class IsoCamera : MonoBehaviour 
{
  public GameObject Focus;
  Camera _camera;
  public float FieldOfView = 30.0f;
  public float Elevation = 50.0f;
  public float ElevationMin = 50.0f;
  public float ElevationMax = 60.0f;
  public float Distance = 10f;
  public float DistanceMax = 25.0f;
  public float DistanceMin = 5.0f;
  /// <summary>
  /// Yaw in degrees, applied on the next UpdatePlayerCamera and then zeroed, so callers set a
  /// per-frame delta rather than an absolute angle.
  /// </summary>
  float _rotation;
  public float AccumulatedRotation
  {
    get { return _accumulatedRotation; }
    set { _accumulatedRotation = value; }
  }
  /// <summary>
  /// Running total of applied yaw, kept within 0 to 360, so it can be undone by ResetRotation and
  /// ForwardWithNoRotation.
  /// </summary>
  float _accumulatedRotation;
  public float Rotation
  {  
    get { return _rotation; }
    set { _rotation = value; }   
  }
  public float FollowSpeedSecs = 5f;
  Vector3 _upVector = new Vector3(0f,1f,0f);
  Vector3 _forwardVector = new Vector3();
  Vector3 _rightVector = new Vector3();
  public Vector3 Offset { get; set; }
  public float PlayerTransistionTime = 1f;
 
  public ParticleSystem RainParticle;
  public ParticleSystem SnowParticle;
  public ParticleSystem DustParticleJungle;
  public ParticleSystem DustParticleSwamp;
  public ParticleSystem DustParticleDesert;
  public ParticleSystem DustParticleAtlantis;
  Vector3 _originalCamPos = Vector3.zero;
  Quaternion _originalCamRot = Quaternion.identity;
  bool _lockedY;
  float _lockedYValue;
  bool _doResetNextFrame;

  List<Bird> BirdList = new List<Bird>();
  GameObject _positionHelper;
  
  void Awake()
  {
    _camera = gameObject.GetComponent<Camera>(); 
    _camera.fieldOfView = FieldOfView;
    // Sets the starting yaw; UpdatePlayerCamera keeps whatever yaw the transform already has.
    transform.Rotate( Vector3.up,  30f );

    SnowParticle.Stop();
    DustParticleJungle.Stop();

    if ( _positionHelper == null )
    {
      // Scratch transform parented to the camera, used to compute poses without moving the real
      // camera.
      _positionHelper = new GameObject();
      _positionHelper.transform.parent = gameObject.transform;
      _positionHelper.name = "position_helper";
    }
  }

  public void Snap()
  {
    UpdatePlayerCamera();
    // A lerp factor of 1 returns _desiredFocus, so the eased follow is skipped and the focus jumps
    // to the target.
    _focus = Vector3.Lerp( _focus, _desiredFocus, 1f );
  }

  //only works in the extreme case that you want the camera pointed at world space forward
  public Vector3 ForwardWithNoRotation()
  {
    _positionHelper.transform.position = _camera.transform.position;
    _positionHelper.transform.rotation = _camera.transform.rotation;
    _positionHelper.transform.localScale = _camera.transform.localScale;

    // Repeats the UpdatePlayerCamera placement on the helper, then turns it back by the
    // accumulated yaw. This also overwrites the cached _rightVector.
    _positionHelper.transform.position = _focus - _forwardVector * Distance;
  
    _rightVector = Vector3.Cross( _upVector, _forwardVector );

    _positionHelper.transform.RotateAround( _focus, _rightVector, Elevation );
    _positionHelper.transform.RotateAround( _focus, _upVector, -_accumulatedRotation );
    _positionHelper.transform.LookAt( _focus );
    _positionHelper.transform.position += Offset;

    return _positionHelper.transform.forward;
  }
  
  public void TeleportPosition( Vector3 position )
  {
    gameObject.transform.position = position;
    _originalCamPos = position;
    _camera.transform.position = position;
    
    // Fifty updates in one frame let the focus ease toward the new spot. At a delta time of 0.016,
    // each step closes 8 percent of the gap, leaving about 1.5 percent after 50 steps. Birds are
    // also advanced 50 times.
    for ( int i = 0; i < 50; i++ )
    {
      UpdatePlayerCamera();
    }
  }

  public void UpdateCamera()
  {
    // While Override is set, the pose, shake and birds are left untouched here.
    if ( Override )
    {
      return;
    }

    UpdatePlayerCamera();
    UpdateCameraShake();    
  }

  public Camera Camera
  {
    get { return _camera; }
    set { _camera = value; }
  }

  public Vector3 UpVector
  {
    get { return _upVector; }
    set { _upVector = value; }
  }

  Vector3 _focus = Vector3.zero;
  public Vector3 FocusV
  {
    get
    {
      return _focus;
    }
    set
    {
      _focus = value;
    }
  }

  public Vector3 CameraPositionForTarget( Vector3 target )
  {    
    // Places the helper the way UpdatePlayerCamera places the camera, but around target and with
    // the right axis cached by the last update. Only the helper moves.
    Vector3 forward = _camera.transform.forward;
    forward.y = 0;
    forward.Normalize();

    _positionHelper.transform.position = target - forward * Distance;  

    Vector3 right = Vector3.Cross( Vector3.up, forward );

    _positionHelper.transform.RotateAround( target, _rightVector, Elevation );
    _positionHelper.transform.LookAt( target );

    return _positionHelper.transform.position;
  }

  public void SetFocusToDesiredFocus()
  {
    _focus = _desiredFocus;
  }

  Vector3 _desiredFocus = Vector3.zero;

  /// <summary>
  /// The yaw is undone on the next UpdatePlayerCamera, not here.
  /// </summary>
  public void ResetRotation()
  {
    _rotation = 0;
    _doResetNextFrame= true;
  }

  public void SetTransformForPlayerControl( Transform t )
  {
    // Snaps the focus to the Focus object and poses t as the camera would be with the pending yaw,
    // using the vectors cached by the last update.
    _desiredFocus = Focus.transform.position;
    _focus = _desiredFocus;

    t.position = _focus - _forwardVector * Distance;  

    t.RotateAround( _focus, _rightVector, Elevation );
    t.RotateAround( _focus, _upVector, _rotation );
    t.LookAt( _desiredFocus );
  }

  void UpdatePlayerCamera()
  {    
    // Out-of-range values written to Distance or Elevation are corrected here on the next update.
    // With the default 50 to 60 limits the camera never looks straight down, so the flattened
    // forward below never becomes zero.
    Distance = Mathf.Clamp( Distance, DistanceMin, DistanceMax );
    Elevation = Mathf.Clamp( Elevation, ElevationMin, ElevationMax );
    _camera.fieldOfView = FieldOfView;

    _desiredFocus = Focus.transform.position;

    if ( _lockedY )
    {
      _desiredFocus.y = _lockedYValue;
    }

    // Only the horizontal part of the current forward is kept. Yaw therefore carries over between
    // frames through the transform itself, while tilt is rebuilt from Elevation.
    _forwardVector = _camera.transform.forward;
    _forwardVector.y = 0;
    _forwardVector.Normalize();
    _camera.transform.position = _focus- _forwardVector * Distance;  

    _rightVector = Vector3.Cross( UpVector, _forwardVector );

    _camera.transform.RotateAround( _focus, _rightVector, Elevation );

    if(_doResetNextFrame)
    {
      _camera.transform.RotateAround( _focus, _upVector, -_accumulatedRotation );

      _rotation = 0f;
      _accumulatedRotation = 0f;
      _doResetNextFrame = false;
    }
    else
    {
      _camera.transform.RotateAround( _focus, _upVector, _rotation  );   
      _accumulatedRotation += _rotation;
      // Wraps the total into 0 to 360: -30 becomes 30 and then 360 - 30 = 330, 370 becomes 10, and
      // exactly 360 is left as is.
      if(_accumulatedRotation < 0)
      {
        _accumulatedRotation = (_accumulatedRotation * -1 % 360);
        _accumulatedRotation = 360 - _accumulatedRotation;
      }
      else if(_accumulatedRotation > 360) 
      {
        _accumulatedRotation = _accumulatedRotation % 360;
      }
      _rotation = 0;
    }
    _camera.transform.LookAt( _focus );
    // Focus eases after the pose is set, so the camera aims at this frame's focus. At 60 frames
    // per second and the default of 5, each frame closes about 8 percent of the gap.
    _focus = Vector3.Lerp( _focus, _desiredFocus, Time.deltaTime * FollowSpeedSecs );
    // Offset is added after LookAt, so it shifts the camera without re-aiming, then decays toward
    // zero. Because the position is rebuilt each frame, offsets do not pile up.
    _camera.transform.position += Offset;
    Offset = Vector3.Lerp( Offset, Vector3.zero, Time.deltaTime * 5f );

    // Walks backward so RemoveAt does not skip the following bird.
    for ( int i = BirdList.Count - 1; i >= 0; i-- )
    {
      BirdList[i].Update();

      if ( BirdList[i].IsFinished )
      {
        BirdList[i].Destroy();
        BirdList.RemoveAt( i );
      }
    }
  }

  [Range(0.5f, 3f)]
  public float ShakeMaxDuration = 1.75f;

  [Range(0.01f, 50f) ]
  public float ShakeDecayPerSec = 0.5f;

  [Range(1f, 25 )]
  public float ShakeSmoothing = 2;

  float _shakeDuration = 0f;
  float _shakeMagntiude = 0f;
  Vector3 _shakeOffset = new Vector3();

  private void UpdateCameraShake()
  {
    if ( _shakeDuration <= 0 )
    {
      _shakeMagntiude = 0;
      return;
    }

    // A Vector2 converts with z set to 0, so shake moves the camera only along world x and y.
    Vector3 nextShakePosition = Random.insideUnitCircle;
    _shakeDuration = Mathf.Max( 0, _shakeDuration - Time.deltaTime );
    _shakeMagntiude = Mathf.Lerp( _shakeMagntiude, 0, Time.deltaTime * ShakeDecayPerSec );

    Vector3 newShakeOffset = nextShakePosition * _shakeMagntiude;

    // Eases toward the new random offset instead of jumping. It is added after UpdatePlayerCamera
    // set the position, so it lasts one frame.
    _shakeOffset = Vector3.Lerp( _shakeOffset, newShakeOffset, Time.deltaTime * ShakeSmoothing );

    _camera.transform.position += _shakeOffset;

    if ( _shakeDuration <= 0 )
    {
      _shakeOffset = Vector3.zero;
    }    
  }

  public void Shake( float magnitude, float duration )
  {
    // Durations add up to a cap while magnitude is replaced. For example, 1.0 seconds left plus
    // 1.0 with the default cap gives 1.75.
    _shakeDuration = Mathf.Min( ShakeMaxDuration, _shakeDuration + duration );
    _shakeMagntiude = magnitude;
  }

  internal void LockY()
  {
    _lockedY = true;
    // Captures the focus height now; until UnlockY the target keeps this y while x and z still
    // follow.
    _lockedYValue = Focus.transform.position.y;
  }

  internal void UnlockY()
  {
    _lockedY = false;
  }

  public void OnDrawGizmos()
  {
  }

  bool _override;
  public bool Override 
  {
    get
    {
      return _override;
    }
    set
    {
      _override = value;

      // Releasing override cancels any pending reset in the camera controller.
      if ( _override == false )
      {
        MainScript.Main.CameraController.CancelReset();
      }      
    }
  }

  public void Bird()
  {
    // Start and end mirror each other through a point BirdDistance in front of the camera,
    // BirdRadius away in its right/up plane, so the sphere crosses the view. Both points are fixed
    // in world space at spawn time.
    float radius = BirdRadius;

    Vector2 next = Random.insideUnitCircle;
    next.Normalize();
    Vector2 start = next * radius;
    Vector2 end = next * -radius;

    Vector3 startPos = _camera.transform.position + _camera.transform.forward * BirdDistance;
    Vector3 endPos = _camera.transform.position + _camera.transform.forward * BirdDistance;
    startPos += start.x * _camera.transform.right;
    startPos += start.y * _camera.transform.up;

    endPos += end.x * _camera.transform.right;
    endPos += end.y * _camera.transform.up;

    GameObject birdGo = GameObject.CreatePrimitive( PrimitiveType.Sphere );

    Bird bird = new Bird( startPos, endPos, birdGo );
    BirdList.Add( bird );    
  }

  public float BirdDistance = 3f;
  public float BirdRadius = 5f;

  internal void OnDayBreak()
  {
    // Rain is stopped only when a player script exists.
    if( MainScript.Main.PlayerScript )    
    {      
      SoundEffectManager.Instance.StopLoop( eLoopingSound.Rain );
      RainParticle.Stop();
    }
  }

  internal void OnNightfall(eZone zone)
  {
    ZoneData zd = MainScript.Main.MapGenerator.GetZoneData( zone );
    // Rain follows the zone's NightTimeRain flag, stopping any rain left over when the flag is
    // off.
    if( zd.NightTimeRain)
    {
      SoundEffectManager.Instance.PlayLoop( eLoopingSound.Rain );      
      RainParticle.Play();
    }
    else
    {
      SoundEffectManager.Instance.StopLoop( eLoopingSound.Rain );
      RainParticle.Stop();
    }
  }

  /// <summary>
  /// Jungle, snow and rain particles are used without null checks and must be assigned; swamp,
  /// atlantis and desert may be left empty.
  /// </summary>
  public void EnableJungleEffects()
  {
    DustParticleJungle.Play();
  }
  public void EnableSwampEffects()
  {

    if ( DustParticleSwamp != null )
    {
      DustParticleSwamp.Play();
    }

  }
  public void EnableAtlantisEffects()
  {
    if ( DustParticleAtlantis != null )
    {
      DustParticleAtlantis.Play();
    }
  }
  public void EnableDesertEffects()
  {
    if ( DustParticleDesert != null )
    {
      DustParticleDesert.Play();
    }
  }
  public void EnableSnowEffects()
  {
    SnowParticle.Play();
  }

  public void DisableAllEnvEffects()
  {
    SoundEffectManager.Instance.StopLoop( eLoopingSound.Rain );      
    RainParticle.Stop();
    SnowParticle.Stop();
    DustParticleJungle.Stop();
    if ( DustParticleSwamp != null )
    {
      DustParticleSwamp.Stop();
    }
    if ( DustParticleAtlantis != null )
    {
      DustParticleAtlantis.Stop();
    }
    if ( DustParticleDesert != null )
    {
      DustParticleDesert.Stop();
    }
  }
}
