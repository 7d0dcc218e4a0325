// Replaces NGUI: UITexture, a widget that shows a whole texture.
using UnityEngine;

/// <summary>
/// Shows mTexture, or else its material's main texture.
/// </summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return (mMat != null) ? mMat.mainTexture : null;
		}
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				mChanged = true;
			}
		}
	}

	public override Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				mMat = value;
				mChanged = true;
			}
		}
	}
}
