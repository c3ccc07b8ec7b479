/*
 * Cycles a projector's own material color between Start and End with a cosine. It also eases the
 * alpha toward 1 or 0 as TurnOn and TurnOff set the target, writing the result every frame to the
 * shader property named by NameOfColorVariable.
 */
using UnityEngine;

public class AnimatedColorProjector : MonoBehaviour
{
	
    private Material _material;

    public Color Start = Color.red;
    public Color End = Color.yellow;
    public string NameOfColorVariable = "_Color";

    [Range(0, 5)]
    public float Speed = 1.0f;

    private float _currentAlpha = 1f;
    private float _targetAlpha = 1f;



    public void TurnOff()
    {
            _targetAlpha = 0f;        
    }

    public void TurnOn()
    {
            _targetAlpha = 1f;        
    }

    void Awake()
    {
        Projector rend = gameObject.GetComponent<Projector>();
        // A per-instance copy keeps the shared material untouched. OnDestroy frees it.
        rend.material = Instantiate(rend.material) as Material;
        _material = rend.material;
    }

    void OnDestroy()
    {
        if (_material != null)
        {
            Destroy(_material);
        }
    }


    void Update()
    {
        // (cos + 1) / 2 maps the wave to 0..1, giving one full Start-End-Start cycle every
        // 2π/Speed seconds. At time 0, t is 1, which gives End.
        float t = (Mathf.Cos(Time.time * Speed) + 1.0f) * 0.5f;
        Color color = Color.Lerp(Start, End, t);
        // Moves a fraction (deltaTime * 5) of the remaining gap each frame. The alpha approaches
        // the target but does not land exactly on it.
        _currentAlpha = Mathf.Lerp(_currentAlpha, _targetAlpha, Time.deltaTime * 5f);
        color.a = _currentAlpha;
		
        _material.SetColor(NameOfColorVariable, color);
    }
}
