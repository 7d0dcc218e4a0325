/*
 * Shrinks a UILabel's transform horizontally when the label grows wider than a limit, and also
 * vertically once the horizontal shrink would go below a minimum scale. The limit defaults to the
 * label's own width captured at startup. The scale is recomputed each frame, in Update or
 * LateUpdate depending on a flag.
 */
using UnityEngine;

//=================================================
// 内容　：ラベルの表示制限をするクラス
//=================================================
[AddComponentMenu("Samurai/UI/LabelSizeLimitter")]
public class cMbUILabelSizeLimitter : MonoBehaviour {
	
	[SerializeField] private int		maxWidth			= 0;		// 幅最大
	[SerializeField] private float	minScale			= 0.6f;		// 最小スケール
	[SerializeField] private bool	lateUpdate			= true;		// UpdateのタイミングをlateUpdateにするか
	
	private			UILabel		label				= null;		
	
	// ------------------------------------------------------
	// Awake
	// ------------------------------------------------------
	private void Awake() {
		// A nonpositive limit is replaced with the label's current width; this call also caches
		// the label.
		if( maxWidth <= 0 ) {
			GetUILabelWidth();
		}
	}
	
	//------------------------------------------------------
	// 初期化
	//------------------------------------------------------
	private void Start()
	{
		label = gameObject.GetComponent<UILabel>();
		
		if( maxWidth <= 0 ) {
			GetUILabelWidth();
		}
		
		if( minScale <= 0 ) {
			minScale = 0.6f;
		}
	}
	
	// ------------------------------------------------------
	// lateUpdateフレーム更新前処理
	// ------------------------------------------------------
	private void LateUpdate() {
		if( lateUpdate ) {
			_update();
		}
	}
	
	// ------------------------------------------------------
	// フレーム更新前処理
	// ------------------------------------------------------
	private void Update() {
		if( !lateUpdate ) {
			_update();
		}
	}
	
	private void _update()
	{
		if( label == null ) {
			return;
		}

		// Starting from 1 on each call lets the label return to full size once its text fits
		// again.
		Vector3 scale = new Vector3( 1f, 1f, 1f );
		
		// 最大より大きい
		if( maxWidth > 0 ) {
			// For example, maxWidth 200 and width 400 give scale.x 0.5. With minScale 0.6, scale.y
			// becomes 0.5 / 0.6, about 0.83.
			if( label.width > maxWidth ) {
				// 倍率算出
				scale.x = (float)maxWidth / (float)label.width;
				// 横幅が制限値以下になってしまうなら
				if( scale.x < minScale ) {
					// 縦に制限
					scale.y = scale.x / minScale;
				}
			}
		}

		// Only the transform scale changes, not the widget width, so the measured width does not
		// feed back into the next frame.
		transform.localScale = scale;
	}
	
	// ------------------------------------------------------
	// 現在の幅の値をmaxWidthに代入する
	// ------------------------------------------------------
	[ContextMenu("現在のUILabelのWidthを取得")]
	private void GetUILabelWidth() {
		label = gameObject.GetComponent<UILabel>();
		if( label == null ) {
			return;
		}
		
		maxWidth = label.width;
	}
	
	// ------------------------------------------------------
	//  編集中にスケールを更新する用
	// ------------------------------------------------------
	[ContextMenu("現在の設定でスケールを更新する")]
	private void UpdateScale() {
		label = gameObject.GetComponent<UILabel>();
		Update();
	}
}
