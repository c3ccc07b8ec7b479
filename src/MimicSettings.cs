/*
 * Holds object references and a trigger radius for a mimic behaviour, plus a HasDoneMelee flag
 * that other code sets. The radius is drawn as a red editor circle.
 */
using UnityEngine;

public class MimicSettings : MonoBehaviour {

    public GameObject CrewObject;
    public GameObject GillmanObject;
    public SkinnedMeshRenderer[] AvatarList;
    public GameObject CrewMesh;

    public float MimicTriggerRadius = 5.0f;

    [ShowForAttribute("USER-PROGRAMMER")]
    public bool HasDoneMelee;

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        U.DrawCircleXZ(this.gameObject.transform.position, MimicTriggerRadius, 30);
    }

}
