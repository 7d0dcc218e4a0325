/*
 * Sets one description label. An unlocked level gets the text for "KunoichiIntimacyEffect" plus
 * the level (level 2 uses "KunoichiIntimacyEffect2"), anchored bottom-left. A locked level gets
 * the lock text, centered.
 */
namespace Samurai.App.Common
{
	using UnityEngine;
	using Samurai.App;

	/// <summary>
	/// くノ一露店部屋のレベル別補正値説明　MonoBehaviour
	/// </summary>
	public class cMbCommonUIKunoichiIntimacyEffectItem : aMb
	{
		/// <summary>レベル別補正値説明のラベル</summary>
		[SerializeField]
		private UILabel m_Description;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(int level, bool unlock)
		{
			string key = (unlock ? string.Format( "KunoichiIntimacyEffect{0}", level ) : "KunoichiIntimacyEffectLock");
			m_Description.text = Text.Get( key );
			m_Description.pivot = (unlock ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.Center);
		
		}
	}
};
