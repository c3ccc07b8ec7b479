/*
 * Moves a launched boulder along an arc at a fixed 40 degree firing angle toward a target, one
 * step for each call from BulletManager's FixedUpdate. The constructor works out horizontal and
 * vertical speeds from the straight-line distance to the target and turns the boulder to face it.
 * UpdatePosition then rises and falls in local space until the elapsed time reaches the flight
 * duration.
 */
using UnityEngine;

public class BoulderData
{
    const float firingAngle = 40.0f;
    const float gravity = 28.0f;

    public BulletScript Boulder;
    float _elapseTime;

    // Velocity in the world 2D space defined by the horizontal range and the vertical range
    float Vx, Vy;

    float _flightDuration;

    public BoulderData(GameObject boulder, Vector3 target)
    {
        Boulder = boulder.GetComponent<BulletScript>();
        _elapseTime = 0.0f;
        float target_Distance = Vector3.Distance(Boulder.transform.position, target);
        // The range formula R = v²·sin(2θ)/g is solved for v², so this value is already squared;
        // that is why Sqrt is applied below. Example: a distance of 10 with sin(80°)≈0.985 gives
        // v² ≈ 10·28/0.985 ≈ 284, so v ≈ 16.9.
        float projectile_Velocity = target_Distance / (Mathf.Sin(2 * firingAngle*Mathf.Deg2Rad) / gravity);

        Vx = Mathf.Sqrt(projectile_Velocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        Vy = Mathf.Sqrt(projectile_Velocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        _flightDuration = target_Distance / Vx;
        Boulder.transform.rotation = Quaternion.LookRotation(target - Boulder.transform.position);
    }

    public void UpdatePosition()
    {
        // The movement is in local axes. Z is forward toward the target because of the
        // LookRotation in the constructor, and Y falls off by gravity times the elapsed time.
        Boulder.gameObject.transform.Translate(0.0f,
                                               (Vy - gravity * _elapseTime) * Time.deltaTime,
                                               Vx * Time.deltaTime);

        _elapseTime += Time.deltaTime;
    }

    public bool HasFinished { get { return _elapseTime >= _flightDuration; } }
}
