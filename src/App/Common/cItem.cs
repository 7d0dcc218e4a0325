/*
 * Holds one owned or granted item as a category, an ID and a count, and resolves everything else
 * on demand from the master data held by cGameManager's ParamManager. The category selects which
 * lookup is used: the typed accessors return one record type or null, while Price, Name, Flavor,
 * Flag, Rare and ItemData switch over many categories. Serial packs category and ID into one uint
 * and unpacks it again. Only the Count setter clamps the amount, and its limit depends on the
 * category, so the category has to be set before Count. The == operator matches on category and
 * ID, while Equals and GetHashCode keep reference identity.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	[System.Serializable]
	public class cItem {
		// データの本体:シリアル値は上位がカテゴリ、下位20ビットが固有ID
		// カテゴリ
		private eItemCategory	m_Category;
		// 固有ID
		private uint			m_ID;
		/// <summary>
		/// Amount held. The constructors and consume write this field directly, so only assignments
		/// through Count are clamped.
		/// </summary>
		private int				m_Count;

		/// <summary>
		/// Limit applied by the Count setter to every category except Event and PlayerLife. It is
		/// static and writable, so changing it affects all instances.
		/// </summary>
		public static int		CountMax = 999;
		public static int		EventItemCountMax = 99999999;// イベントアイテムはカンスト値を変更

		/// <summary>
		/// The category sits above bit 20 and the ID fills the low 20 bits. For example, category
		/// value 3 with ID 5 gives (3 &lt;&lt; 20) | 5 = 3145733. The getter does not mask the ID,
		/// so IDs must stay below 0x100000 or they overlap the category bits.
		/// </summary>
		public	uint	Serial{
			get{ return (uint)m_Category << 20 | m_ID;}
			set{
				// Inverse of the getter: 3145733 >> 20 gives category 3, and 3145733 & 0xFFFFF
				// gives ID 5. Count is not touched.
				m_Category	= (eItemCategory)( value >> 20 );
				m_ID		= value & 0x000FFFFF;
			}
		}
		
		public	eItemCategory	Category{
			get{ return m_Category;}
			set{ m_Category = value;}
		}
		
		// ID
		public	uint	ID{
			get{ return m_ID;}
			set{ m_ID = value;}
		}

		// 個数
		public	int		Count{
			get{ return m_Count;}
			// Only an upper bound is enforced, so negative values are stored as given. With
			// CountMax at 999, assigning 1500 to a Material item stores 999. The PlayerLife limit
			// is read from ApLimit at the moment of assignment, so a later change to that limit
			// does not re-clamp stored counts.
			set{
				int Max = CountMax;
				if( m_Category == eItemCategory.Event ){
					Max = EventItemCountMax;
				}else if( m_Category == eItemCategory.PlayerLife ){
					Max = cGameManager.GetInstance().ParamManager.ApLimit;
				}
				m_Count = ( value >= Max ) ? Max : value;
			}
		}

		/// <summary>
		/// Percentage of Price paid out by SellPrice. It is static and shared by all items.
		/// </summary>
		public	static	int		SaleRate = 20;

		// 個数を減らす（アイテムを消費する時に使用する）
		public	bool consume(){
			if(0 < m_Count  ){
				m_Count--;
				return true;
			}
			return false;
		}

		/// <summary>
		/// For numerical categories (see checkNumerical), the id argument is taken as the amount
		/// and the ID is fixed at 1. For example, cItem(Money, 500) gives ID 1 and Count 500. Other
		/// categories get the given ID and a count of 1. The count is written directly, so no limit
		/// applies, and ids above int.MaxValue wrap when cast.
		/// </summary>
		public	cItem(eItemCategory category , uint id ){
			m_Category = category;
			if( checkNumerical(category) ){
				m_ID = 1;
				m_Count = (int)id;
			}else{
				m_ID = id;
				m_Count = 1;
			}
		}

		/// <summary>
		/// Stores all three values as given, without the numerical-category handling or the Count
		/// clamp.
		/// </summary>
		public	cItem(eItemCategory category , uint id , int count ){
			m_Category	= category;
			m_ID		= id;
			m_Count		= count;
		}

		/// <summary>
		/// Builds the item from a network parameter. The category is cast to the enum and the count
		/// to int, with no clamping.
		/// </summary>
		public	cItem( Samurai.Network.cItemParam param ){
			m_Category		= (eItemCategory)param.Category;
			m_ID			= param.ID;
			m_Count			= (int)param.Count;
		}
		
		// 強化系アイテム
		public cBoostItemData BoostItem{get{
			if( m_Category == eItemCategory.Boost ) return cGameManager.GetInstance().ParamManager.getBoostItemData((eBoostItem)m_ID);
			return null;
		}}

		// 変身アイテム
		public cMobileItemData MobileItem{get{
			if( m_Category == eItemCategory.Mobile ) return cGameManager.GetInstance().ParamManager.getMobileItemData((eMobileItem)m_ID);
			return null;
		}}
		// 装備アイテム
		public cEquipItemData EquipItem{get{
			if( m_Category == eItemCategory.Equip ) return cGameManager.GetInstance().ParamManager.getEquipItemData((eEquipItem)m_ID);
			return null;
		}}
		// 素材アイテム
		public cMaterialItemData MaterialItem{get{
			if( m_Category == eItemCategory.Material ) return cGameManager.GetInstance().ParamManager.getMaterialItemData((eMaterialItem)m_ID);
			return null;
		}}
		public cItemPackItemData ItemPackItem{get{
			// Item packs are looked up by the raw uint ID, with no enum cast.
			if( m_Category == eItemCategory.ItemPack ) return cGameManager.GetInstance().ParamManager.getItemPackItemData(m_ID);
			return null;
		}}
		
		// さむらい専用パーツ( 歴史上の人物 )
		public	cSamuraiPartsData	SamuraiParts{ get{
			if( m_Category == eItemCategory.Parts ) return cGameManager.GetInstance().ParamManager.getSamuraiPartsData((eSamuraiParts)m_ID);
			return null;
		} }
		
		// チケット
		public	cGachaTicketData	TicketItem{ get{
			if( m_Category == eItemCategory.Ticket ) return cGameManager.GetInstance().ParamManager.getGachaTicketData((eGachaTicket)m_ID);
			return null;
		} }
		
		// イベントアイテムマスタデータ
		public	cEventItemData	EventItem{ get{
			if( m_Category == eItemCategory.Event ) return cGameManager.GetInstance().ParamManager.getEventItemData( (eEventItem)m_ID );
			return null;
		} }
		
		// カジノアイテムマスタデータ
		public	cCasinoItemData	CasinoItem{ get{
			if( m_Category == eItemCategory.Casino ) return cGameManager.GetInstance().ParamManager.getCasinoItemData((eCasinoItem)m_ID);
			return null;
		} }
		
		public	cMarkItemData	MarkItem{ get{
			if( m_Category == eItemCategory.Mark ) return cGameManager.GetInstance().ParamManager.getMarkItemData((eMarkItem)m_ID);
			return null;
		} }

		// 育成素材マスタデータ
		public	cWeaponProgressItemData WeaponProgressItem{ get{
			if( m_Category == eItemCategory.WeaponProgress ) return cGameManager.GetInstance().ParamManager.getWeaponProgressItemData((eWeaponProgressItem)m_ID);
			return null;
		} }

		public	cWeaponData	WeaponData{ get{
			if( m_Category == eItemCategory.Weapon ) return cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)m_ID); return null;
		} }

		public	cSamuraiData SamuraiData{ get{
			if( m_Category == eItemCategory.Samurai ) return cGameManager.GetInstance().ParamManager.getSamuraiData((eSamurai)m_ID); return null;
		} }

		public	cSkipTicketData SkipTicket{ get{
			if( m_Category == eItemCategory.SkipTicket ) return cGameManager.GetInstance().ParamManager.getSkipTicketData((eSkipTicket)m_ID); return null;
		} }



		public cKunoichiSkinItemData KunoichiSkinItem{get{
			if( m_Category == eItemCategory.KunoichiSkin ) return cGameManager.GetInstance().ParamManager.getKunoichiSkinItemData((eKunoichiSkinItem)m_ID);
			return null;
		}}



		public cRuneData RuneItemData{get{
			// Runes are looked up by the ID cast to int.
			if( m_Category == eItemCategory.Rune ) return cGameManager.GetInstance().ParamManager.getRuneData((int)m_ID);
			return null;
		}}

		// value取得系
		// アイテム価格取得プロパティ
		public int Price{get{
			cGameParamManager li = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
				case eItemCategory.Mobile:
					return li.getMobileItemData((eMobileItem)m_ID).Price;
				case eItemCategory.Equip:
					return li.getEquipItemData((eEquipItem)m_ID).Price;
				case eItemCategory.Material:
					return li.getMaterialItemData((eMaterialItem)m_ID).Price;
				case eItemCategory.ItemPack:
					return li.getItemPackItemData(m_ID).Price;
				case eItemCategory.WeaponProgress:
					return li.getWeaponProgressItemData((eWeaponProgressItem)m_ID).Price;
				case eItemCategory.Weapon:
					return li.getWeaponData((eWeapon)m_ID).Price;
				case eItemCategory.SkipTicket:
					return li.getSkipTicketData((eSkipTicket)m_ID).Price;
				case eItemCategory.KunoichiSkin:
					return li.getKunoichiSkinItemData((eKunoichiSkinItem)m_ID).Price;
				default:
					break;
			}
			return 0;
		}}
		
		// アイテム名文字列取得プロパティ
		public string Name{get{
			cGameParamManager li = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
				case eItemCategory.Mobile:				return li.getMobileItemData((eMobileItem)m_ID).Name;
				case eItemCategory.Equip:				return li.getEquipItemData((eEquipItem)m_ID).Name;
				case eItemCategory.Material:			return li.getMaterialItemData((eMaterialItem)m_ID).Name;
				case eItemCategory.WeaponProgress:		return li.getWeaponProgressItemData((eWeaponProgressItem)m_ID).Name;
				case eItemCategory.Boost:				return li.getBoostItemData((eBoostItem)m_ID).Name;
				case eItemCategory.Parts:				return li.getSamuraiPartsData((eSamuraiParts)m_ID).Name;
				case eItemCategory.Ticket:				return li.getGachaTicketData((eGachaTicket)m_ID).Name;
				case eItemCategory.Casino:				return li.getCasinoItemData( (eCasinoItem)m_ID ).Name;
				case eItemCategory.Event:				return li.getEventItemData((eEventItem)m_ID).Name;
				case eItemCategory.Kunoichi:			return li.getKunoichiData((eKunoichi)m_ID).Name;
				case eItemCategory.Samurai:				return li.getSamuraiData((eSamurai)m_ID).Name;
				case eItemCategory.Weapon:				return li.getWeaponData((eWeapon)m_ID).Name;
				case eItemCategory.SkipTicket:			return li.getSkipTicketData((eSkipTicket)m_ID).Name;
				case eItemCategory.ItemPack:			return li.getItemPackItemData(m_ID).Name;
				case eItemCategory.Rune:				return li.getRuneData((int)m_ID).Name;
				case eItemCategory.Money:				return Text.Get("CommonItmCate11");
				case eItemCategory.Gem:					return Text.Get("CommonItmCate14");
				case eItemCategory.Point:				return Text.Get("CommonItmCate15");
				case eItemCategory.MultiContinue:		return Text.Get("CommonItmCate17");
				case eItemCategory.PlayerExp:			return Text.Get("CommonItmCate19");
				case eItemCategory.Medal:				return Text.Get("CommonItmCate20");
				case eItemCategory.Key:					return li.getKeyItemData((eKeyItem)m_ID).Name;
				case eItemCategory.PlayerLife:			return Text.Get("CommonItmCate22");
				case eItemCategory.BattleCure:			return li.getBattleCureItemData( (eBattleCure)m_ID ).Name;
				case eItemCategory.KunoichiSkin:		return li.getKunoichiSkinItemData((eKunoichiSkinItem)m_ID).Name;
				case eItemCategory.SoulCoin:			return Text.Get("CommonItmCate29");
				case eItemCategory.SkillCoin:			return Text.Get("CommonItmCate30");
			}
			return string.Empty;
		}}

		// アイテム注釈文字列取得プロパティ
		public string Flavor{get{
			cGameParamManager li = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
				case eItemCategory.Mobile:				return li.getMobileItemData((eMobileItem)m_ID).Flavor;
				case eItemCategory.Boost:				return li.getBoostItemData((eBoostItem)m_ID).Flavor;
				case eItemCategory.Kunoichi:			return li.getKunoichiData((eKunoichi)m_ID).Flavor;
				case eItemCategory.Samurai:				return li.getSamuraiData((eSamurai)m_ID).Flavor;
				case eItemCategory.Event:				return li.getEventItemData((eEventItem)m_ID).Flavor;
				case eItemCategory.ItemPack:			return li.getItemPackItemData(m_ID).Flavor;
				case eItemCategory.SkipTicket:			return li.getSkipTicketData((eSkipTicket)m_ID).Flavor;
				case eItemCategory.Weapon:				return li.getWeaponData((eWeapon)m_ID).Flavor;
				case eItemCategory.Material:			return li.getMaterialItemData((eMaterialItem)m_ID).Flavor;
				case eItemCategory.WeaponProgress:		return li.getWeaponProgressItemData((eWeaponProgressItem)m_ID).Flavor;
				case eItemCategory.Parts:				return li.getSamuraiPartsData((eSamuraiParts)m_ID).Flavor;
				case eItemCategory.Ticket:				return li.getGachaTicketData((eGachaTicket)m_ID).Flavor;
				case eItemCategory.Equip:				return li.getEquipItemData((eEquipItem)m_ID).Flavor;
				case eItemCategory.BattleCure:			return li.getBattleCureItemData( (eBattleCure)m_ID ).Flavor;
				case eItemCategory.KunoichiSkin:		return li.getKunoichiSkinItemData((eKunoichiSkinItem)m_ID).Flavor;
				case eItemCategory.Rune:				return li.getRuneData((int)m_ID).Flavor;
				default:
					UnityEngine.Debug.Assert(false,"アイテム注釈文字列取得抜け:"+m_Category.ToString());
					break;
			}
			return string.Empty;
		}}
		
		// アイテムフラグ値取得プロパティ(強化持ち込みシステムで使用)
		public uint Flag{get{
			cGameParamManager li = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
				case eItemCategory.Mobile:			return li.getMobileItemData(			(eMobileItem)m_ID).Flag;
				case eItemCategory.Equip:			return li.getEquipItemData(				(eEquipItem)m_ID).Flag;
				case eItemCategory.Material:		return li.getMaterialItemData(			(eMaterialItem)m_ID).Flag;
				case eItemCategory.WeaponProgress:	return li.getWeaponProgressItemData(	(eWeaponProgressItem)m_ID).Flag;
				case eItemCategory.Parts:			return li.getSamuraiPartsData(			(eSamuraiParts)m_ID).Flag;
				case eItemCategory.Boost:			return li.getBoostItemData(				(eBoostItem)m_ID).Flag;
				default:
					UnityEngine.Debug.Assert(false , "アイテムフラグ取得非対応:"+m_Category );
					break;
			}
			return 0;
		}}
		
		// アイテムレアリティ値取得取得プロパティ
		public eRare Rare{get{
			cGameParamManager li = cGameManager.GetInstance().ParamManager;
			switch( m_Category ){
				case eItemCategory.Mobile:			return li.getMobileItemData((eMobileItem)m_ID).Rare;
				case eItemCategory.Equip:			return li.getEquipItemData((eEquipItem)m_ID).Rare;
				case eItemCategory.Material:		return li.getMaterialItemData((eMaterialItem)m_ID).Rare;
				case eItemCategory.WeaponProgress:	return li.getWeaponProgressItemData((eWeaponProgressItem)m_ID).Rare;
				case eItemCategory.Parts:			return li.getSamuraiPartsData((eSamuraiParts)m_ID).Rare;
				case eItemCategory.Boost:			return li.getBoostItemData((eBoostItem)m_ID).Rare;
				case eItemCategory.Ticket:			return li.getGachaTicketData((eGachaTicket)m_ID).Rare;
				case eItemCategory.SkipTicket:		return li.getSkipTicketData((eSkipTicket)m_ID).Rare;
				case eItemCategory.Event:			return li.getEventItemData((eEventItem)m_ID).Rare;;
				case eItemCategory.Samurai:			return li.getSamuraiData((eSamurai)m_ID).Rare;
				case eItemCategory.Weapon:			return li.getWeaponData((eWeapon)m_ID).Rare;
				default:
					break;
			}
			return eRare.Level1;
		}}

		// 変身可能数を取得する
		public int MobileMax{get{
			if( m_Category == eItemCategory.Mobile ){
				cGameParamManager li = cGameManager.GetInstance().ParamManager;
				return li.getMobileItemData((eMobileItem)m_ID).MobileMax;
				
			}else if( m_Category == eItemCategory.Boost ){
				return 1;
			}
			return 0;
		}}

		/// <summary>
		/// True only for the Parts category.
		/// </summary>
		public bool IsSoul{get{
			if( m_Category == eItemCategory.Parts ){
				return true;
			}
			return false;
		}}

		/// <summary>
		/// Only Mobile, Material and Equip items can be sold. SellPrice returns 0 for everything
		/// else.
		/// </summary>
		public bool IsSalable{get{
			switch( m_Category ){
				case eItemCategory.Mobile:
				case eItemCategory.Material:
				case eItemCategory.Equip:
					return true;
			}
			return false;
		}}

		/// <summary>
		/// Computed as the ceiling of SaleRate × Price / 100 in float. With SaleRate 20, a price of
		/// 55 gives exactly 11, and a price of 53 gives 10.6, which rounds up to 11.
		/// </summary>
		public int	SellPrice{ get{
			if(IsSalable){
				return (int)System.Math.Ceiling( (float)SaleRate * Price / 100f );
			}
			return 0;
		} }
		
		/// <summary>
		/// SamuraiParts is null for non-Parts items, and that value is still passed to
		/// getSamuraiPartsChangeData before the category check. The rate is returned only when the
		/// item is Parts and change data was found; otherwise the result is 0.
		/// </summary>
		public int	ChangePartsPrice{ get{
			cSamuraiPartsData partsData = SamuraiParts;
			cSamuraiPartsChangeRate partsChangeRate = cGameManager.GetInstance().ParamManager.getSamuraiPartsChangeData(partsData);
			if( m_Category == eItemCategory.Parts && partsChangeRate != null ){
				return partsChangeRate.ChangeRate;
			}
			return 0;
		} }
		
		
		
		/// <summary>
		/// Lists the categories where the count is the meaningful value rather than which record is
		/// held. The two-argument constructor relies on this list to treat its id argument as an
		/// amount.
		/// </summary>
		public	static	bool	checkNumerical( eItemCategory cate ){
			switch( cate ){
				// カウントを増減させるマスターアイテム記述(ドリルはカテゴリ。パッケ品は別。)
				case eItemCategory.Money:			// ゲーム内のマネー
				case eItemCategory.Gem:				// ゲーム内の宝石
				case eItemCategory.Point:
				case eItemCategory.MultiContinue:	// 復活アイテム
				case eItemCategory.Enemy:			// 敵
				case eItemCategory.PlayerExp:		// プレイヤー経験値
				case eItemCategory.Medal:			// メダル
				case eItemCategory.PlayerLife:		// プレイヤーAP
				case eItemCategory.SoulCoin:	// ソウルコイン
				case eItemCategory.SkillCoin:	// スキル用コイン
					return true;
				default:
					return false;
			}
		}
		
		/// <summary>
		/// True for Weapon, Samurai, Kunoichi, Rune and KunoichiSkin. All other categories return
		/// false.
		/// </summary>
		public	static	bool	checkUnique( eItemCategory cate ){
			switch( cate ){
				// ユニック管理するマスターアイテム記述
				case eItemCategory.Weapon:			// 武具
				case eItemCategory.Samurai:
				case eItemCategory.Kunoichi:
				case eItemCategory.Rune:			// 呪石
				case eItemCategory.KunoichiSkin:
					return true;
				default:
					return false;
			}
		}


		// 個数を表示するアイテムか
		public bool	IsCountable{ get{
			switch( Category ){
				case eItemCategory.Kunoichi:
				case eItemCategory.Rune:
				case eItemCategory.KunoichiSkin:
					return false;
				case eItemCategory.Samurai:
					return ( cGameManager.GetInstance().ParamManager.getSamuraiData( (eSamurai)m_ID ).FeedType != eFeedType.None );
				case eItemCategory.Weapon:
				{
					// 武具の場合は素材属性を持つ場合のみ個数を表示する
					return ( cGameManager.GetInstance().ParamManager.getWeaponData( (eWeapon)m_ID ).IsMaterial );
				}
				default:
					return true;
			}
		} }






		/// <summary>
		/// Delegates to object.Equals, which compares references, so two separate instances with
		/// the same category and ID are not Equal even though == reports them equal. Hash-based
		/// collections therefore key by instance.
		/// </summary>
		public override bool Equals (object obj){
			return base.Equals (obj);
		}
	
		public override int GetHashCode (){
			return base.GetHashCode ();
		}

		/// <summary>
		/// Returns the master record as the shared iItemData interface. Amount-style categories
		/// (Money, Gem, Point, MultiContinue, PlayerExp, Medal, PlayerLife, SoulCoin, SkillCoin)
		/// return one fixed record regardless of ID. Mark goes through MarkItem. Unlisted
		/// categories such as Enemy assert and return null.
		/// </summary>
		public iItemData ItemData{ get{
			switch( m_Category ){
				case eItemCategory.Boost:
					return cGameManager.GetInstance().ParamManager.getBoostItemData((eBoostItem)m_ID);
				case eItemCategory.Mobile:
					return cGameManager.GetInstance().ParamManager.getMobileItemData((eMobileItem)m_ID);
				case eItemCategory.Equip:
					return cGameManager.GetInstance().ParamManager.getEquipItemData((eEquipItem)m_ID);
				case eItemCategory.Material:
					return cGameManager.GetInstance().ParamManager.getMaterialItemData((eMaterialItem)m_ID);
				case eItemCategory.Parts:
					return cGameManager.GetInstance().ParamManager.getSamuraiPartsData((eSamuraiParts)m_ID);
				case eItemCategory.Ticket:
					return cGameManager.GetInstance().ParamManager.getGachaTicketData((eGachaTicket)m_ID);
				case eItemCategory.SkipTicket:
					return cGameManager.GetInstance().ParamManager.getSkipTicketData( (eSkipTicket)m_ID );
				case eItemCategory.Event:
					return cGameManager.GetInstance().ParamManager.getEventItemData( (eEventItem)m_ID );
				case eItemCategory.Casino:
					return cGameManager.GetInstance().ParamManager.getCasinoItemData( (eCasinoItem)m_ID );
				case eItemCategory.WeaponProgress:
					return cGameManager.GetInstance().ParamManager.getWeaponProgressItemData( (eWeaponProgressItem)m_ID );
				case eItemCategory.Weapon:
					return cGameManager.GetInstance().ParamManager.getWeaponData( (eWeapon)m_ID );
				case eItemCategory.Money:
					return cGameManager.GetInstance().ParamManager.getMoneyItemData();
				case eItemCategory.Gem:
					return cGameManager.GetInstance().ParamManager.getGemItemData();
				case eItemCategory.Point:
					return cGameManager.GetInstance().ParamManager.getPointItemData();
				case eItemCategory.MultiContinue:
					return cGameManager.GetInstance().ParamManager.getMultiContinueItemData();
				case eItemCategory.PlayerExp:
					return cGameManager.GetInstance().ParamManager.getPlayerExpItemData();
				case eItemCategory.Medal:
					return cGameManager.GetInstance().ParamManager.getMedalItemData();
				case eItemCategory.Key:
					return cGameManager.GetInstance().ParamManager.getKeyItemData( (eKeyItem)m_ID );
				case eItemCategory.PlayerLife:
					return cGameManager.GetInstance().ParamManager.getPlayerLifeItemData();
				case eItemCategory.Mark:
					return MarkItem;
				case eItemCategory.ItemPack:
					return cGameManager.GetInstance().ParamManager.getItemPackItemData(m_ID);
				case eItemCategory.KunoichiSkin:
					return cGameManager.GetInstance().ParamManager.getKunoichiSkinItemData( (eKunoichiSkinItem)m_ID );
				case eItemCategory.Rune:
					return cGameManager.GetInstance().ParamManager.getRuneData( (int)m_ID );
				case eItemCategory.SoulCoin:
					return cGameManager.GetInstance().ParamManager.getSoulCoinItemData();
				case eItemCategory.SkillCoin:
					return cGameManager.GetInstance().ParamManager.getSkillCoinItemData();
				default:
					UnityEngine.Debug.Assert( false , "アイテムボックスをインスタンス化できません:"+m_Category);
					break;
			}
			return null;
		} }
		
		/// <summary>
		/// The reference check comes first and makes two nulls equal. The casts to System.Object
		/// are needed so the null tests do not call this operator again. Count is ignored, so
		/// cItem(Material, 7, 3) == cItem(Material, 7, 10) is true.
		/// </summary>
		public static bool operator == (cItem a , cItem b){ 
			if( object.ReferenceEquals( a , b ) ) return true;
			if( (System.Object)a == null || (System.Object)b == null ) return false;
			return ( a.Category == b.Category && a.ID == b.ID );
		}
		
		/// <summary>
		/// Defined as the exact negation of ==, so it has the same null handling and also ignores
		/// Count.
		/// </summary>
		public static bool operator != (cItem c1, cItem c2){ 
			return !( c1 == c2 );
		}
	}
}
