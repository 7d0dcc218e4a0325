/*
 * Plays the reveal of a samurai picked from a choosable gift. Initialize loads the configured cue
 * sheets, SetSamurai switches on the star, text and background that match its rarity and loads its
 * sprite atlas, and PlaySE and PlayRaritySE play cues from whichever loaded sheet has them.
 * Release frees the atlas and the sheets, and the sounds stay silent until Initialize has set the
 * sound manager.
 */
namespace Samurai.App.Home {
	using UnityEngine;
	using System.Collections;
	using Samurai.App.Common;
    using Samurai.Sound;
	
	public class cMbHomeUIGiftSelectGachaSamuraiEffect : aMb {
		[SerializeField]
		private GameObject[] m_RareStars = null;
        [SerializeField]
        private GameObject[] m_RareTexts = null;
		[SerializeField]
		private GameObject[] m_BGEffects = null;
		[SerializeField]
		private UISprite m_SamuraiSprite = null;
		[SerializeField]
		private GameObject m_New = null;
		[SerializeField]
		private Animator m_Animator = null;
        [SerializeField]
        private string[] m_CueSheetNames = null;

        /// <summary>
        /// One cue per rarity tier, chosen by GetRarityCueName.
        /// </summary>
        private static readonly string CUE_NAME_RARE1 = "JIN_0001";
        private static readonly string CUE_NAME_RARE2 = "JIN_0002";
        private static readonly string CUE_NAME_RARE3 = "JIN_0003";
        private static readonly string CUE_NAME_RARE4 = "JIN_0004";
        private static readonly string CUE_NAME_RARE5 = "JIN_0005";

        cSamurai m_Samurai = null;
        cSoundManager m_SoundManager = null;

		/// <summary>
		/// True while layer 0's current state is in its first pass: a normalized time of 0.5 is
		/// true, and 1.0 or more is false.
		/// </summary>
		public bool IsPlaying {
			get { return m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1; }
			}

		/// <summary>
		/// Starts one load per configured sheet, then keeps stepping them each frame until
		/// cCoroutine.Run reports none left.
		/// </summary>
		public IEnumerator Initialize(cSoundManager mng) {
            m_SoundManager = mng;

            var loadingSheets = new ArrayList();

            foreach (var name in m_CueSheetNames) {
                cCoroutine.Pool(m_SoundManager.LoadCueSheet(name) ,loadingSheets , false);
            }            

            // Cue一覧をロードするまで待つ
            while (cCoroutine.Run(loadingSheets, 50) == true) {
                yield return null ;
            }

			}

        /// <summary>
        /// Stores the samurai so that SetSprite, the rarity sound and Release can use it later.
        /// </summary>
        public IEnumerator SetSamurai(cSamurai sam, bool isNew) {
            m_Samurai = sam ;
			SetRareStar((int)sam.Rare) ;
			SetBGEffect((int)sam.Rare) ;
            SetRareText((int)sam.Rare) ;
            CSTransform.SetSafeActive(m_New, isNew) ;

            yield return SetSprite();
			}

		/// <summary>
		/// All stars are hidden first, so an out-of-range rarity leaves none shown.
		/// </summary>
		private void SetRareStar(int rare) {
			m_RareStars.ForEach(x => CSTransform.SetSafeActive(x, false)) ;

			if (rare < 0 || rare >= m_RareStars.Length) { return ; }
			CSTransform.SetSafeActive(m_RareStars[rare], true) ;
			}

		/// <summary>
		/// Rarities 0 and 1 share the first effect, and 2 to 4 map to the next three, so the array
		/// needs at least four entries. Any other value leaves every effect hidden.
		/// </summary>
		private void SetBGEffect(int rare) {
			m_BGEffects.ForEach(x => CSTransform.SetSafeActive(x, false)) ;

			switch (rare) {
			case 0:
			case 1:
				CSTransform.SetSafeActive(m_BGEffects[0], true) ;
				break ;
			case 2:
				CSTransform.SetSafeActive(m_BGEffects[1], true) ;
				break ;
			case 3:
				CSTransform.SetSafeActive(m_BGEffects[2], true) ;
				break ;
			case 4:
				CSTransform.SetSafeActive(m_BGEffects[3], true) ;
				break ;
				}
			}

        /// <summary>
        /// Uses the same rarity mapping as SetBGEffect, over m_RareTexts.
        /// </summary>
        private void SetRareText(int rare) {
            m_RareTexts.ForEach(x => CSTransform.SetSafeActive(x, false)) ;

            switch (rare) {
            case 0:
            case 1:
                CSTransform.SetSafeActive(m_RareTexts[0], true) ;
                break ;
            case 2:
                CSTransform.SetSafeActive(m_RareTexts[1], true) ;
                break ;
            case 3:
                CSTransform.SetSafeActive(m_RareTexts[2], true) ;
                break ;
            case 4:
                CSTransform.SetSafeActive(m_RareTexts[3], true) ;
                break ;
                }
        }

		/// <summary>
		/// Waits for the samurai's atlas to load before assigning it, then shows the sprite named
		/// "all" from that atlas.
		/// </summary>
		private IEnumerator SetSprite() {
            yield return m_Samurai.loadAtlas(false);
            m_SamuraiSprite.atlas = m_Samurai.getAtlas();
			m_SamuraiSprite.spriteName = "all";
			}

        /// <summary>
        /// Plays the cue from every sheet that contains it, so a cue present in two sheets plays
        /// twice.
        /// </summary>
        public void PlaySE( string cueName ) {
            if ( m_SoundManager == null ) {
                return ;
            }

            foreach ( var cueSheetName in m_CueSheetNames ) {
                var hasCue = m_SoundManager.HasCue( cueSheetName, cueName );
                if ( hasCue == true ) {
                    m_SoundManager.PlaySE( cueSheetName, cueName );
                }
            }

        }

        /// <summary>
        /// Same search as PlaySE, using the cue matching the current samurai's rarity.
        /// </summary>
        public void PlayRaritySE() {
            if ( m_SoundManager == null ) {
                return ;
            }

            var cueName = GetRarityCueName();

            foreach ( var cueSheetName in m_CueSheetNames ) {
                var hasCue = m_SoundManager.HasCue( cueSheetName, cueName );
                if ( hasCue == true ) {
                    m_SoundManager.PlaySE( cueSheetName, cueName );
                }
            }
        }

        /// <summary>
        /// Returns an empty name when no samurai has been set. Level1 to Level4 map to their own
        /// cues, and every other rarity falls to the fifth.
        /// </summary>
        private string GetRarityCueName() {
            var cueName = string.Empty;

            if ( m_Samurai == null ) {
                return cueName;
            }

            switch ( m_Samurai.Rare ) {
                case eRare.Level1: {
                    cueName = CUE_NAME_RARE1;
                    break;
                }
                case eRare.Level2: {
                    cueName = CUE_NAME_RARE2;
                    break;
                }
                case eRare.Level3: {
                    cueName = CUE_NAME_RARE3;
                    break;
                }
                case eRare.Level4: {
                    cueName = CUE_NAME_RARE4;
                    break;
                }
                default: {
                    cueName = CUE_NAME_RARE5;
                    break;
                }
            }

            return cueName;
        }

        /// <summary>
        /// The atlas is released even without a sound manager, but only sheets that are still
        /// loaded are released.
        /// </summary>
        public void Release() {
            if (m_Samurai != null) {
                m_Samurai.releaseAtlas();
            }

            if ( m_SoundManager == null ) {
                return ;
            }

            foreach ( var cueSheetName in m_CueSheetNames ) {
                if ( m_SoundManager.HasCueSheet(cueSheetName) == true ) {
                    m_SoundManager.ReleaseCueSheet(cueSheetName);
                }
            }
        }
    }
}
