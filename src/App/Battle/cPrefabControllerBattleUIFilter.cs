/*
 * Fades a full-screen battle filter sprite between colours. The constructor starts create, which
 * loads and instantiates the filter prefab over several frames and sets IsLoading false when it
 * ends, even on failure. Show and Hide go through UpdateFilter, which stores the duration, delay
 * and target colour in fields and starts a new fade coroutine that reads those fields as it runs.
 * Colour requests made before loading ends only update m_targetColor, which create applies once
 * the sprite exists.
 */
using UnityEngine;

namespace Samurai.App.Battle {
	/// <summary>
	/// バトルUI フィルター表示のUIコントロールクラス.
	/// </summary>
	public class cPrefabControllerBattleUIFilter {
		//----------------------------------------
		#region 変数
		float m_delayTime;
		/// <summary>
		/// UpdateFilter sets this; a fade loop still running quits when it finds it set, and each
		/// new fade clears it after its delay.
		/// </summary>
		bool m_isInterrupt;
		/// <summary>
		/// Fade length in seconds; zero or less makes a fade jump straight to the target.
		/// </summary>
		float m_updateTime = 0.5f;
		Color m_targetColor = new Color( 0.0f, 0.0f, 0.0f, 0.0f );

		GameObject	m_spriteObj;
		UISprite	m_sprite;

		#endregion


		//--------------------------------
		#region プロパティ

		public bool IsLoading {
			get;
			private set;
		}

		#endregion


		//----------------------------------------
		#region 関数
		public cPrefabControllerBattleUIFilter() {
			IsLoading = true;
			cGameManager.StartCoroutine( create() );
		}

		public void Release() {
			m_sprite = null;
			GameObject.Destroy( m_spriteObj );
			m_spriteObj = null;
		}

		private System.Collections.IEnumerator create() {
			cResourceManager rm = cResourceManager.GetInstance();
			cAssetBundle ab = rm.Load( "UI/Battle/UIFilter", false );

			while( ab.IsLoading ) {
				yield return null;
			}

			m_spriteObj = rm.InstantiatePrefabUI( ab.Object, null, eLayer.UI, string.Empty );
			ab.Unload( false );

			// Unity's bool conversion is false for a null or destroyed object; IsLoading still
			// goes false so anything polling it stops waiting.
			if( (bool)m_spriteObj == false ) {
				Debug.LogWarning( "UI/Battle/UIFilter can't instantiate." );

				IsLoading = false;
				yield break;
			}

			m_sprite = m_spriteObj.GetComponentInChildren<UISprite>();

			setColor( m_targetColor );
			IsLoading = false;
		}

		/// <summary>
		/// フィルターを見えなくする.
		/// </summary>
		/// <param name="hideTime">Hide time.</param>
		/// <param name="delayTime">Delay time.</param>
		public void Hide( float hideTime = 0.5f, float delayTime = 0.0f ) {
			UpdateFilter( hideTime, delayTime, new Color( 0.0f, 0.0f, 0.0f, 0.0f ) );
		}

		/// <summary>
		/// フィルターを見えるようにする.
		/// </summary>
		/// <param name="showTime">Show time.</param>
		/// <param name="delayTime">Delay time.</param>
		public void Show( float showTime = 0.5f, float delayTime = 0.0f ) {
			// Half-transparent black, while Hide targets fully transparent black.
			UpdateFilter( showTime, delayTime, new Color( 0.0f, 0.0f, 0.0f, 0.5f ) );
		}

		/// <summary>
		/// フィルターの更新.
		/// </summary>
		/// <param name="updateTime">Update time.</param>
		/// <param name="delayTime">Delay time.</param>
		/// <param name="color">Color.</param>
		public void UpdateFilter( float updateTime, float delayTime, Color color ) {
			m_updateTime	= updateTime;
			m_delayTime		= delayTime;
			m_targetColor	= color;

			m_isInterrupt	= true;
			cGameManager.StartCoroutine( updateFilterCoroutine() );
		}
		#endregion

		private void setColor( Color color ) {
			if( !m_sprite ) {
				return;
			}

			m_sprite.color = color;
		}

		private System.Collections.IEnumerator updateFilterCoroutine() {
			if( 0.0f < m_delayTime ) {
				yield return new WaitForSeconds( m_delayTime );
			}
			m_isInterrupt = false;

			// Before create has finished there is no sprite yet; create applies the target colour
			// itself once loading ends.
			if( !m_sprite ) {
				yield break;
			}

			// The fade starts from whatever colour the filter has now.
			Color currentColor = m_sprite.color; 

			if( 0.0f < m_updateTime ) {
				float timer = m_updateTime;

				while( 0.0f < timer ) {
					if( m_isInterrupt ) {
						m_isInterrupt = false;
						yield break;
					}

					timer -= Time.deltaTime;

					// Example: with updateTime 0.5 and a 0.1 s frame, timer becomes 0.4 and rate
					// 0.2; Clamp01 holds the last step at 1 when timer goes negative.
					float rate = Mathf.Clamp01( 1.0f - timer / m_updateTime );
					setColor( Color.Lerp( currentColor, m_targetColor, rate ) );

					yield return null;
				}
			}

			// Sets the exact target after the loop, and is the only step when m_updateTime is zero
			// or less.
			setColor( m_targetColor );
		}
	}
}
