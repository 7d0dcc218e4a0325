/*
 * Drives one rune slot on the detail screen. Set decides whether the slot is locked. SetEquip is a
 * coroutine that shows the equipped rune's thumbnail and rarity, reloading only when the rune
 * differs from m_BackRune. PlayEffect and IsPlayEffect test whether the rune's set bonus is active
 * and matches the rune last shown. m_Data owns the loaded thumbnail atlas and releases it on
 * replacement, on removal and in OnDestroy.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 詳細のルーン欄用
	/// </summary>
	public class cMbHomeGrowthDetailRuneItem : aMb
	{
		#region inspector
		[SerializeField]
		private GameObject m_Lock = null;
		[SerializeField]
		private cMbUIControlButton m_Button = null;
		[SerializeField]
		private UISprite m_IconSprite = null;
		[SerializeField]
		private UIPlayTween m_TweenEffect = null;
		[SerializeField]
		private cMbUICommonRarity m_Rarity = null;	// ルーンのレア度表示用
		#endregion
		#region メンバ変数
		private cRune m_BackRune = null;			// ボタンの変化判定用
		private cRuneData m_Data = null;			// アトラス取得用
		#endregion
		#region プロパティ
		// 押されたかどうか
		public bool Press
		{
			get { return m_Button.SafeCheckTap(); }
		}
		#endregion
		#region publicメソッド
		/// <summary>
		/// ロック表示するかどうか
		/// </summary>
		public void Set(cSamurai samurai, int slot)
		{
			bool isUnlock = false;
			// パーツ進化が最大
			if ((samurai.EquipCompCount == 11) && samurai.isEquipComp)
			{
				isUnlock = slot < samurai.RuneOpenValue;
			}
			CSTransform.SetSafeActive(m_Lock, !isUnlock);
			m_Button.Mode = isUnlock ? eBtnInputMode.Normal : eBtnInputMode.NoInput2;
		}
		/// <summary>
		/// ルーン装備
		/// </summary>
		public IEnumerator SetEquip(cSamurai samurai, int slot, bool effect = false)
		{
			// Because this is an iterator, none of its body runs until the caller iterates it, for
			// example through StartCoroutine.
			cRune rune = samurai.getRune((eRuneSlot)slot);
			this.Set(samurai, slot);
			// The effect is hidden on every call, so it replays only when a newly loaded rune
			// arrives with effect set.
			CSTransform.SetSafeActive(m_TweenEffect.gameObject, false);

			// If the rune equals the last one shown, nothing is reloaded and the current icon
			// stays.
			if (rune != null && rune != m_BackRune)
			{
				if (m_Data != null)
				{
					// The previous atlas is released before m_Data is replaced, so only one atlas
					// is held per slot.
					m_Data.releaseThumbAtlas();
				}
				m_Data = new cRuneData(rune.Data);
				// Waits for the atlas to load before assigning it to the sprite.
				yield return m_Data.loadThumbAtlas(false);
				CSTransform.SetSafeActive(m_IconSprite.gameObject, true);
				m_IconSprite.atlas = m_Data.getThumbAtlas();
				m_IconSprite.spriteName = "thumbnail";
				m_IconSprite.MakePixelPerfect();
				CSTransform.SetSafeActive(m_Rarity.gameObject, true);

				m_Rarity.SetRarity(rune.Data.Rare, rune.Data.Rare, 0);
				if(effect)
				{
					CSTransform.SetSafeActive(m_TweenEffect.gameObject, true);
					m_TweenEffect.Play(true);
				}
			}
			else if (rune == null)
			{
				if (m_Data != null)
				{
					m_Data.releaseThumbAtlas();
					m_Data = null;
				}
				CSTransform.SetSafeActive(m_IconSprite.gameObject, false);
				CSTransform.SetSafeActive(m_Rarity.gameObject, false);
			}
			// Recorded after either branch, so the next call compares against this rune.
			m_BackRune = rune;
		}
		/// <summary>
		/// ルーンのセットボーナスでの演出
		/// </summary>
		public void PlayEffect(cSamurai samurai, cRune rune)
		{
			if (rune == null || m_BackRune == null)
			{
				return;
			}

			// True when any set bonus returned by getRuneSetData(null) carries this rune's effect
			// type. The tween plays only if the rune last shown has the same type.
			bool isPlay = samurai.getRuneSetData(null).Any(x => x.EffectID == rune.Data.RuneEffectType);
			if (isPlay && rune.Data.RuneEffectType == m_BackRune.Data.RuneEffectType)
			{
				m_TweenEffect.gameObject.SetActive(true);
				m_TweenEffect.Play(true);
			}
		}
		public bool IsPlayEffect(cSamurai samurai, cRune rune)
		{
			if (rune == null || m_BackRune == null)
			{
				return false;
			}

			bool isPlay = samurai.getRuneSetData(null).Any(x => x.EffectID == rune.Data.RuneEffectType);
			// Same test as PlayEffect, without playing anything.
			return (isPlay && rune.Data.RuneEffectType == m_BackRune.Data.RuneEffectType);
		}
		/// <summary>
		/// 解放
		/// </summary>
		public override void OnDestroy()
		{
			if (m_Data != null)
			{
				m_Data.releaseThumbAtlas();
			}
			// The sprite's atlas reference is cleared after the release.
			m_IconSprite.atlas = null;
			base.OnDestroy();
		}
		/// <summary>
		/// ルーン装着演出のエフェクトの終わり
		/// </summary>
		public void OnEffectEnd()
		{
		}
		#endregion
	}
}
