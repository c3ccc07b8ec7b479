/*
 * Groups up to four crew objects around this object's position. CreateFromLine moves a line's
 * members into the huddle and clears the line. Update resizes the projector when Radius changes
 * and packs members to the front every frame. Disband releases each member and marks it Lost.
 */
using UnityEngine;

public class Huddle : MonoBehaviour {
    public Vector3 HuddleOrigin;

    GameObject[] _members;

    public GameObject[] Members { get { return _members; } }

    public AnimatedColorProjector Projector;
    float _radius;
    public float Radius = 10f;
    public float RadiusProjectorRatio = 1.25f;

    /// <summary>
    /// Projector must be assigned in the inspector, because it is switched off and sized here.
    /// </summary>
    public void Awake()
    {
        _members = new GameObject[4];
        Projector.TurnOff();
        _radius = Radius;
        OnRatioChange();
    }

    /// <summary>
    /// With the defaults, 10 * 1.25 gives an orthographic size of 12.5.
    /// </summary>
    private void OnRatioChange()
    {
        Projector.GetComponent<Projector>().orthographicSize = Radius * RadiusProjectorRatio;
    }

    public void Update()
    {
        // Only a change to Radius is detected here. Changing RadiusProjectorRatio alone does not
        // resize the projector.
        if (_radius != Radius)
        {
            _radius = Radius;
            OnRatioChange();
        }
        MaintainHuddleIntegrity();
    }

    public void CreateFromLine(Line line)
    {
        // A line with more than four members would index past the end of the array.
        for (int i = 0; i < line.Members.Length; ++i)
        {
            _members[i] = null;
            if (line.Members[i] != null && line.Members[i].GameObject != null)
            {
                _members[i] = line.Members[i].GameObject;
            }
            if (_members[i] != null)
            {
                _members[i].GetComponent<CrewStats>().State = eCrewState.Huddled;

                // The member in slot 0 keeps its place. Each later member is sent to a random spot
                // inside the huddle.
                if (i > 0)
                {
                    Brain brain = _members[i].GetComponent<Brain>();
                    brain.Update();
                    Vector3 destination = GetRandPosInHuddle(_members[i]);
                    brain.ActorController.Destination = destination;
                }
            }
        }
        line.Clear();
    }

    public Vector3 GetRandPosInHuddle(GameObject go)
    {
        // The x and z offsets come from two separate unit-circle samples, so the point falls in a
        // square of plus or minus Radius*0.5, which is plus or minus 5 for a Radius of 10. The
        // height stays at the member's own y.
        Vector3 loc = new Vector3(gameObject.transform.position.x + Random.insideUnitCircle.x * Radius * 0.5f, go.transform.position.y, gameObject.transform.position.z + Random.insideUnitCircle.y * Radius * 0.5f);
        return loc;
    }


    public void Clear()
    {
        for (int i = 0; i < _members.Length; ++i)
        {
            _members[i] = null;
        }
    }

    internal void Disband()
    {
        for (int i = 0; i < _members.Length; ++i)
        {
            if (_members[i] != null)
            {
                CrewStats stats = _members[i].GetComponent<CrewStats>();
                _members[i].GetComponent<Brain>().ReleaseHuddle();
                stats.State = eCrewState.Lost;
            }
            _members[i] = null;
        }
    }

    public void OnDrawGizmosSelected()

    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(this.gameObject.transform.position, Radius);
    }

    /// <summary>
    /// Moves the non-null members to the front in their original order. For example [A, null, B,
    /// null] becomes [A, B, null, null].
    /// </summary>
    internal void MaintainHuddleIntegrity()
    {
        GameObject[] newMem = new GameObject[_members.Length];

        int j = 0;
        for (int i = 0; i < _members.Length; ++i)
        {
            if (_members[i] != null)
            {
                newMem[j] = _members[i];
                ++j;
            }
        }

        System.Array.Copy(newMem, _members, _members.Length);
    }
}
