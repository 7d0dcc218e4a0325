/*
 * Handles end-of-battle rewards: adds reward items to the field data's trophies and shows the
 * bonus screen. The expected order is the constructor, then Initialize, which sums enemy
 * experience and allocates a five-slot reward list. SetEnemyRewardList must come before
 * CalcBattleReward, or before Execute with calc set. The preload methods start asset bundle loads
 * early; the Load coroutines wait for them, instantiate the UI and then release the bundle.
 * Execute collects bonus items, shows the first one, applies cure totals to the player's deck, and
 * finally releases whatever UI and bundles it still holds.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;

namespace Samurai.App.Battle
{

	public class cBattleResult
	{
		private aSceneController m_scene;
        private cBattleCalc m_battleCalc;
        private int m_Exp;
        private cRewardList m_EnemyRewardList;
        private cRewardList m_BattleRewardList;
        private int m_BattleRewardCount;
        private cAssetBundle m_AssetBundle_result;
        private cAssetBundle m_AssetBundle_bonus;
        private cAssetBundle m_AssetBundle_bonusFinish;
        private cBattleInfomation m_BattleInfo;
        private cPrefabControllerBattleUIBattleResult2 m_uiBattleResult;
        private cPrefabControllerBattleUIBattleBonus m_uiBattleBonus;

		public cBattleResult( aSceneController scene, cBattleCalc battleCalc, cBattleInfomation info)
		{
            m_scene = scene;
            m_battleCalc = battleCalc;
            m_BattleInfo = info;
		}

        /// <summary>
        /// Write-only. It lets a caller swap the battle calculator before Initialize reads its
        /// enemies.
        /// </summary>
        public cBattleCalc BattleCalc
        {
            set { m_battleCalc = value; }
        }

        /// <summary>
        /// Sums Exp over non-null enemies (e.g. 10, null and 25 give 35), then resets all five
        /// reward slots to ID 0 and Count 0.
        /// </summary>
        public void Initialize()
        {
            m_Exp = 0;
            for (int i = 0; i < m_battleCalc.Enemy.Length; ++i)
            {
                if (m_battleCalc.Enemy[i] != null)
                {
                    m_Exp += m_battleCalc.Enemy[i].Exp;
                }
            }

            // Must run before CalcBattleReward, which writes into this list without allocating it.
            m_BattleRewardList = new cRewardList(5);
            for (int i = 0; i < 5; ++i)
            {
                sReward work = m_BattleRewardList.Get(i);
                work.ID = 0;
                work.Count = 0;
                m_BattleRewardList.Set(i, work);
            }
            m_BattleRewardCount = 0;
        }

		public void SetEnemyRewardList( cRewardList list)
		{
			// A null list is ignored, so any list set earlier stays in place.
			if( list == null)
			{
				return;
			}

			m_EnemyRewardList = list;
		}

        public void SetEnemyRewardList(cEnemyParty party)
        {
            if (party == null)
            {
                return;
            }

            SetEnemyRewardList(party.RewardList);
        }

		/// <summary>
		/// Returns without touching trophy data when the battle info or the enemy reward list is
		/// missing. The enemy list only gates this step; its contents are not read.
		/// </summary>
		public void CalcBattleReward()
		{
            if (m_BattleInfo == null)
            {
                return;
            }

            if( m_EnemyRewardList == null)
            {
                return;
            }

            // Non-null items fill slots from 0 in order. For example, Reward {A, null, B} puts A
            // in slot 0 and B in slot 1, and sets the count to 2.
            int cnt = 0;

            if (m_BattleInfo.Reward != null)
            {
                foreach (cItem reward in m_BattleInfo.Reward)
                {
                    if (reward != null)
                    {
                        sReward work = new sReward();
                        work.Category = reward.Category;
                        work.ID = reward.ID;
                        work.Count = reward.Count;
                        // Battle rewards are never marked rare on this path.
                        work.Rare = false;
                        m_BattleRewardList.Set(cnt, work);
                        ++cnt;
                    }
                }
            }

            m_BattleRewardCount = cnt;

            SetRewardForField();
		}

        /// <summary>
        /// Replaces the list and its count, so SetRewardForField hands out every item it holds.
        /// </summary>
        public void CalcBattleRewardMulti(cRewardList reward_list)
        {
            // Keeps the caller's list reference rather than copying it, and reward_list must not
            // be null.
            m_BattleRewardList = reward_list;
            m_BattleRewardCount = reward_list.Count;

            SetRewardForField();

            // Saves the encounter state after the trophies are added, and only when field data
            // exists.
            cFieldData fieldData = cGameManager.GetInstance().ParamManager.FieldData;
            if( fieldData != null)
            {
                fieldData.SaveEncount(true, true, null);
            }
        }

        private void SetRewardForField()
        {
            if (m_BattleRewardList == null)
            {
                return;
            }

            cFieldData fieldData = cGameManager.GetInstance().ParamManager.FieldData;
            if (fieldData == null)
            {
                return;
            }

            // Only the first m_BattleRewardCount slots are read, so slots reset by Initialize but
            // never filled are skipped.
            for (int i = 0; i < m_BattleRewardCount; ++i)
            {
                cItem item = m_BattleRewardList.GetItem( i);
                if (item == null)
                {
                    continue;
                }

                bool flg_rare = m_BattleRewardList.GetRarity( i);

                fieldData.addTrophy( item.Category, item.ID, item.Count, flg_rare);
            }
        }

		/// <summary>
		/// Yields one frame before each input check, so a press on the frame the coroutine starts
		/// is not seen. It ends on the first Press state.
		/// </summary>
		private IEnumerator TapWait()
		{
			while( true)
			{
				yield return null;
				UnityEngine.Vector2 pos;
				cInput.eState input = cInput.GetStateAndScreenPosition( out pos);
				if( input == cInput.eState.Press)
				{
					break;
				}
			}
		}

        /// <summary>
        /// Rewards take priority over the bonus. When rewards exist and this is not a wave, only
        /// the result bundle is preloaded; otherwise the bonus bundle is preloaded if any bonus
        /// exists. m_BattleInfo must not be null.
        /// </summary>
        public void StartPreloadFirstShowDialog(bool isWave, bool finish)
        {
            if (CheckRewardExist() && (isWave == false))
            {
                // 報酬が存在する
                StartPreloadReward();
            }
            else if (CheckBattleBonusExist())
            {
                // 討伐時のボーナスを表示
                StartPreloadBattleBonus(finish);
            }
        }

        public void StartPreloadReward()
        {
            if (m_AssetBundle_result == null)
            {
                m_AssetBundle_result = m_scene.ResourceManager.Load("UI/Battle/UIBattleResult2", false);
            }
        }

        /// <summary>
        /// With finish true and no finish bundle yet, this loads the finish variant. In every other
        /// case, including finish true when the finish bundle was already requested, it loads the
        /// plain bonus bundle if that one is absent.
        /// </summary>
        public void StartPreloadBattleBonus(bool finish)
        {
            if ((m_AssetBundle_bonusFinish == null) && (finish != false))
            {
                m_AssetBundle_bonusFinish = m_scene.ResourceManager.Load("UI/Battle/UIBattleBonusFinish", false);
            }
            else if (m_AssetBundle_bonus == null)
            {
                m_AssetBundle_bonus = m_scene.ResourceManager.Load("UI/Battle/UIBattleBonus", false);
            }
        }
        public void ReleaseAssetBundle()
        {
            ReleaseRewardAssetBundle();
            ReleaseBattleBonusAssetBundle();
        }

        /// <summary>
        /// Nulls the field after unloading, so a later preload starts a fresh load.
        /// </summary>
        public void ReleaseRewardAssetBundle()
        {
            // UI用リソースの解放
            if (m_AssetBundle_result != null)
            {
                m_AssetBundle_result.Unload(false);
                m_AssetBundle_result = null;
            }
        }

        public void ReleaseBattleBonusAssetBundle()
        {
            if (m_AssetBundle_bonusFinish != null)
            {
                m_AssetBundle_bonusFinish.Unload(false);
                m_AssetBundle_bonusFinish = null;
            }
            // UI用リソースの解放
            if (m_AssetBundle_bonus != null)
            {
                m_AssetBundle_bonus.Unload(false);
                m_AssetBundle_bonus = null;
            }
        }

        /// <summary>
        /// Starts the load itself if no preload ran, then waits while the bundle is loading. It
        /// instantiates the result UI, drops the bundle, and waits until the UI reports it is
        /// initialized.
        /// </summary>
        public IEnumerator LoadReward()
        {
            if (m_AssetBundle_result == null)
            {
                StartPreloadReward();
            }

            while (m_AssetBundle_result.IsLoading == true)
            {
                yield return null;
            }

            m_uiBattleResult = new cPrefabControllerBattleUIBattleResult2(m_scene);
            m_scene.ResourceManager.InstantiatePrefabUI(m_AssetBundle_result.Object, m_uiBattleResult, eLayer.UI, string.Empty);
            ReleaseRewardAssetBundle();
            while (m_uiBattleResult.IsInitialize == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Calls StartPreloadBattleBonus first, then waits on the bundle that matches isFinish.
        /// </summary>
        public IEnumerator LoadBattleBonus(bool isFinish)
        {
            StartPreloadBattleBonus(isFinish);

            if (isFinish)
            {
                while (m_AssetBundle_bonusFinish.IsLoading == true)
                {
                    yield return null;
                }

                m_uiBattleBonus = new cPrefabControllerBattleUIBattleBonus(m_scene);
                m_scene.ResourceManager.InstantiatePrefabUI(m_AssetBundle_bonusFinish.Object, m_uiBattleBonus, eLayer.UI, string.Empty);
            }
            else
            {
                while (m_AssetBundle_bonus.IsLoading == true)
                {
                    yield return null;
                }

                m_uiBattleBonus = new cPrefabControllerBattleUIBattleBonus(m_scene);
                m_scene.ResourceManager.InstantiatePrefabUI(m_AssetBundle_bonus.Object, m_uiBattleBonus, eLayer.UI, string.Empty);
            }
            // Releases both bonus bundles, including one that was preloaded for the other variant.
            ReleaseBattleBonusAssetBundle();
            while (m_uiBattleBonus.IsInitialize == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns true as soon as any non-null item is found. m_BattleInfo itself must not be
        /// null.
        /// </summary>
        public bool CheckRewardExist()
        {
            if (m_BattleInfo.Reward != null)
            {
                foreach (cItem item in m_BattleInfo.Reward)
                {
                    if (item != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CheckBattleBonusExist()
        {
            if (m_BattleInfo.BonusReward != null)
            {
                foreach (cItem item in m_BattleInfo.BonusReward)
                {
                    if (item != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// calc decides whether CalcBattleReward runs before the bonus handling.
        /// </summary>
        public IEnumerator Execute( bool calc, bool isWave, bool isFinish)
        {
            if( calc == true)
            {
                CalcBattleReward();
            }

            cGameManager gm = cGameManager.GetInstance();
            cGameParamManager pm = gm.ParamManager;

            bool existItem = false;
            int cureHP = 0;
            int cureMP = 0;

            // 討伐時のボーナス
            if (m_BattleInfo.BonusReward != null)
            {
                // Loads the bonus UI only when no earlier call created it, so an already loaded
                // screen is reused.
                if (m_uiBattleBonus == null)
                {
                    yield return LoadBattleBonus(isFinish);
                }

                cFieldData fieldData = cGameManager.GetInstance().ParamManager.FieldData;

                int cnt = 0;
                m_uiBattleBonus.ClearAllTreasure();

                foreach (cItem item in m_BattleInfo.BonusReward)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    // Cure totals add up over every BattleCure item; for example, items giving 30
                    // and 50 HP yield a cureHP of 80. The item ID is cast to eBattleCure to look
                    // up the data, which must exist.
                    if (item.Category == eItemCategory.BattleCure)
                    {
                        cBattleCureItemData cureData = pm.getBattleCureItemData((eBattleCure)(int)item.ID);
                        cureHP += cureData.HP;
                        cureMP += cureData.MP;
                    }

                    // Only the first non-null item gets a thumbnail and is shown, because cnt
                    // never goes past 1.
                    if (cnt == 0)
                    {
                        yield return m_uiBattleBonus.CreateThumb(item);

                        // A money amount is passed only for money items; otherwise 0 is passed.
                        int Money = (item.Category == eItemCategory.Money) ? item.Count : 0;
                        bool isCure = (item.Category == eItemCategory.BattleCure);

                        m_uiBattleBonus.ShowTreasure(item, false, Money, isCure);
                        ++cnt;

                        existItem = true;
                    }

                    // Every non-null bonus item, shown or not, is added to the trophies, never as
                    // rare.
                    if (fieldData != null)
                    {
                        fieldData.addTrophy(item.Category, item.ID, item.Count, false);
                    }
                }

                // The bonus screen runs only when an item was shown. The cure is applied
                // afterwards either way whenever a total is positive.
                if (existItem == true)
                {
                    m_uiBattleBonus.SetUpBattleBonusInfo(cureHP, cureMP);
                    yield return cGameManager.StartCoroutine(m_uiBattleBonus.Execute());
                }
                if ((cureHP > 0) || (cureMP > 0))
                {
                    pm.Player.Deck.cureHPMP(cureHP, cureMP);
                }
            }

            // 報酬画面をリリース
            if (m_uiBattleResult != null)
            {
                yield return m_uiBattleResult.ReleaseAtlas();
                m_uiBattleResult.Destroy(true);
                m_uiBattleResult = null;
            }

            // Each screen releases its atlas before being destroyed, and its field is nulled so
            // the next Execute loads a new one.
            if (m_uiBattleBonus != null)
            {
                yield return m_uiBattleBonus.ReleaseAtlas();
                m_uiBattleBonus.Destroy(true);
                m_uiBattleBonus = null;
            }

            // Drops any bundle still held, such as one preloaded but never turned into a UI.
            ReleaseAssetBundle();
        }
	}
}
