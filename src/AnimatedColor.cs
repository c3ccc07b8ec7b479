/*
 * Animates a renderer's per-instance material color between Start and End while the renderer is
 * visible. The color is written either as the main color or to the shader property chosen by
 * ShaderColorVar. Once StopOnEnd is called, the color eases toward End and the component then
 * disables itself.
 */
using UnityEngine;

public class AnimatedColor : MonoBehaviour {
    private bool _die;
    public bool ApplyToShaderValue;

	private Renderer _renderer;

    private Material _material;

    public eShaderColorVar ShaderColorVar = eShaderColorVar._Color;

    public Color Start = Color.red;
    public Color End = Color.yellow;

    [Range(0, 50)]
    public float Speed = 1.0f;

    /// <summary>
    /// ShaderColorVar is cast to int to index this array. The enum's numeric values must line up
    /// with this order: _TintColor, _Color, _FlashColor.
    /// </summary>
    private string[] _shaderVar = new string[] { "_TintColor", "_Color", "_FlashColor" };

	void Awake () 
	{
        _renderer = gameObject.GetComponent<Renderer>();
        _renderer.material = Instantiate(_renderer.material) as Material;
        _material = _renderer.material;
	}

    public void OnDestroy()
    {
        if (_material != null)
        {
            Destroy(_renderer.material);
        }
    }

    void Update()
    {
        if (_die)
        {
            // Each frame covers a fraction of the remaining gap (Time.deltaTime * 2), so the color
            // approaches End gradually. Once it compares equal, Update stops running.
            var c = Color.Lerp(_material.GetColor(_shaderVar[(int)ShaderColorVar]), End, Time.deltaTime * 2);
            _material.SetColor(_shaderVar[(int)ShaderColorVar], c);

            if (c == End)
            {
                enabled = false;
            }
        }
        else
        {
            // Invisible renderers are skipped, so their color freezes until they are seen again.
            if (_renderer.isVisible)
            {
                // Sin runs from -1 to 1, but Color.Lerp clamps t to 0..1. The color therefore sits
                // at Start for half of every cycle and swings to End and back in the other half.
                Color c = Color.Lerp(Start, End, Mathf.Sin(Time.time * Speed));
                if (ApplyToShaderValue)
                {
                    _material.SetColor(_shaderVar[(int)ShaderColorVar], c);
                }
                else
                {
                    _material.color = c;
                }
            }
        }
    }

    internal void StopOnEnd()
    {
        _die = true;
    }
}
