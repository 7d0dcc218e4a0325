// Stand-in for Unity's Standard Assets: UnityStandardAssets.ImageEffects.MotionBlur and its base (settings kept; no image effect applied).
namespace UnityStandardAssets.ImageEffects
{
	public class ImageEffectBase : UnityEngine.MonoBehaviour
	{
		public UnityEngine.Shader shader;
	}

	public class MotionBlur : ImageEffectBase
	{
		public float blurAmount = 0.8f;
	}
}
