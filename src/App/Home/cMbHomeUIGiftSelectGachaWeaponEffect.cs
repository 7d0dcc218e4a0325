/*
 * Plays the reveal of a weapon picked from a choosable gift. Initialize loads the cue sheets,
 * SetWeapon loads the weapon's sprite atlas and records its rarity, and PlayAnimation fires an
 * animator trigger named after that rarity. PlaySE plays a cue from any sheet holding it, and
 * Release frees the atlas and the sheets.
 */
namespace Samurai.App.Home {
    using UnityEngine;
    using System.Collections;
    using Samurai.App.Common;
    using Samurai.Sound;
    
    public class cMbHomeUIGiftSelectGachaWeaponEffect : aMb {
        /// <summary>
        /// Trigger names are this base plus the stored rarity.
        /// </summary>
        static readonly int CONDITION_BASE = 300;

        [SerializeField]
        UISprite m_WeaponSprite = null;
        [SerializeField]
        GameObject m_New = null;
        [SerializeField]
        Animator m_Animator = null;
        [SerializeField]
        private string[] m_CueSheetNames = null;

        cWeapon m_Weapon = null;
        cSoundManager m_SoundManager = null;
        /// <summary>
        /// Weapon rarity plus one; it stays 0 until SetWeapon finishes, so a trigger fired earlier
        /// is "300".
        /// </summary>
        int m_Rarity = 0;

        public bool IsPlaying
        {
            get { return m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1; }
        }

        public IEnumerator Initialize(cSoundManager mng)
        {
            m_SoundManager = mng;

            var loadingSheets = new ArrayList();

            foreach (var name in m_CueSheetNames)
            {
                cCoroutine.Pool(m_SoundManager.LoadCueSheet(name), loadingSheets, false);
            }

            // Cue一覧をロードするまで待つ
            while (cCoroutine.Run(loadingSheets, 50) == true)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The rarity and NEW mark are set only after the atlas load completes.
        /// </summary>
        public IEnumerator SetWeapon(cWeapon wep, bool isNew)
        {
            m_Weapon = wep;

            // 画像を読み込む
            yield return SetSprite();

            // レアリティの設定
            m_Rarity = (int)wep.Data.Rare + 1;

            // NEW表示の設定
            CSTransform.SetSafeActive(m_New, isNew);
        }

        private IEnumerator SetSprite()
        {
            // 画像をロード
            yield return m_Weapon.Data.loadAtlas(false);

            // スプライトの設定
            m_WeaponSprite.atlas = m_Weapon.Data.getAtlas();
            m_WeaponSprite.spriteName = "all";
        }

        /// <summary>
        /// For example, a Rare value of 2 stores 3, and this sets the trigger "303".
        /// </summary>
        public void PlayAnimation()
        {
            var para = (CONDITION_BASE + m_Rarity);
            m_Animator.SetTrigger(para.ToString());
        }

        public void PlaySE(string cueName) {
            if (m_SoundManager == null)
            {
                return;
            }

            foreach (var cueSheetName in m_CueSheetNames)
            {
                var hasCue = m_SoundManager.HasCue(cueSheetName, cueName);
                if (hasCue == true)
                {
                    m_SoundManager.PlaySE(cueSheetName, cueName);
                }
            }

        }

        /// <summary>
        /// Frees the weapon atlas, then unloads each configured cue sheet that is still loaded;
        /// sheets are skipped if Initialize never ran.
        /// </summary>
        public void Release()
        {
            if (m_Weapon != null)
            {
                m_Weapon.Data.releaseAtlas();
            }

            if (m_SoundManager == null)
            {
                return;
            }

            foreach (var cueSheetName in m_CueSheetNames)
            {
                if (m_SoundManager.HasCueSheet(cueSheetName) == true)
                {
                    m_SoundManager.ReleaseCueSheet(cueSheetName);
                }
            }
        }
    }
}
