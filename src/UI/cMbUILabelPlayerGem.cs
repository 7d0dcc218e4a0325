/*
 * Shows the player's gem count in the UILabel on the same object, rewriting the text every frame
 * from the game parameter manager.
 */
using UnityEngine;
using Samurai.App;

//=================================================
// 内容　：ジェムの表示をするクラス
//=================================================
namespace Samurai.UI {
	[AddComponentMenu("Samurai/UI/LabelPlayerGem")]
	public class cMbUILabelPlayerGem : aMb {
		private	UILabel				m_Label				= null;
		private Samurai.App.cGameParamManager	m_GameParamManager	= null;
		
		//------------------------------------------------------
		// 初期化
		//------------------------------------------------------
		private void	Start()
		{
			m_Label			= gameObject.GetComponent<UILabel>();
			// Start caches the label and the manager once. Update reads the gem value through the
			// cached manager, so a change appears on the next frame.
			m_GameParamManager	= Samurai.App.cGameManager.GetInstance().ParamManager;
		}
		
		//------------------------------------------------------
		// フレーム更新前処理
		//------------------------------------------------------
		private void	Update()
		{			
			// ラベルがない
			if( m_Label == null ) {
				return;
			}
			m_Label.text = m_GameParamManager.Player.Gem.ToString();
		}
	}
}
