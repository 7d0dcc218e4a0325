/*
 * Builds catalog lists of samurai, weapons, items, enemies and quests from the game parameter
 * tables, then hands them to screens as arrays or as the lists themselves. The constructor creates
 * one empty cCatalogList per category. Init must finish as a coroutine before any getter is used:
 * it waits for cCatalogList.InitBook, takes the parameter manager, fills each list and then calls
 * SortAndCheckOpen on it. The array getters copy entries out by list position and return null for
 * an empty list. The story helpers find the variation list whose first quest has a given Story
 * number, then count or collect its parts and stages.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	namespace Catalog
	{
		/// <summary>
		/// カタログ管理
		/// </summary>
		public class cCatalogUtil
		{
			/// <summary>
			/// Parameter manager taken from cGameManager inside Init; it stays null until Init has
			/// run.
			/// </summary>
			cGameParamManager m_PM= null;
			cCatalogList m_SamuraiList = null;
			cCatalogList m_WeaponList = null;
			cCatalogList m_KunoichiWeaponList = null;
			/// <summary>
			/// Five item lists chosen by the filter argument of getItem and getItemList: 0 holds
			/// material items, 1 mobile, 2 equip, 3 parts, and 4 boost plus weapon progress items.
			/// </summary>
			cCatalogList m_ItemList0 = null;
			cCatalogList m_ItemList1 = null;
			cCatalogList m_ItemList2 = null;
			cCatalogList m_ItemList3 = null;
			cCatalogList m_ItemList4 = null;
			cCatalogList m_EnemyList = null;
			cCatalogList m_StoryQuestList = null;
			cCatalogList m_CharaQuestList = null;
			cCatalogList m_EventQuestList = null;
			/// <summary>
			/// Creates the lists with their catalog types only; they get no entries until Init
			/// runs.
			/// </summary>
			public cCatalogUtil()
			{
				m_SamuraiList = new cCatalogList(eCatalogType.Samurai);
				m_WeaponList = new cCatalogList(eCatalogType.Weapon);
				m_KunoichiWeaponList = new cCatalogList(eCatalogType.KunoichiWeapon);
				m_ItemList0 = new cCatalogList(eCatalogType.Item);
				m_ItemList1 = new cCatalogList(eCatalogType.Item);
				m_ItemList2 = new cCatalogList(eCatalogType.Item);
				m_ItemList3 = new cCatalogList(eCatalogType.Item);
				m_ItemList4 = new cCatalogList(eCatalogType.Item);
				m_EnemyList = new cCatalogList(eCatalogType.Enemy);
				m_StoryQuestList = new cCatalogList(eCatalogType.StoryQuest);
				m_CharaQuestList = new cCatalogList(eCatalogType.CharaQuest);
				m_EventQuestList = new cCatalogList(eCatalogType.EventQuest);
				return;
			}
			/// <summary>
			/// Waits for the shared catalog book before it reads any table, so the lists are filled
			/// only after InitBook completes.
			/// </summary>
			public IEnumerator Init()
			{
				yield return cGameManager.StartCoroutine(cCatalogList.InitBook());
				cGameManager GM = cGameManager.GetInstance();
				m_PM = GM.ParamManager;
				// The table loops start at 1, so enum value 0 is never added. Null rows and rows
				// with SortNo 0 are skipped, and a samurai also needs a DeckCost of at least 1.
				for(int i=1;i<cSamuraiData.Count;i++)
				{
					eSamurai sam = (eSamurai)i;
					cSamuraiData dat = m_PM.getSamuraiData(sam);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					if( dat.DeckCost < 1 ) continue;
					m_SamuraiList.Add(dat);
				}
				m_SamuraiList.SortAndCheckOpen();
				for(int i=1;i<cWeaponData.Count;i++)
				{
					eWeapon weapon = (eWeapon)i;
					cWeaponData dat = m_PM.getWeaponData(weapon);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					// Weapons are split by character type: No002 goes to the weapon list and No001
					// to the kunoichi weapon list, and a weapon of any other type goes into
					// neither.
					if( dat.CharacterType==eCharacterType.No002 )m_WeaponList.Add(dat);
					if( dat.CharacterType==eCharacterType.No001 )m_KunoichiWeaponList.Add(dat);
				}
				m_WeaponList.SortAndCheckOpen();
				m_KunoichiWeaponList.SortAndCheckOpen();
				for(int i=1;i<cBoostItemData.Count;i++)
				{
					cBoostItemData dat = m_PM.getBoostItemData((eBoostItem)i);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					// Each item row is wrapped as a cItem with its category, table index and count
					// 1, so the item lists hold cItem objects rather than table rows.
					cItem item = new cItem(eItemCategory.Boost, (uint)i, 1);
					m_ItemList4.Add(item);
				}
				for(int i=1;i<cMobileItemData.Count;i++)
				{
					cMobileItemData dat = m_PM.getMobileItemData((eMobileItem)i);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					cItem item = new cItem(eItemCategory.Mobile, (uint)i, 1);
					m_ItemList1.Add(item);
				}
				for(int i=1;i<cEquipItemData.Count;i++)
				{
					cEquipItemData dat = m_PM.getEquipItemData((eEquipItem)i);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					cItem item = new cItem(eItemCategory.Equip, (uint)i, 1);
					m_ItemList2.Add(item);
				}
				for(int i=1;i<cMaterialItemData.Count;i++)
				{
					cMaterialItemData dat = m_PM.getMaterialItemData((eMaterialItem)i);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					cItem item = new cItem(eItemCategory.Material, (uint)i, 1);
					m_ItemList0.Add(item);
				}
				for(int i=1;i<cSamuraiPartsData.Count;i++)
				{
					cSamuraiPartsData dat = m_PM.getSamuraiPartsData((eSamuraiParts)i);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					cItem item = new cItem(eItemCategory.Parts, (uint)i, 1);
					m_ItemList3.Add(item);
				}
				for(int i=1;i<cWeaponProgressItemData.Count;i++)
				{
					cWeaponProgressItemData dat = m_PM.getWeaponProgressItemData((eWeaponProgressItem)i);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					cItem item = new cItem(eItemCategory.WeaponProgress, (uint)i, 1);
					// Weapon progress items go into the same list as boost items, so filter 4
					// shows both kinds together in one sorted list.
					m_ItemList4.Add(item);
				}
				// Each item list is sorted only after every loop that feeds it has run, so list 4
				// holds both boost and progress items before its sort.
				m_ItemList0.SortAndCheckOpen();
				m_ItemList1.SortAndCheckOpen();
				m_ItemList2.SortAndCheckOpen();
				m_ItemList3.SortAndCheckOpen();
				m_ItemList4.SortAndCheckOpen();
				for(int i=1;i<cEnemyData.Count;i++)
				{
					cEnemyData dat = m_PM.getEnemyData((eEnemy)i);
					if( dat == null ) continue;
					if( dat.SortNo == 0 ) continue;
					m_EnemyList.Add(dat);
				}
				m_EnemyList.SortAndCheckOpen();
				// Quest ids start at 0, unlike the tables above. A quest is listed only when it is
				// enabled and checkQuestDemoSequence accepts its id.
				for(int i=0;i<m_PM.QuestTable.QuestMax;i++)
				{
					cQuestInfomation info = m_PM.QuestTable.get(i);
					if( ! info.isEnable ) continue;
					if( ! m_PM.checkQuestDemoSequence(i) ) continue;
					cCatalogList catalog = null;
					switch( info.Genre )
					{
						case eQuestGenre.Scenario:
						catalog = m_StoryQuestList;
						break;
						case eQuestGenre.Chara:
						catalog = m_CharaQuestList;
						break;
						case eQuestGenre.Multi:
						case eQuestGenre.Key:
						// Multi, Key and any genre not named here all go to the event list.
						default:
						catalog = m_EventQuestList;
						break;
					}
					if( catalog == null ) continue;
					catalog.Add( info );
				}
				m_StoryQuestList.SortAndCheckOpen();
				m_CharaQuestList.SortAndCheckOpen();
				m_EventQuestList.SortAndCheckOpen();
				
			}
			// サムライ
			public int SamuraiMaxVariation { get { return m_SamuraiList.CountMaxVariation; } }
			/// <summary>
			/// CountMaxList is the number of list positions the array getters walk.
			/// </summary>
			public int SamuraiMaxList { get { return m_SamuraiList.CountMaxList; } }
			public int SamuraiOpenCount { get { return m_SamuraiList.CountOpen; } }
			/// <summary>
			/// Fills one slot per list position with get(i, false), storing whatever it returns;
			/// returns null rather than an empty array when the list has no positions.
			/// </summary>
			public cSamuraiData[] getSamurai()
			{
				cSamuraiData[] cat = null;
				int max = m_SamuraiList.CountMaxList;
				if(max == 0) return null;
				cat = new cSamuraiData[max];
				for(int i=0;i<max;i++){
					cat[i] = m_SamuraiList.get<cSamuraiData>(i, false);
				}
				return cat;
			}
			public cCatalogVariationList getSamuraiVariation(int idx)
			{
				return m_SamuraiList.getVariationList(idx);
			}
			// 武器
			public int WeaponMaxVariation { get { return m_WeaponList.CountMaxVariation; } }
			public int WeaponMaxList { get { return m_WeaponList.CountMaxList; } }
			public int WeaponOpenCount { get { return m_WeaponList.CountOpen; } }
			public cWeaponData[] getWeapon()
			{
				cWeaponData[] cat = null;
				int max = m_WeaponList.CountMaxList;
				if(max == 0) return null;
				cat = new cWeaponData[max];
				for(int i=0;i<max;i++){
					cat[i] = m_WeaponList.get<cWeaponData>(i, false);
				}
				return cat;
			}
			public cCatalogVariationList getWeaponVariation(int idx)
			{
				return m_WeaponList.getVariationList(idx);
			}
			// くのいち武器
			public int KunoichiWeaponMaxVariation { get { return m_KunoichiWeaponList.CountMaxVariation; } }
			public int KunoichiiWeaponMaxList { get { return m_KunoichiWeaponList.CountMaxList; } }
			public int KunoichiWeaponOpenCount { get { return m_KunoichiWeaponList.CountOpen; } }
			public cWeaponData[] getKunoichiWeapon()
			{
				cWeaponData[] cat = null;
				int max = m_KunoichiWeaponList.CountMaxList;
				if(max == 0) return null;
				cat = new cWeaponData[max];
				for(int i=0;i<max;i++){
					cat[i] = m_KunoichiWeaponList.get<cWeaponData>(i, false);
				}
				return cat;
			}
			public cCatalogVariationList getKunoichiWeaponVariation(int idx)
			{
				return m_KunoichiWeaponList.getVariationList(idx);
			}
			// アイテム
			public cItem[] getItem(int filter)
			{
				cCatalogList catalog;
				switch( filter )
				{
					case 0:
					catalog = m_ItemList0;
					break;
					case 1:
					catalog = m_ItemList1;
					break;
					case 2:
					catalog = m_ItemList2;
					break;
					case 3:
					catalog = m_ItemList3;
					break;
					default:
					catalog = m_ItemList4;
					break;
				}
				cItem[] cat = null;
				int max = catalog.CountMaxList;
				if(max == 0) return null;
				cat = new cItem[max];
				for(int i=0;i<max;i++){
					cat[i] = catalog.get<cItem>(i, false);
				}
				return cat;
			}
			// 敵
			public int EnemyMaxVariation { get { return m_EnemyList.CountMaxVariation; } }
			public int EnemyMaxList { get { return m_EnemyList.CountMaxList; } }
			public int EnemyOpenCount { get { return m_EnemyList.CountOpen; } }
			public cEnemyData[] getEnemy()
			{
				cEnemyData[] cat = null;
				int max = m_EnemyList.CountMaxList;
				if(max == 0) return null;
				cat = new cEnemyData[max];
				for(int i=0;i<max;i++){
					cat[i] = m_EnemyList.get<cEnemyData>(i, false);
				}
				return cat;
			}
			public cCatalogVariationList getEnemyVariation(int idx)
			{
				return m_EnemyList.getVariationList(idx);
			}
			// ストーリー
			public int StoryMaxVariation { get { return m_StoryQuestList.CountMaxVariation; } }
			public int StoryMaxList { get { return m_StoryQuestList.CountMaxList; } }
			public int StoryOpenCount { get { return m_StoryQuestList.CountOpen; } }
			public cQuestInfomation[] getStory()
			{
				cQuestInfomation[] cat = null;
				int max = m_StoryQuestList.CountMaxList;
				if(max == 0) return null;
				cat = new cQuestInfomation[max];
				for(int i=0;i<max;i++){
					cat[i] = m_StoryQuestList.get<cQuestInfomation>(i, false);
				}
				return cat;
			}
			public cCatalogVariationList getStoryVariation(int idx)
			{
				return m_StoryQuestList.getVariationList(idx);
			}
			// キャラクエスト
			public int CharaMaxVariation { get { return m_CharaQuestList.CountMaxVariation; } }
			public int CharaMaxList { get { return m_CharaQuestList.CountMaxList; } }
			public int CharaOpenCount { get { return m_CharaQuestList.CountOpen; } }
			public cQuestInfomation[] getChara()
			{
				cQuestInfomation[] cat = null;
				int max = m_CharaQuestList.CountMaxList;
				if(max == 0) return null;
				cat = new cQuestInfomation[max];
				for(int i=0;i<max;i++){
					cat[i] = m_CharaQuestList.get<cQuestInfomation>(i, false);
				}
				return cat;
			}
			public cCatalogVariationList getCharaVariation(int idx)
			{
				return m_CharaQuestList.getVariationList(idx);
			}
			// イベント
			public int EventMax { get { return m_EventQuestList.CountMaxList; } }
			public int EventOpenCount { get { return m_EventQuestList.CountOpen; } }
			public cQuestInfomation[] getEvent()
			{
				cQuestInfomation[] cat = null;
				int max = m_EventQuestList.CountMaxList;
				if(max == 0) return null;
				cat = new cQuestInfomation[max];
				for(int i=0;i<max;i++){
					cat[i] = m_EventQuestList.get<cQuestInfomation>(i, false);
				}
				return cat;
			}
			/// <summary>
			/// Walks the event list in order and returns every entry of the first variation list
			/// whose first quest has the given Story, keeping each entry's position. Returns null
			/// when the list is empty or no story matches.
			/// </summary>
			public cQuestInfomation[] getEventStage(int story)
			{
				cQuestInfomation[] cat = null;
				int max = m_EventQuestList.CountMaxList;
				if(max == 0) return null;
				for(int i=0;i<max;i++){
					cCatalogVariationList l = m_EventQuestList.getVariationList(i);
					if( l == null ) continue;
					cQuestInfomation info = l.get<cQuestInfomation>(0);
					if( info.Story == story ){
						int diff = l.Count;
						cat = new cQuestInfomation[diff];
						for(int j=0;j<diff;j++){
							cQuestInfomation q = l.get<cQuestInfomation>(j);
							// A null entry leaves its slot null instead of shifting later entries
							// down.
							if( q == null ) continue;
							cat[j] = q;
						}
						break;
					}
				}
				return cat;
			}

			public cCatalogList SamuraiList
			{
				get { return m_SamuraiList; }
			}
			public cCatalogList WeaponList
			{
				get { return m_WeaponList; }
			}
			public cCatalogList KunoichiWeaponList
			{
				get { return m_KunoichiWeaponList; }
			}
			public cCatalogList getItemList(int filter)
			{
				cCatalogList catalog;
				switch( filter )
				{
					case 0:
					catalog = m_ItemList0;
					break;
					case 1:
					catalog = m_ItemList1;
					break;
					case 2:
					catalog = m_ItemList2;
					break;
					case 3:
					catalog = m_ItemList3;
					break;
					default:
					catalog = m_ItemList4;
					break;
				}
				return catalog;
			}
			public cCatalogList EnemyList
			{
				get { return m_EnemyList; }
			}

			public cCatalogList StoryQuestList
			{
				get { return m_StoryQuestList; }
			}
			public cCatalogList CharaQuestList
			{
				get { return m_CharaQuestList; }
			}
			public cCatalogList EventQuestList
			{
				get { return m_EventQuestList; }
			}

			/// キャタログの内容とスライダーショーが一致しないので注意
			public int getStoryOpenCount()
			{
				int max = m_StoryQuestList.CountOpen;
				return max;
			}
			public int getStoryMax()
			{
				int max = m_StoryQuestList.CountMaxList;
				return max;
			}
			/// <summary>
			/// The array has CountOpen slots, but the loop walks every list position and packs the
			/// non-null entries in order. For example, 10 positions with 7 non-null entries and an
			/// open count of 7 give a full 7-slot array, so the non-null entries must not outnumber
			/// the open count.
			/// </summary>
			public cQuestInfomation[] getStoryList()
			{
				int max = getStoryOpenCount();
				int maxList = getStoryMax();
				cQuestInfomation[] questList = null;
				if( max == 0 ) return null;
				questList = new cQuestInfomation[max];
				int n = 0;
				for(int i=0;i<maxList;i++){
					cQuestInfomation q = m_StoryQuestList.get<cQuestInfomation>(i, false);
					if( q == null ) continue;
					questList[n++] = q;
				}
				return questList;
			}
			/// <summary>
			/// Counts runs of equal Part values in the story's variation list, not distinct values:
			/// parts 1,1,2,2,3 give 3, and 1,2,1 also give 3. Starting last at -1 makes the first
			/// non-null entry always count. Returns 0 when no story matches.
			/// </summary>
			public int getPartOpenCount(int story)
			{
				int max = getStoryMax();
				int count = 0;
				cCatalogVariationList list = null;
				for(int i=0;i<max;i++){
					cCatalogVariationList l = m_StoryQuestList.getVariationList(i);
					if( l == null ) continue;
					cQuestInfomation q = l.get<cQuestInfomation>(0);
					if( q == null ) continue;
					if( q.Story == story ){
						list = l;
						break;
					}
				}
				if( list == null ) return 0;
				max = list.Count;
				int last = -1;
				for(int i=0;i<max;i++){
					cQuestInfomation q = list.get<cQuestInfomation>(i);
					if( q == null ) continue;
					if( q.Part!=last ){
						count++;
						last = q.Part;
					}
				}
				return count;
			}
			/// <summary>
			/// Counts only the first run of the given part: after one match, the next different
			/// part ends the scan. So parts 1,1,2,2,1 with part 1 give 2.
			/// </summary>
			public int getStageOpenCount(int story, int part)
			{
				int max = getStoryMax();
				cCatalogVariationList list = null;
				for(int i=0;i<max;i++){
					cCatalogVariationList l = m_StoryQuestList.getVariationList(i);
					if( l == null ) continue;
					cQuestInfomation q = l.get<cQuestInfomation>(0);
					if( q == null ) continue;
					if( q.Story == story ){
						list = l;
						break;
					}
				}
				if( list == null ) return 0;
				max = list.Count;
				int count = 0;
				for(int i=0;i<max;i++){
					cQuestInfomation q = list.get<cQuestInfomation>(i);
					if( q == null ) continue;
					if( q.Part==part ){
						count++;
					}else if( count>0 ){
						break;
					}
				}
				return count;
			}
			/// <summary>
			/// Returns the first quest of each Part run in list order, in an array sized by
			/// getPartOpenCount. For example, parts 1,1,2,3,3 give the quests at positions 0, 2 and
			/// 3. The loop stops once maxPart entries are stored.
			/// </summary>
			public cQuestInfomation[] getPartList(int story)
			{
				int max = getStoryMax();
				int maxPart = getPartOpenCount(story);
				if( maxPart==0 ) return null;
				cQuestInfomation[] partList = new cQuestInfomation[maxPart];
				cCatalogVariationList list = null;
				for(int i=0;i<max;i++){
					cCatalogVariationList l = m_StoryQuestList.getVariationList(i);
					if( l == null ) continue;
					cQuestInfomation q = l.get<cQuestInfomation>(0);
					if( q == null ) continue;
					if( q.Story == story ){
						list = l;
						break;
					}
				}
				if( list == null ) return null;
				max = list.Count;
				int last = -1;
				int n = 0;
				for(int i=0;i<max;i++){
					cQuestInfomation q = list.get<cQuestInfomation>(i);
					if( q == null ) continue;
					if( q.Part != last ){
						partList[n++] = q;
						last = q.Part;
						if( n == maxPart )break;
					}
				}
				return partList;
			}
			/// <summary>
			/// The array is sized by getStageOpenCount and filled in list order with the entries
			/// whose Part equals part. Returns null when that count is zero or no story matches.
			/// </summary>
			public cQuestInfomation[] getStageList(int story, int part)
			{
				int max = getStoryMax();
				int maxStage = getStageOpenCount(story, part);
				cCatalogVariationList list = null;
				if( maxStage==0 ) return null;
				cQuestInfomation[] stageList = new cQuestInfomation[maxStage];
				for(int i=0;i<max;i++){
					cCatalogVariationList l = m_StoryQuestList.getVariationList(i);
					if( l == null ) continue;
					cQuestInfomation q = l.get<cQuestInfomation>(0);
					if( q == null ) continue;
					if( q.Story == story ){
						list = l;
						break;
					}
				}
				if( list == null ) return null;
				int n = 0;
				max = list.Count;
				for(int i=0;i<max;i++){
					cQuestInfomation q = list.get<cQuestInfomation>(i);
					if( q == null ) continue;
					if( q.Part == part ){
						stageList[n++] = q;
					}
				}
				return stageList;
			}
		}
	}
}
