/*
 * Looks up any Animator in the scene on Awake; Update does nothing.
 */
using UnityEngine;

public class AnimTesterScript : MonoBehaviour
{
    private Animator _animator;
    void Awake ()
    {
        _animator = FindObjectOfType<Animator> ();
    }
    void Update ()
    {
    }
}
