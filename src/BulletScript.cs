/*
 * Holds the state of each shot for a pooled bullet or a boulder. BulletManager writes its position
 * history, owner, damage and type, and switches between the visual children.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    public bool Boulder = false;
	public GameObject Basic;
	public GameObject Scatter;
	public GameObject Bullet;
	public GameObject Fish;

	public ParticleSystem Trail;

	public int Damage;

	public Vector3 OriginalPos { get; set; }
	public Vector3 PrevPos { get; set; }
	public eBulletType Type { get; set; }
	public GameObject Owner { get; set; }
	[ShowFor("USER-PROGRAMMER")]
	public float DieCounter;

	/// <summary>
	/// This radius is used for the collision sweep, for the overlap tests and for the editor gizmo.
	/// </summary>
	public float Radius = 1f;
	public bool IsBrown;

	public void Awake()
	{
		Type = eBulletType.Normal;

        // Boulders hide their trail as soon as they wake.
        if (Boulder && Trail != null)
        {
            Trail.gameObject.SetActive(false);
        }
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, Radius);
	}
	
}
