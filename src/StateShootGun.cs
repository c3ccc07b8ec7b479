/*
 * Runs the player's gun shot as a timed state. Entering stops the player, shows the gun at full
 * size, starts the shoot animation and fires a camera shake. Update then counts the delay down
 * each frame. In the last _scaleDown seconds it rescales the gun mesh from the remaining time and
 * keeps the camera controls updating. Once the delay reaches zero it changes to "control", and
 * that exit hides the gun again. CallbackShoot, which spawns the bullet, is public and is not
 * called by this class.
 */
using UnityEngine;

public class StateShootGun : IState
{
  public const string Id = "shoot_gun";
  private const float Delay = 0.89f;
  // Fields
  private StateMachine _playerActions;
  /// <summary>
  /// Reset to Delay in OnEnter, so each entry gets the full 0.89 seconds. It can go below zero on
  /// the final frame.
  /// </summary>
  private float _delay = StateShootGun.Delay;
  private float _scaleDown = 0.1f;


  public StateShootGun(StateMachine stateMachine)
  {
    _playerActions = stateMachine;
  }

  public string IdForCompare
  {
    get { return Id; }
  }


  public void Update()
  {
    _delay -= Time.deltaTime;
    // At or below zero control returns to the "control" state. The scale block below still runs in
    // this same frame.
    if (_delay <= 0)
    {
      //Anim finished, swap states!
      _playerActions.Change("control");
    }

    if (_delay <= _scaleDown)
    {
      // Mathf.Max clamps the final frame's negative delay to zero before it is passed on.
      float newScale = U.LerpF(Mathf.Max(0f, _delay), _scaleDown, 0f, 1f, 0.001f);
      MainScript.Main.PlayerScript.GunMesh.transform.localScale = Vector3.one * newScale;
      MainScript.Main.CameraController.UpdateCameraControls(true, true, true);
    }
  }

  public void OnEnter(object data = null)
  {
    MainScript.Main.PlayerScript.StandStill();
    _delay = StateShootGun.Delay;
    MainScript.Main.PlayerScript.GunMesh.SetActive(true);
    MainScript.Main.PlayerScript.GunMesh.transform.localScale = Vector3.one;
    MainScript.Main.PlayerScript.Animator.Play(AnimatorStateIds.ShootId);
    MainScript.Main.BulletShootShake();
  }

  public void CallbackShoot()
  {
    Debug.Log("ON GUNSHOT");
    Vector3 bulletPos = MainScript.Main.PlayerScript.BulletSpawnPoint.transform.position;
    bulletPos.y = MainScript.Main.PlayerScript.transform.position.y + 1.0f;
    Vector3 gunForward = MainScript.Main.PlayerScript.BulletSpawnPoint.transform.forward;
    // Dropping the vertical part and renormalising keeps the bullet level whatever the spawn
    // point's pitch. Its height is fixed one unit above the player's feet instead.
    gunForward.y = 0;
    gunForward.Normalize();
    float bulletRad = 0.1f;
    SoundEffectManager.Instance.OnPlayerShootGun();
    // The bullet starts bulletRad ahead along the flat direction. Damage adds BulletDamageVariance
    // times a value from U.LerpF on Random.value to BulletDamage. FloorToInt rounds that down, so
    // a negative offset moves further from zero.
    Vector3 bulletPosAhead = bulletPos + gunForward * bulletRad;
    MainScript.Main.BulletManager.CreateBullet(bulletPosAhead, gunForward, MainScript.Main.PlayerObject, eBulletType.Gun,
      MainScript.Main.ItemSettings.BulletDamage + Mathf.FloorToInt(U.LerpF(UnityEngine.Random.value, 0, 1, -1, 1) * MainScript.Main.ItemSettings.BulletDamageVariance));
  }


  public void OnExit()
  {
    MainScript.Main.PlayerScript.Animator.Play(AnimatorStateIds.StandIdle[0]);
    MainScript.Main.PlayerScript.GunMesh.SetActive(false);
  }

  public void OnTop()
  {
  }

  public string DebugInfo
  {
    get { return Id; }
  }
}
