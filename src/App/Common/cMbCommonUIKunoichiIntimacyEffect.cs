/*
 * Marks each intimacy effect item as unlocked or locked by its level, using two level limits read
 * from the game parameter manager.
 */
namespace Samurai.App.Common
{
	using UnityEngine;

	/// <summary>
	/// くノ一露店部屋のレベル別補正値説明　MonoBehaviour
	/// </summary>
	public class cMbCommonUIKunoichiIntimacyEffect : aMb
	{
		/// <summary>アンロック済み効果オブジェクトの配列</summary>
		[SerializeField]
		private cMbCommonUIKunoichiIntimacyEffectItem[] m_IntimacyEffectObjs;

		/// <summary>パラメータマネージャnキャッシュ</summary>
		private cGameParamManager m_PM;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			m_PM = cGameManager.GetInstance().ParamManager;

			// アンロック済みのレベル数
			int unlockedCount = m_PM.KunoichiIntimacyLevelMax;

			// アンロック済みすみかの経験値レベル数
			int unlockedCount_Cooperate = m_PM.KunoichiIntimacyLevelMax_Cooperate;

			// Item i stands for level i+1. Levels up to KunoichiIntimacyLevelMax are unlocked,
			// plus the single level equal to the cooperate maximum when that maximum is above
			// zero. For example, with a maximum of 3, a cooperate maximum of 5 and six items,
			// levels 1 to 3 and level 5 are unlocked, while levels 4 and 6 are locked.
			for (int i = 0; i < m_IntimacyEffectObjs.Length; i++)
			{
				cMbCommonUIKunoichiIntimacyEffectItem item = m_IntimacyEffectObjs[i];
				int level = i + 1;

				if (i < unlockedCount)
				{
					// くノ一のアンロック部分
					item.Initialize( level, true );
				}
				else 
					if( unlockedCount_Cooperate > 0 && level == unlockedCount_Cooperate )
				{
					// 露店の最大アンロック部分
					item.Initialize( level, true );
				}
				else
				{
					//　追加分のアンロック部分
					item.Initialize( level, false );
				}
			}
		}
	}
};
