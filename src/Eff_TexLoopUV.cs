/*
 * Scrolls texture offsets over time, wrapping each axis between 0 and 1. Without Alpha_Offset, the
 * main texture and _MaskTex share one offset. With it, the mask scrolls at its own speeds. Start
 * precomputes each wrap period, so a speed changed later keeps the old period.
 */
using UnityEngine;

//==============================================================
[AddComponentMenu("Hardy/Effect/TexLoopUV")]
public class Eff_TexLoopUV : MonoBehaviour {
	// クラス定数.
	private const string MASK_TEX  = "_MaskTex";
	
	/// <summary>
	/// These are offset units per second on each axis; zero turns scrolling off for that axis.
	/// </summary>
	public float OffsetTime_X = 0.1f;
	public float OffsetTime_Y = 0.1f;

	public bool Alpha_Offset;

	public float Alpha_OffsetTime_X;
	public float Alpha_OffsetTime_Y;

	private Vector2 off;		//オフセット用の器
	private Vector2 aloff;
	
	float      time_X;
	float      Reset_X;
	float      time_Y;
	float      Reset_Y;

	float      Alpha_time_X;
	float      Alpha_Reset_X;
	float      Alpha_time_Y;
	float      Alpha_Reset_Y;

	void Start(){
		// Each Reset value is the seconds one full cycle takes, so a speed of 0.1 gives 10. A zero
		// speed makes it infinite, but Update skips that axis.
		Reset_X = 1.0f/OffsetTime_X;
		Reset_Y = 1.0f/OffsetTime_Y;
		
		Alpha_Reset_X = 1.0f/Alpha_OffsetTime_X;
		Alpha_Reset_Y = 1.0f/Alpha_OffsetTime_Y;
	}
	
	void Update(){
//alphaの部分を流さない場合.
		if(!Alpha_Offset){
			if( OffsetTime_X != 0){					//X軸の調整.
				time_X += Time.deltaTime;
				off.x = time_X*OffsetTime_X;
				
				// At 1 the timer moves back one period, so the next frame restarts near 0. With a
				// negative speed, the wrap at 0 adds the negative period, which lifts the offset
				// back near 1. The frame that triggers a wrap still applies the unwrapped value.
				if(off.x >= 1){
					time_X -= Reset_X;
				}
				else if(off.x <= 0){
					time_X += Reset_X;
				}
			}
			
			if( OffsetTime_Y != 0 ){					//Y軸の調整.
				time_Y += Time.deltaTime;
				off.y = time_Y*OffsetTime_Y;
				
				if(off.y >= 1){
					time_Y -= Reset_Y;
				}
				else if(off.y <= 0){
					time_Y += Reset_Y;
				}
			}
			
			// The material is fetched every frame; the first access gives this renderer its own
			// material instance.
			Material mat = GetComponent<Renderer>().material;
			
			if(mat != null){
				mat.mainTextureOffset = off;
				
				if(mat.HasProperty(MASK_TEX)){
					mat.SetTextureOffset(MASK_TEX, off);
				}
			}
			
		}
		else{
			if( OffsetTime_X != 0){					//X軸の調整.
				time_X += Time.deltaTime;
				off.x = time_X*OffsetTime_X;
				
				if(off.x >= 1){
					time_X -= Reset_X;
				}
				else if(off.x <= 0){
					time_X += Reset_X;
				}
			}
			
			if( OffsetTime_Y != 0 ){					//Y軸の調整.
				time_Y += Time.deltaTime;
				off.y = time_Y*OffsetTime_Y;
				
				if(off.y >= 1){
					time_Y -= Reset_Y;
				}
				else if(off.y <= 0){
					time_Y += Reset_Y;
				}
			}

//aplhaをマスクで渡したUVを流す場合.
			if( Alpha_OffsetTime_X != 0){			//X軸の調整.
				Alpha_time_X += Time.deltaTime;
				aloff.x = Alpha_time_X*Alpha_OffsetTime_X;
				
				if(aloff.x >= 1){
					Alpha_time_X -= Alpha_Reset_X;
				}
				else if(aloff.x <= 0){
					Alpha_time_X += Alpha_Reset_X;
				}
			}
			
			if( Alpha_OffsetTime_Y != 0 ){			//Y軸の調整.
				Alpha_time_Y += Time.deltaTime;
				aloff.y = Alpha_time_Y*Alpha_OffsetTime_Y;
				
				if(aloff.y >= 1){
					Alpha_time_Y -= Alpha_Reset_Y;
				}
				else if(aloff.y <= 0){
					Alpha_time_Y += Alpha_Reset_Y;
				}
			}

			Material mat = GetComponent<Renderer>().material;
			
			if(mat != null){
				mat.mainTextureOffset = off;
				
				if(mat.HasProperty(MASK_TEX)){
					// In this mode the mask gets the separate alpha offset, while the main texture
					// keeps off.
					mat.SetTextureOffset(MASK_TEX, aloff);
				}
			}
		}
	}
}
