/*
 * One sphere of a hit zone. Position reads the transform cached in Awake, so it is not usable
 * before Awake. The gizmo is drawn half-way between red and green while RockSkin is set, and red
 * otherwise.
 */
using UnityEngine;

public class HitSphere : MonoBehaviour {
    private Transform _transform;
    public float Radius = 1.0f;

    public Vector3 Position { get { return _transform.position; } }

    public bool DebugDraw = true;

    public bool RockSkin;

    public void Awake()
    {
        _transform = gameObject.transform;
    }
	
	public void OnDrawGizmos()
    {
        if (this.DebugDraw)
        {
            if (this.RockSkin)
            {
                Gizmos.color = Color.Lerp(Color.red, Color.green, 0.5f);
            }
            else
            {
                Gizmos.color = Color.red;
            }
            Gizmos.DrawWireSphere(gameObject.transform.position, this.Radius);
        }
    }
}
