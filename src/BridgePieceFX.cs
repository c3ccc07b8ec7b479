/*
 * Each time the object is enabled, its mesh child drops by InitialOffset and bounces back into
 * place over MoveDuration, with a bridge particle effect and a sound. The component disables
 * itself when the tween finishes, and disabling always snaps the mesh back to the recorded
 * position.
 */
using UnityEngine;

public class BridgePieceFX : MonoBehaviour
{
    public Vector3 InitialOffset = new Vector3(0,-1f,0);
    public float MoveDuration = 0.5f;

    private Vector3 _originalPosition;
    private GameObject _mesh;
    private Tween _tween;

    public void Awake()
    {
        _mesh = GetComponentInChildren<MeshRenderer>().gameObject;
    }

    public void OnEnable()
    {
        // The rest position is read fresh on every enable. OnDisable restores it, so an
        // interrupted move does not shift the next start point.
        _originalPosition = _mesh.transform.position;
        _mesh.transform.position = _originalPosition + InitialOffset;
        _tween = new Tween(0, 1, MoveDuration);
        ParticleEffectManager.Instance.Play(eParticleEffect.BridgeAppear, _originalPosition, false);

		SoundEffectManager.Instance.OnBridgePiecePlaced();
    }

    public void OnDisable()
    {
        _mesh.transform.position = _originalPosition;
    }

    void Update()
    {
        _tween.Update(Time.deltaTime);
        // The tween value is passed through U.NerpF with BounceEaseOut, and the result is the
        // blend factor between the offset and rest positions.
        _mesh.transform.position = Vector3.Lerp(_originalPosition + InitialOffset, _originalPosition, U.NerpF(_tween.Value, 0, 1, 0, 1, Tween.BounceEaseOut));
        if (_tween.IsFinished())
        {
            // Disabling here also runs OnDisable, which puts the mesh exactly at its rest
            // position.
            enabled = false;
        }
    }
}
