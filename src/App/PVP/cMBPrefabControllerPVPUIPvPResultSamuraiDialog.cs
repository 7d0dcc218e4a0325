/*
 * Fills the PvP result dialog: names, combat power, rank and win or lose markers for both sides,
 * plus four samurai thumbnails per side. Create rebuilds the opponent's samurai from the result
 * data, with weapons and runes matched by serial. It then creates eight thumbnails and runs all
 * their atlas loads together before finishing. Execute must follow Create. It waits for every
 * thumbnail to initialize, shows the dialog, and destroys its own game object once back or OnClose
 * is triggered.
 */
using System.Collections;

using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
    public class cMBPrefabControllerPVPUIPvPResultSamuraiDialog : cMbPrefabController
    {
        /// <summary>
        /// Local scale applied to each thumbnail after it is placed under its slot.
        /// </summary>
        private static readonly float ThumbScale = 0.85f;
        /// <summary>
        /// Number of slots per side. The thumbnail array holds twice this many entries: player
        /// slots 0 to 3 and opponent slots 4 to 7.
        /// </summary>
        private static readonly int MaxSamurai = 4;

        [SerializeField] private UILabel m_LabelPlayerUserName;
        [SerializeField] private UILabel m_LabelPlayerCombatPower;
        [SerializeField] private UILabel m_LabelPlayerRank;

        [SerializeField] private UILabel m_LabelOpponentUserName;
        [SerializeField] private UILabel m_LabelOpponentCombatPower;
        [SerializeField] private UILabel m_LabelOpponentRank;

        [SerializeField] private GameObject[] m_PlayerThumbs = null;
        [SerializeField] private GameObject[] m_PlayerLoss = null;

        [SerializeField] private GameObject[] m_OpponentThumbs = null;
        [SerializeField] private GameObject[] m_OpponentLoss = null;

        [SerializeField] private GameObject[] m_PlayerWinLose = null;
        [SerializeField] private GameObject[] m_OpponentWinLose = null;

        private cPrefabControllerCommonSamuraiThumb[] m_ThumbArray;
        private bool m_IsClose = false;

        public override void Awake()
        {
            base.Awake();

            ShowInit();
        }

        public IEnumerator Create(cPvPGenericInfo info, aSceneController parentScene)
        {
            var player = cGameManager.GetInstance().ParamManager.Player;

            //部隊編成取得
            var deck = GameManager.ParamManager.Player.PvPAttackDeck;
            // Sums TotalPower over the four deck slots, skipping empty slots and friend samurai.
            // For example, slots of 1200, a friend at 900, an empty slot and 800 give 2000.
            var power = Enumerable.Range(0, MaxSamurai)
                .Select(i => deck.getSamurai(i))
                .Where(v => v != null && v.Friend == false)
                .Sum(v => v.TotalPower);

            // Each opponent samurai gets the first weapon whose serial matches its weapon
            // reference, and each rune found by serial goes into the slot named by that rune's
            // data. Serials with no match are skipped.
            cSamurai[] opponent_samurais = info.ResultOpponentParam.Samurai.Select(v =>
            {
                var sam = new cSamurai(v, false, true);
                foreach (var weapon in info.ResultOpponentParam.Weapon)
                {
                    if (v.Weapon == weapon.Serial)
                    {
                        sam.setWeapon(new cWeapon(weapon));
                        break;
                    }
                }

                foreach (var slot in v.Runes)
                {
                    var rune = info.ResultOpponentParam.Runes.FirstOrDefault((x) => x.Serial == slot.Serial);
                    if (rune != null)
                    {
                        var r = new cRune(rune);
                        sam.setRune(r, r.Data.Slot);
                    }
                }
                return sam;
            }).ToArray();

            //部隊編成UI演出
            m_LabelPlayerUserName.text = player.Name;
            m_LabelPlayerCombatPower.text = power.ToString();

            // A RankingBefore of 0 is shown with the PvPRankingNone text in place of a number.
            if (info.RankingBefore == 0) { m_LabelPlayerRank.text = string.Format(Text.Get("PvPRanking"), Text.Get("PvPRankingNone")); }
            else { m_LabelPlayerRank.text = string.Format(Text.Get("PvPRanking"), info.RankingBefore); }

            m_LabelOpponentUserName.text = info.ResultOpponentParam.Name;
            // The opponent's total sums every rebuilt samurai and has no friend filter, unlike the
            // player's total.
            m_LabelOpponentCombatPower.text = opponent_samurais.Sum(v => v.TotalPower).ToString();
            m_LabelOpponentRank.text = string.Format(Text.Get("PvPRanking"), info.ResultOpponentParam.Rank);

            // Element 0 is the win marker and element 1 the lose marker. The opponent's pair is
            // set to the opposite result.
            CSTransform.SetSafeActive(m_PlayerWinLose[0], info.IsWin);
            CSTransform.SetSafeActive(m_PlayerWinLose[1], !info.IsWin);

            CSTransform.SetSafeActive(m_OpponentWinLose[0], !info.IsWin);
            CSTransform.SetSafeActive(m_OpponentWinLose[1], info.IsWin);

            // Each marker is active when its loss flag is false. Markers beyond the length of the
            // flag array are hidden.
            for (int i = 0; i < m_PlayerLoss.Length; ++i)
            {
                if (i < info.ResultSamuraiLoss.Length)
                {
                    CSTransform.SetSafeActive(m_PlayerLoss[i], !info.ResultSamuraiLoss[i]);
                }
                else
                {
                    CSTransform.SetSafeActive(m_PlayerLoss[i], false);
                }
            }

            for (int i = 0; i < m_OpponentLoss.Length; ++i)
            {
                if (i < info.ResultOpponentSamuraiLoss.Length)
                {
                    CSTransform.SetSafeActive(m_OpponentLoss[i], !info.ResultOpponentSamuraiLoss[i]);
                }
                else
                {
                    CSTransform.SetSafeActive(m_OpponentLoss[i], false);
                }
            }

            // createArray fills all eight entries before the layout loops below use them.
            m_ThumbArray = new cPrefabControllerCommonSamuraiThumb[MaxSamurai * 2];
            yield return cPrefabControllerCommonSamuraiThumb.createArray(parentScene, m_ThumbArray, eLayer.UI, 1f);

            //黒い四角のマウス反応しなくする
            for (int i = 0; i < MaxSamurai; i++)
            {
                var playerThumb = m_ThumbArray[i];//プレイヤー

                // Parents the thumbnail under its slot, centres it, scales it, disables its
                // button, and marks slot 0 as leader.
                CSTransform.SetParent(playerThumb.Object, m_PlayerThumbs[i]);
                playerThumb.Object.transform.localPosition = Vector3.zero;
                playerThumb.Object.transform.localScale = new Vector3(ThumbScale, ThumbScale, 1);
                playerThumb.enableButton(false);
                playerThumb.SetLeader(i == 0);
            }

            for (int i = 0; i < MaxSamurai; i++)
            {
                int index = i + MaxSamurai;
                var playerThumb = m_ThumbArray[index];//対戦相手

                CSTransform.SetParent(playerThumb.Object, m_OpponentThumbs[i]);
                playerThumb.Object.transform.localPosition = Vector3.zero;
                playerThumb.Object.transform.localScale = new Vector3(ThumbScale, ThumbScale, 1);
                playerThumb.enableButton(false);
                playerThumb.SetLeader(i == 0);
            }

            // Collects the atlas-loading coroutines so that they run together in the loop at the
            // end of Create.
            var colList = new System.Collections.ArrayList();
            for (int i = 0; i < m_PlayerThumbs.Length; ++i)
            {
                var thumb = m_ThumbArray[i];
                var samurai = deck.getSamurai(i);
                if (samurai != null)
                {
                    // Friend samurai are shown as blank slots with no loss marker.
                    if (samurai.Friend)
                    {
                        CSTransform.SetSafeActive(m_PlayerLoss[i], false);
                        thumb.setBlank(false);
                    }
                    else
                    {
                        thumb.setSamurai(samurai, eSamuraiThumbType.None);
                        // When the loss flag is false, the thumbnail's button is put into Disable
                        // mode.
                        if (info.ResultSamuraiLoss[i] == false)
                        {
                            thumb.setButtonMode(eBtnInputMode.Disable);
                        }
                        cCoroutine.Pool(thumb.loadAtlas(), colList);
                    }
                }
                else
                {
                    CSTransform.SetSafeActive(m_PlayerLoss[i], false);
                    thumb.setBlank(false);	//サムライスロット(選択枠)状態にする
                }
            }

            for (int i = 0; i < m_OpponentThumbs.Length; ++i)
            {
                var thumb = m_ThumbArray[i + MaxSamurai];

                // The opponent may field fewer than four samurai. Slots past the end of the array
                // become blank with the loss marker hidden.
                if (i < opponent_samurais.Length)
                {
                    var samurai = opponent_samurais[i];
                    if (samurai != null)
                    {
                        if (samurai.Friend)
                        {
                            CSTransform.SetSafeActive(m_OpponentLoss[i], false);
                            thumb.setBlank(false);
                        }
                        else
                        {
                            thumb.setSamurai(samurai, eSamuraiThumbType.None);
                            if (info.ResultOpponentSamuraiLoss[i] == false)
                            {
                                thumb.setButtonMode(eBtnInputMode.Disable);
                            }
                            cCoroutine.Pool(thumb.loadAtlas(), colList);
                        }
                    }
                    else
                    {
                        CSTransform.SetSafeActive(m_OpponentLoss[i], false);
                        thumb.setBlank(false);
                    }
                }
                else
                {
                    CSTransform.SetSafeActive(m_OpponentLoss[i], false);
                    thumb.setBlank(false);	//サムライスロット(選択枠)状態にする
                }
            }

            // Steps the pooled atlas loads once per frame until Run reports that they have
            // finished.
            while (cCoroutine.Run(colList, 50))
            {
                yield return null;
            }
        }

        public IEnumerator Execute()
        {
            // Each thumbnail is shown with a zero duration only after every one of them has
            // initialized, so no slot appears before the others.
            while (m_ThumbArray.Any(x => !x.IsInitialize)) { yield return null; }
            foreach (var thumb in m_ThumbArray)
            {
                thumb.Show(0f);
            }

            Show();

            while (true)
            {
                // Checked once per frame. On close, the dialog plays se001, waits for the hide
                // animation, then destroys its own game object.
                if (BackButton || m_IsClose)
                {
                    SoundManager.PlaySE("se001", false, string.Empty, string.Empty);
                    Hide();
                    while (IsPlaying) { yield return null; }
                    Destroy(gameObject);
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Only sets a flag; Execute acts on it during its next frame.
        /// </summary>
        public void OnClose()
        {
            m_IsClose = true;
        }
    }
}
