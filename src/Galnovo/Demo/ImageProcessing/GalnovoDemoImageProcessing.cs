/*
 * Loads thumbnail atlases for game data picked by a category and a numeric ID, and later releases
 * them together. Callers set PM, Category and ID through write-only properties, then call
 * GetThumbnailAtlas. It looks up the data object in the parameter manager, records it in one of
 * three lists by data type, starts its atlas load and returns a Wait that pairs the load with the
 * atlas getter. PurgeThumbAtlas walks those lists, releases each recorded entry and empties them,
 * so each lookup since the last purge is released once.
 */
using Samurai.App;
using Samurai.App.Common;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 画像処理のデモ
/// </summary>
namespace Galnovo.Demo.ImageProcessing
{
	public class GalnovoDemoImageProcessing {

		/// <summary>
		/// Must be set before GetThumbnailAtlas reaches any case other than None, Mark or
		/// MultiContinue, because every other case calls into it.
		/// </summary>
		private cGameParamManager m_PM;

		private UIAtlas Atlas;

		private eItemCategory m_Category;
		/// <summary>
		/// Cast to the enum of the selected category, so the same number names a different entry in
		/// each category; Money, Gem and Point ignore it.
		/// </summary>
		private int m_ID;

		/// <summary>
		/// Holds only the most recent item lookup; purging relies on the lists, not on this field.
		/// </summary>
		private iItemData ItemData;

		private cSamuraiData SamuraiData;
		private cKunoichiData KunoichiData;

		/// <summary>
		/// Entries build up with every lookup, including repeats of the same ID, until
		/// PurgeThumbAtlas clears them.
		/// </summary>
		private List<cSamuraiData> SamuraiDataList = new List<cSamuraiData>();
		private List<cKunoichiData>	KunoichiDataList = new List<cKunoichiData>();
		private List<iItemData> ItemDataList = new List<iItemData>();


		public cGameParamManager PM {
			set {
				m_PM = value;
			}
		}

		public eItemCategory Category {
			set {
				m_Category = value;
			}
		}

		public int ID {
			set {
				m_ID = value;
			}
		}

		/// <summary>
		/// Returns null for None, Mark, MultiContinue and any category without a case, so callers
		/// must check before waiting. Each found object is added to its list before its load is
		/// started.
		/// </summary>
		public Wait<UIAtlas> GetThumbnailAtlas()
		{
			switch(m_Category)
			{
			case eItemCategory.None:
				break;
			case eItemCategory.Boost:
				ItemData = m_PM.getBoostItemData( (eBoostItem)m_ID );

				ItemDataList.Add(ItemData);

				// The getter is bound to this call's data, so a later call that replaces the field
				// does not change what this wait returns.
				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Mobile:
				ItemData = m_PM.getMobileItemData( (eMobileItem)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Equip:
				ItemData = m_PM.getEquipItemData( (eEquipItem)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Material:
				ItemData = m_PM.getMaterialItemData( (eMaterialItem)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Parts:
				ItemData = m_PM.getSamuraiPartsData( (eSamuraiParts)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Ticket:
				ItemData = m_PM.getGachaTicketData( (eGachaTicket)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.SkipTicket:
				ItemData = m_PM.getSkipTicketData( (eSkipTicket)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Event:
				ItemData = m_PM.getEventItemData( (eEventItem)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Casino:
				ItemData = m_PM.getCasinoItemData( (eCasinoItem)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Mark:
				// Mark only logs a warning and falls through to the null return.
				Debug.LogWarning(" error:eItemCategory.Markに対応していません");
				break;
			case eItemCategory.Weapon:
				ItemData = m_PM.getWeaponData( (eWeapon)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Money:
				ItemData = m_PM.getMoneyItemData( );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			// Samurai and Kunoichi use their own data types and lists rather than iItemData, so
			// they are released in their own loops.
			case eItemCategory.Samurai:
				SamuraiData = m_PM.getSamuraiData( (eSamurai)m_ID );

				SamuraiDataList.Add(SamuraiData);

				return new Wait<UIAtlas>( SamuraiData.loadThumbAtlas(), SamuraiData.getThumbAtlas);
			case eItemCategory.Kunoichi:
				KunoichiData = m_PM.getKunoichiData( (eKunoichi)m_ID );

				KunoichiDataList.Add(KunoichiData);

				return new Wait<UIAtlas>( KunoichiData.loadThumbAtlas(), KunoichiData.getThumbAtlas);
			case eItemCategory.Gem:
				ItemData = m_PM.getGemItemData( );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.Point:
				ItemData = m_PM.getPointItemData( );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.WeaponProgress:
				ItemData = m_PM.getWeaponProgressItemData( (eWeaponProgressItem)m_ID );

				ItemDataList.Add(ItemData);

				return new Wait<UIAtlas>( ItemData.loadThumbAtlas(), ItemData.getThumbAtlas);
			case eItemCategory.MultiContinue:
				Debug.LogWarning(" error:マルチプレイコンティニューアイテムデータのの取得に対応していません");
				break;
			}

			return null;
		}

		/// <summary>
		/// Releases all samurai entries, then kunoichi, then items, clearing each list after its
		/// loop; a second call with no new lookups only logs zero counts.
		/// </summary>
		public void PurgeThumbAtlas()
		{
			Debug.Log( "PurgeData START:SamuraiDataList.Count:"+SamuraiDataList.Count+" KunoichiDataList.Count:"+KunoichiDataList.Count+" ItemDataList.Count:"+ItemDataList.Count );

			foreach( cSamuraiData data in SamuraiDataList )
			{
				data.releaseThumbAtlas();
			}
			SamuraiDataList.Clear();


			foreach( cKunoichiData data in KunoichiDataList)
			{
				data.releaseThumbAtlas();
			}
			KunoichiDataList.Clear();

			foreach( iItemData data in ItemDataList)
			{
				data.releaseThumbAtlas();
			}
			ItemDataList.Clear();

			Debug.Log( "PurgeData END:SamuraiDataList.Count:"+SamuraiDataList.Count+" KunoichiDataList.Count:"+KunoichiDataList.Count+" ItemDataList.Count:"+ItemDataList.Count );

		}
	}
}
