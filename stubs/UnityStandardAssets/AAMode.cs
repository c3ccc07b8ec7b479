// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.AAMode: the anti-aliasing methods.
namespace UnityStandardAssets.ImageEffects
{
	public enum AAMode
	{
		FXAA2 = 0,
		FXAA1PresetA = 2,
		SSAA = 5,
		DLAA = 6
	}
}
