/*
 * Builds and runs a PvP ranking detail popup that shows up to four attacking and four defending
 * samurai thumbnails, each side's summed power, and the player's name and rank. SetData creates
 * the eight thumbnails once and reuses them. It fills them from the response, loads their atlases
 * as one pooled batch and then writes the labels. Execute then shows the popup and polls every
 * frame for back or close and for thumbnail presses, which open a samurai detail popup. On exit it
 * hides, waits for the animation and releases the atlases. SetData must finish before Execute,
 * because Execute walks m_ThumbArray; PressClose sets m_IsClose, which Execute reads.
 */
namespace Samurai.App.PVP
{
    using Samurai.App.Common;
    using Samurai.Network;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    public class cMbPrefabControllerPVPUIPvPRankingDialog : cMbPrefabController
    {
        [SerializeField]
        private UIGrid m_OffenceGrid;
        [SerializeField]
        private UIGrid m_DefenceGrid;
        [SerializeField]
        private UILabel m_PlayerName;
        [SerializeField]
        private UILabel m_Rank;
        [SerializeField]
        private UILabel m_OffenceCombat;
        [SerializeField]
        private UILabel m_DefenceCombat;
        /// <summary>
        /// Created lazily on the first SetData and kept for later calls; indices 0–3 sit under the
        /// offence grid and 4–7 under the defence grid.
        /// </summary>
        private cPrefabControllerCommonSamuraiThumb[] m_ThumbArray;
        private bool m_IsClose;
        private aSceneController m_Scene;

        public override void Awake()
        {
            base.Awake();
            this.ShowInit();
        }

        public IEnumerator SetData(aSceneController sc, cApiPvpRankingDetailResponse res, string name, string rank)
        {
            this.m_Scene = sc;
            // Only the first call builds and parents the thumbnails; later calls refill the
            // existing ones.
            if (this.m_ThumbArray == null)
            {
                this.m_ThumbArray = new cPrefabControllerCommonSamuraiThumb[8];
                yield return cPrefabControllerCommonSamuraiThumb.createArray(this.m_Scene, this.m_ThumbArray, eLayer.UI, 1f, true);
                for (int i = 0; i < 8; i++)
                {
                    cPrefabControllerCommonSamuraiThumb thumb = this.m_ThumbArray[i];
                    if (i < 4)
                    {
                        CSTransform.SetParent(thumb.Object, this.m_OffenceGrid.gameObject, true);
                    }
                    else
                    {
                        CSTransform.SetParent(thumb.Object, this.m_DefenceGrid.gameObject, true);
                    }
                    thumb.Object.transform.localPosition = Vector3.zero;
                    thumb.Object.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
                }
            }
            // Frees the atlases of thumbnails still holding a samurai from a previous fill before
            // new ones are loaded.
            yield return this.ReleaseAtlas();
            ArrayList colList = new ArrayList();
            int totalOffencePower = 0;
            int totalDefencePower = 0;
            colList.Clear();
            for (int j = 0; j < 8; j++)
            {
                cPrefabControllerCommonSamuraiThumb thumb = this.m_ThumbArray[j];
                cSamurai samurai = null;
                // Maps slot j to a defence index, for example j = 5 gives def = 1; slots 0–3 give
                // negative values.
                int def = j - 4;
                // Offence data wins for any index inside res.Offence with a non-null entry; only
                // otherwise does the slot fall back to defence data.
                if ((j < res.Offence.Length) && (res.Offence[j] != null))
                {
                    Samurai.Network.cSamuraiParam samuraiParam = res.Offence[j];
                    samurai = new cSamurai(samuraiParam, false, true);
                    // The weapon is matched by serial in the response's weapon list; with no match
                    // the samurai is left without a weapon.
                    cWeaponParam weaponParam = Enumerable.FirstOrDefault<cWeaponParam>(res.OffenceWeapon, x => x.Serial == samuraiParam.Weapon);
                    if (weaponParam != null)
                    {
                        cWeapon weapon = new cWeapon(weaponParam);
                        samurai.setWeapon(weapon);
                    }
                    cRuneSlotParam[] runeSlotParamArray = samuraiParam.Runes;
                    for (int k = 0; k < runeSlotParamArray.Length; k++)
                    {
                        cRuneSlotParam runeSlotParam = runeSlotParamArray[k];
                        // Each rune slot looks up its rune by serial, and the rune's own
                        // Data.Slot, not k, chooses where it is set; serials with no match are
                        // skipped.
                        cRuneParam runeParam = Enumerable.FirstOrDefault<cRuneParam>(res.OffenceRune, x => x.Serial == runeSlotParam.Serial);
                        if (runeParam != null)
                        {
                            cRune rune = new cRune(runeParam);
                            samurai.setRune(rune, rune.Data.Slot);
                        }
                    }
                    totalOffencePower += samurai.TotalPower;
                }
                else
                {
                    samurai = null;
                    // The def >= 0 guard stops offence slots without data from indexing Defence
                    // with a negative value; for example j = 2 gives def = -2 and the slot stays
                    // blank.
                    if ((def >= 0) && ((def < res.Defence.Length) && (res.Defence[def] != null)))
                    {
                        Samurai.Network.cSamuraiParam samuraiParam = res.Defence[def];
                        samurai = new cSamurai(samuraiParam, false, true);
                        cWeaponParam weaponParam = Enumerable.FirstOrDefault<cWeaponParam>(res.DefenceWeapon, x => x.Serial == samuraiParam.Weapon);
                        if (weaponParam != null)
                        {
                            cWeapon weapon = new cWeapon(weaponParam);
                            samurai.setWeapon(weapon);
                        }
                        cRuneSlotParam[] runeSlotParamArray = samuraiParam.Runes;
                        for (int k = 0; k < runeSlotParamArray.Length; k++)
                        {
                            cRuneSlotParam runeSlotParam = runeSlotParamArray[k];
                            cRuneParam runeParam = Enumerable.FirstOrDefault<cRuneParam>(res.DefenceRune, x => x.Serial == runeSlotParam.Serial);
                            if (runeParam != null)
                            {
                                cRune rune = new cRune(runeParam);
                                samurai.setRune(rune, rune.Data.Slot);
                            }
                        }
                        totalDefencePower += samurai.TotalPower;
                    }
                }
                // An empty slot, or a samurai with Friend set, becomes a blank thumbnail with
                // input disabled, although that samurai's power was already added to the total.
                if ((samurai != null) && !samurai.Friend)
                {
                    thumb.setSamurai(samurai, eSamuraiThumbType.None);
                    thumb.setButtonMode(eBtnInputMode.Enable);
                    cCoroutine.Pool(thumb.loadAtlas(), colList);
                }
                else
                {
                    thumb.setBlank(false);
                    thumb.setButtonMode(eBtnInputMode.NoInput2);
                }
            }
            // Steps the pooled atlas loads once per frame until cCoroutine.Run reports that work
            // remains no longer.
            while (cCoroutine.Run(colList, 0x32))
            {
                yield return null;
            }
            // Repositioning happens only after every thumbnail has been parented and filled, so
            // the grids lay out the final set.
            this.m_OffenceGrid.Reposition();
            this.m_DefenceGrid.Reposition();
            this.m_PlayerName.text = name;
            this.m_Rank.text = rank;
            this.m_OffenceCombat.text = totalOffencePower.ToString();
            this.m_DefenceCombat.text = totalDefencePower.ToString();
            this.InitializeEnd();
        }

        public IEnumerator Execute()
        {
            SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
            // Thumbnails are shown before the dialog itself.
            cLinqExtention.ForEach<cPrefabControllerCommonSamuraiThumb>(
                this.m_ThumbArray, 
                thumb =>
            {
                thumb.Show(0f);
            });
            this.Show(0f);
            bool exit = false;
            this.m_IsClose = false;
            while (!exit)
            {
                // Setting exit does not end the current pass, so a thumbnail pressed in the same
                // frame still opens its popup before the loop ends.
                if (this.BackButton || this.m_IsClose)
                {
                    exit = true;
                }
                cPrefabControllerCommonSamuraiThumb[] thumbArray = this.m_ThumbArray;
                for (int i = 0; i < thumbArray.Length; i++)
                {
                    cPrefabControllerCommonSamuraiThumb thumb = thumbArray[i];
                    // Only pressed or held thumbnails that hold a samurai open a detail popup, and
                    // the loop waits for each popup to finish before checking the next thumbnail.
                    if (!thumb.Press && !thumb.Hold)
                    {
                        continue;
                    }
                    if (thumb.Samurai != null)
                    {
                        yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(thumb.Samurai, this.m_Scene, eLayer.UI_Over, true, false, true, false);
                    }
                }

                yield return null;
            }
            this.Hide(0f);
            // Atlases are released only after the hide animation ends, so thumbnails keep their
            // images while the dialog animates out.
            yield return new WaitWhile(() => this.IsPlaying);
            yield return this.ReleaseAtlas();
        }

        public void PressClose()
        {
            this.m_IsClose = true;
        }

        /// <summary>
        /// Releases atlases only for thumbnails that hold a samurai, pooled and stepped per frame;
        /// m_ThumbArray must already exist.
        /// </summary>
        private IEnumerator ReleaseAtlas()
        {
            ArrayList colList = new ArrayList();
            for (int i = 0; i < this.m_ThumbArray.Length; i++)
            {
                cPrefabControllerCommonSamuraiThumb thumb = this.m_ThumbArray[i];
                if (thumb.Samurai != null)
                {
                    cCoroutine.Pool(thumb.releaseAtlas(), colList);
                }
            }
            while (cCoroutine.Run(colList, 50))
            {
                yield return null;
            }
        }
    }
}
