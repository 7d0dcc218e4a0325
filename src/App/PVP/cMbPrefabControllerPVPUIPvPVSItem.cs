/*
 * Shows one PvP opponent entry with a name, a ranking label, a total power figure and a row of
 * samurai thumbnails. SetParam builds the Samurais array from a player list entry, attaching the
 * weapon and runes whose serials match. SetThumb fills m_Thumbs from a shared thumbnail array, and
 * it must run before Load because Load indexes m_Thumbs once per thumbnail base. Load first
 * releases every thumbnail atlas, then assigns samurai or blanks and waits for all the atlas loads
 * it started.
 */
namespace Samurai.App.PVP
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    
    public class cMbPrefabControllerPVPUIPvPVSItem : MonoBehaviour
    {
        [SerializeField]
        UIPanel m_Panel;
        [SerializeField]
        UIWidget m_Widget;
        
        [SerializeField]
        GameObject[] m_OpponentThumbs;
        [SerializeField]
        UILabel		m_UserName;
        [SerializeField]
        UILabel		m_Rank;
        [SerializeField]
        UILabel		m_Power;

        List<Common.cPrefabControllerCommonSamuraiThumb> m_Thumbs = new List<Common.cPrefabControllerCommonSamuraiThumb>();

        public Common.cSamurai[] Samurais { get; private set; }

        private static readonly float ThumbScale = 0.85f;

        void Update()
        {
            // The widget's alpha is the complement of the panel's, so a panel at 0.3 leaves the
            // widget at 0.7 and the two fade opposite each other.
            m_Widget.alpha = 1.0f - m_Panel.alpha;
        }

        public IEnumerator Load()
        {
            ArrayList colList = new ArrayList();
            // Needs m_Thumbs to hold at least m_OpponentThumbs.Length entries, so SetThumb must
            // already have run.
            for (int i = 0; i < m_OpponentThumbs.Length; ++i)
            {
                cCoroutine.Pool(m_Thumbs[i].releaseAtlas(), colList);
            }

            // Waits one frame at a time while cCoroutine.Run reports pooled work, so no new atlas
            // load starts before every release has finished.
            while (cCoroutine.Run(colList))
            {
                yield return null;
            }

            // The same list is reused to gather the atlas loads for this pass.
            colList.Clear();
            for (int i = 0; i < m_OpponentThumbs.Length; ++i)
            {
                var thumb = m_Thumbs[i];

                if (i < Samurais.Length)
                {
                    Common.cSamurai samurai = Samurais[i];
                    // A null entry or a friend samurai gets a blank slot, just like a slot past
                    // the end of Samurais.
                    if (samurai != null && !samurai.Friend)
                    {
                        thumb.setSamurai(samurai, Common.eSamuraiThumbType.None);
                        cCoroutine.Pool(thumb.loadAtlas(), colList);
                    }
                    else
                    {
                        thumb.setBlank(false);
                    }
                }
                else
                {
                    thumb.setBlank(false);
                }

            }
            yield return null;

            while (cCoroutine.Run(colList))
            {
                yield return null;
            }
        }

        public void SetThumb(Common.cPrefabControllerCommonSamuraiThumb[] thumbs, int index)
        {
            m_Thumbs.Clear();
            for (int i = 0; i < m_OpponentThumbs.Length; ++i)
            {
                // Takes a run of thumbnails starting at index, one per base, so with three bases
                // and index 6 it uses entries 6, 7 and 8.
                var thumb = thumbs[index + i];

                CSTransform.SetParent(thumb.Object, m_OpponentThumbs[i], true);
                thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
                thumb.Object.transform.localScale = new UnityEngine.Vector3(ThumbScale, ThumbScale, 1.0f);

                thumb.enableButton(false, false);
                // Only the first slot is marked as leader.
                thumb.SetLeader(i == 0);

                m_Thumbs.Add(thumb);
            }
        }

        public void SetParam(Network.cPvpPlayerListParam param)
        {
            m_UserName.text = param.Name;
            m_Rank.text = string.Format(Text.Get( "PvPRanking" ), param.Rank);

            // Each network samurai gets its weapon by matching serials in param.Weapon, and its
            // runes from param.Runes, placed in the slot that the rune's data gives; serials with
            // no match are skipped.
            Samurais = (param.Samurai.Select(v =>
            {
                Common.cSamurai samurai = new Common.cSamurai(v, false, true);

                Network.cWeaponParam weapon = param.Weapon.FirstOrDefault(x => x.Serial == v.Weapon);
                if (weapon != null)
                {
                    samurai.setWeapon(new Common.cWeapon(weapon));
                }

                foreach (var rune in v.Runes)
                {
                    Network.cRuneParam runeParam = param.Runes.FirstOrDefault(x => x.Serial == rune.Serial);
                    if (runeParam != null)
                    {
                        Common.cRune r = new Common.cRune(runeParam);
                        samurai.setRune(r, r.Data.Slot);
                    }
                }

                return samurai;
            })).ToArray();
            // Power is the sum of TotalPower over every samurai built above.
            m_Power.text = Samurais.Sum(v => v.TotalPower).ToString();
        }

        public GameObject[] ThumbBases
        {
            get { return m_OpponentThumbs; }
        }
    }
}
