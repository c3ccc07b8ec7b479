using UnityEngine;

[ExecuteInEditMode()]
public class BillboardBehaviour : MonoBehaviour
{
    public bool FlipFacing;
    public bool IgnoreY = true;
	void Start () {
	
	}
	
    /// <summary>
    /// Only the vertical part of the camera offset is kept, so by default the object turns around Y
    /// to face the camera.
    /// </summary>
    void Update() 
    {
        // Lock the out-facing vector along the horizontal plane, 
        // and flip it around because we want to face away from the camera.
        Vector3 vector = Camera.main.transform.position - transform.position;
        vector.x = 0;
        vector.z = 0;
        if (!IgnoreY)
            vector.y = 0;
        transform.LookAt(Camera.main.transform.position - vector);

        if (FlipFacing)
            transform.Rotate(Vector3.up, 180);
    }
}
