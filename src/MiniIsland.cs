/*
 * An island marker that shows whether travel there is possible. Awake hides the highlight, spawns
 * a particle prefab at ParticleLocator, keeps its ParticleSystem, hides it and parents it under
 * the island. SetCanGo then switches the highlight and that particle on or off together. The gizmo
 * draws Radius around RadiusIndicator.
 */
using UnityEngine;

public class MiniIsland : MonoBehaviour
{
    public GameObject Highlight;
    public GameObject Positioner;
    public GameObject RadiusIndicator;
    public float Radius = 6.0f;
    public GameObject ParticleLocator;
    public GameObject PrefabCanTravelParticle;
    public ParticleSystem CanTravelParticle { get; set; }

	// Use this for initialization
	public void Awake ()
    {
        Highlight.SetActive(false);
        GameObject go = GameObject.Instantiate(PrefabCanTravelParticle, ParticleLocator.transform.position, ParticleLocator.transform.rotation) as GameObject;
        CanTravelParticle = go.GetComponent<ParticleSystem>();
        CanTravelParticle.gameObject.SetActive(false);
        // Parenting after spawning keeps the particle at the locator's world position while it
        // follows the island.
        go.transform.parent = this.gameObject.transform;
    }

    public void OnDrawGizmos()
    {
        U.DrawCircleXZ(RadiusIndicator.transform.position, Radius);
    }


    internal void SetCanGo(bool p)
    {
        Highlight.SetActive(p);
        CanTravelParticle.gameObject.SetActive(p);
    }
}
