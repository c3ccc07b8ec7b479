/*
 * Hands out crew objects from one GameObjectPool per crew type, each built lazily from the same
 * PrefabMaster. Every Get resets the CrewStats flags. Clear tells each live crew member's floater
 * the crew died, then empties every pool and the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorPoolScript : MonoBehaviour {
    public GameObject PrefabMaster;

    public Dictionary<eCrewType, GameObjectPool> CrewPoolList = new Dictionary<eCrewType, GameObjectPool> ();

    public GameObject Get (eCrewType crew)
    {
        // The first request for a crew type creates its pool, starting with 1 object and parented
        // to this object.
        if (!CrewPoolList.ContainsKey (crew)) {
            var pool = new GameObjectPool ();
            CrewPoolList.Add (crew, pool);
            pool.Init (PrefabMaster, 1, gameObject);
        }

        var go = CrewPoolList [crew].Get ();
        var stats = go.GetComponent<CrewStats> ();
        // These fields are written on every Get, whether the object comes new or already used from
        // the pool.
        stats.Archetype = crew;
        stats.HasBeenOnScreen = false;
        stats.RefreshAvatarsOnAnimatorReady = true;
        return go;
    }

    internal void UnlinkCrew (List<CrewStats> stats)
    {
        // Each object is offered to every pool, because this class does not record which pool owns
        // it.
        foreach (var pair in CrewPoolList) {
            for (int i = 0; i < stats.Count; ++i) {
                pair.Value.AttemptUnlink (stats [i].gameObject);
            }
        }
    }

    internal void Clear ()
    {
       
        foreach (var pair in CrewPoolList) {
            for (int i = 0; i < pair.Value.LiveList.Count; ++i) {
                if (pair.Value.LiveList [i] != null) {
                    var f = pair.Value.LiveList [i].GetComponent<Brain> ();
                    if (f != null && f.Floater != null) {
                        // Floaters are notified before the pools are cleared, while the live
                        // objects can still be reached.
                        f.Floater.OnCrewDie ();
                    }
                }
            }

            pair.Value.Clear ();
        }
        CrewPoolList.Clear ();
    }
}
