/*
 * Guides the player back with a particle "crumb" that flies along a spline path to the nav node
 * nearest the ship. Recreate asks the NavManager for a path, lifts its points, sums its length,
 * rebuilds the spline and launches the crumb. Update moves the crumb at a constant speed by
 * distance. It stops the particles at the path's end, when the path has no length, or when the
 * player is in the ship's dock area.
 */
using UnityEngine;
using System.Collections.Generic;

public class Breadcrumbs
{
    private const float HalfPlayerHeight = 1f;
    private Spline _spline;
    private NavManager _navManager;
    private float _distance;
    private float _crumPos;
    private float _crumbSpeed;
    private bool _animateCrumb;
    private Vector3 _prevCrumbPos;
    private GameObject Crumb;
    public ParticleSystem CrumbParticleSystem;
    private bool _emitOnNextFrame;
    private List<Vector3> _path = new List<Vector3>();

    public Vector3 DestinationPos { get; set; }
    public Breadcrumbs(NavManager navManager, float crumbSpeed, GameObject prefabCrumb)
    {
        _navManager = navManager;
        // The destination is fixed when the object is built: the node nearest the ship's position
        // at that moment, unless DestinationPos is later set.
        DestinationPos = _navManager.FindNode(MainScript.Main.Island.Ship.transform.position, true).transform.position;
        _spline = new Spline(_path);

        _crumbSpeed = crumbSpeed;

        Crumb = GameObject.Instantiate(prefabCrumb) as GameObject;
        CrumbParticleSystem = Crumb.GetComponent<ParticleSystem>();
        Crumb.transform.parent = MainScript.Main.Island.gameObject.transform;
        Crumb.name = "crumb";
        Crumb.SetActive(false);
    }

    public void TurnOnCrumb()
    {
        _animateCrumb = true;

        // Emission is turned off while the system is cleared and restarted. The next Update turns
        // it back on, and in that same call the crumb is moved to its first position on the path.
        CrumbParticleSystem.enableEmission = false;
        CrumbParticleSystem.Clear();
        CrumbParticleSystem.Play();
        Crumb.SetActive(true);
        _emitOnNextFrame = true;
        
        _crumPos = 0;
    }

    public void TurnOffCrumb()
    {
        CrumbParticleSystem.Stop();
        // Only the particles stop and the progress rewinds to 0. _animateCrumb stays true.
        _crumPos = 0;
    }

    public void Update()
    {
        if (_emitOnNextFrame)
        {
            CrumbParticleSystem.enableEmission = true;
            _emitOnNextFrame = false;
        }

        // Update the crumb progress
        if (!_animateCrumb)
        {
            return;
        }

        if (MainScript.Main.Island.Ship.IsPlayerInDockArea)
        {
            TurnOffCrumb();
            return;
        }

        // A path with fewer than two points has no length to travel along.
        if (_distance <= 0)
        {
            TurnOffCrumb();
            return;
        }

        _crumPos += _crumbSpeed * Time.deltaTime;
        // Clamping stops the crumb exactly on the last point, so the equality check below can
        // succeed.
        _crumPos = Mathf.Min(_distance, _crumPos);
        // _distance is positive here, so this division is well defined.
        var normalPos = _crumPos / _distance;
        // Example: path length 20, speed 5. After 2 s, _crumPos is 10, so normalPos is 0.5, the
        // middle of the spline.
        var pos = _spline.GetPositionOnLine(normalPos);
        Crumb.transform.position = pos;
        var f = _prevCrumbPos - pos;
        f.Normalize();
        // The crumb faces from its new position back toward the previous one, opposite to its
        // direction of travel.
        Crumb.transform.forward = f;
        _prevCrumbPos = pos;
        if (_crumPos == _distance)
        {
            TurnOffCrumb();
        }
    }

    public void Recreate(Vector3 sourcePos)
    {
        // Get good path
        _path = new List<Vector3>();
        MainScript.Main.NavManager.FindPath(sourcePos, DestinationPos, _path, eActorFlag.Player);
        _distance = 0;

        // Loop thru points, offset height, and calculate distance
        for (int i = 0; i < _path.Count; ++i)
        {
            // Each point is raised by HalfPlayerHeight (1 unit). The raised points are also the
            // ones used for the distances.
            _path[i] += new Vector3(0, HalfPlayerHeight, 0);
            if (i > 0)
            {
                // Length is the sum of straight segments. Points (0,0,0), (3,0,0) and (3,4,0) give
                // 3 + 4 = 7.
                _distance += Vector3.Distance(_path[i - 1], _path[i]);
            }
        }

        _spline.Recreate(_path);
        // Every Recreate restarts the crumb from the start of the new path.
        TurnOnCrumb();
    }

    internal void DebugDraw()
    {
        if (_spline != null)
        {
            _spline.DebugDraw(32);
        }
    }
}
