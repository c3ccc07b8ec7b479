/// <summary>
/// A single value, _Color, which is zero and the default.
/// </summary>
public enum eShaderColorVar
{
	_Color,
}
