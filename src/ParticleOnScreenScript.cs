/*
 * Switches particle emission with a mesh's visibility. Each Update copies the isVisible flag of a
 * MeshRenderer, obtained via U.GetComponentFromParent, into the emission flag. Play or Stop is
 * called only on the frame that flag changes, not on every frame.
 */
using UnityEngine;

public class ParticleOnScreenScript : MonoBehaviour
{
    MeshRenderer _mesh;
    ParticleSystem _particleSystem;

    public ParticleOnScreenScript()
    {
    }

    public void Awake()
    {
        _mesh = U.GetComponentFromParent<MeshRenderer>(gameObject);
        _particleSystem = GetComponent<ParticleSystem>();
    }

    public void Update()
    {
        bool was = _particleSystem.enableEmission;
        _particleSystem.enableEmission = _mesh.isVisible;
        if(was != _particleSystem.enableEmission)
        {
            if (_particleSystem.enableEmission)
            {
                _particleSystem.Play();
            }
            else
            { 
                _particleSystem.Stop();
            }
        }
    }

}
