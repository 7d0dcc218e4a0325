/*
 * Holds one shop product and fills it from a binary record. loadPurchaseShopData reads a
 * real-money product, loadGemShopData a gem-priced product and loadMoneyShopData a game-money
 * product, each reading fields in a fixed order from the same cBinaryReader. Item builds a cItem
 * from the category and item ID when both are set, and Price and rename derive the total price and
 * the display texts from that item. loadProductID reads both platform product IDs and keeps the
 * one for the running platform.
 */
namespace Samurai.App.Common
{
    /// <summary>購入ショップアイテムデータ抽象クラス</summary>
    public class cShopItemData
    {
        /// <summary>ＩＤ</summary>
        private int m_ID;
        /// <summary>ナマエ</summary>
        private string m_Name;
        /// <summary>テキスト</summary>
        private string m_Text;
        /// <summary>オープンフラグ</summary>
        private bool m_OpenFlag;
        /// <summary>キャンペーンフラグ</summary>
        private bool m_CampaignFlag;
        //// <summary>商品名・商品詳細変更</summary>
        private bool m_Rename;
        
        // 商品カテゴリー
        private ePurchaseCategory m_PurchaseCategory;

        /// <summary>アイテムカテゴリ</summary>
        private eItemCategory m_ItemCategory;
        /// <summary>アイテムID</summary>
        private uint m_ItemID;
        /// <summary>個数</summary>
        private int m_Unit;
        /// <summary>個数(ボーナス)</summary>
        private int m_ExtraUnit;
        /// <summary>制限数(0は無制限)</summary>
        private int m_Limit;
        /// <summary>制限数(0はなし)</summary>
        private int m_BonusLimit;
        /// <summary>実金</summary>
        private int m_RealMoneyCost;
        /// <summary>賢者の水晶</summary>
        private int m_GemCost;
        /// <summary>ゲームマネー</summary>
        private int m_GameMoneyCost;
        //// <summary>プロダクトID (iOSとAndroidで含まれる値が違う)</summary>
        private string m_ProductID;
        
        /// <summary>名称</summary>
        public string Name
        {
            get{return m_Name;}
			set{m_Name = value;}
        }
        /// <summary>説明テキスト</summary>
        public string Text
        {
            get{return m_Text;}
			set{m_Text = value;}
        }        
        /// <summary>ＩＤ</summary>
        public int ID
        {
            get{return m_ID;}
        }
        /// <summary>？</summary>
        public bool isOpened
        {
            get{return m_OpenFlag;}
			set{m_OpenFlag = value;}
        }
        /// <summary>？</summary>
        public bool isCampaign
        {
            get{return m_CampaignFlag;}
        }
        /// <summary>? POPUPで表示される？？</summary>
        public ePurchaseCategory PurchaseCategory
        {
            get{return m_PurchaseCategory;}
			set{m_PurchaseCategory = value;}
        }  
        /// <summary>アイテムカテゴリ</summary>
        public eItemCategory ItemCategory
        {
            get{return m_ItemCategory;}
            set{m_ItemCategory = value;}
        }
        /// <summary>アイテムＩＤ</summary>
        public uint ItemID
        {
            get{return m_ItemID;}
            set{m_ItemID = value;}
        }
        /// <summary></summary>
        public cItem Item
        {
            get
            {
                // No item is built when the category is None or the ID is 0. A new cItem is
                // created on each access.
                if( m_ItemCategory == eItemCategory.None ){return null;}
                if( m_ItemID == 0 ){return null;}
                return new cItem( m_ItemCategory , m_ItemID );
            }
        }     
          
        /// <summary>個数で記載されているアイテム数</summary>
        public int Unit
        {
            get{return m_Unit;}
            set{m_Unit = value;}
        }
        /// <summary>個数で記載されているアイテム数(プレゼント)</summary>
        public int ExtraUnit
        {
            get{return m_ExtraUnit;}
            set{m_ExtraUnit = value;}
        }
        /// <summary>購入制度値</summary>
        public int Limit
        {
            get{return m_Limit;}
            set{m_Limit = value;}
        }
        /// <summary>リアルマネーの代金</summary>
        public int RealMoneyCost
        {
            get{return m_RealMoneyCost;}
            set{m_RealMoneyCost = value;}
        }
        /// <summary>賢者の水晶消費量</summary>
        public int GemCost
        {
            get{return m_GemCost;}
            set{m_GemCost = value;}
        }       
        /// <summary>ゲームマネー</summary>
        public int GameMoneyCost
        {
            get{return m_GameMoneyCost;}
            set{m_GameMoneyCost = value;}
        }
        /// <summary>購入制限数(ボーナス用)</summary>
        public int BonusLimit
        {
            get{return m_BonusLimit;}
			set{m_BonusLimit = value;}
        }

		/// <summary>商品名・商品詳細変更</summary>
		public bool needsRename
		{
			// This is true after loadMoneyShopData, or when the gem record's rename field is
			// nonzero. loadPurchaseShopData leaves it as it was.
			get{return m_Rename;}
		}

        /// <summary>ゲームマネー</summary>
        public int Price
        {
            get
            {
                cItem myItem = Item;
                // The price is the item's unit price times the unit count; for example, a price of
                // 100 with m_Unit 3 gives 300. It is 0 when Item is null.
                int result = (myItem != null) ? myItem.Price * m_Unit : 0;
                myItem = null;
                return result;
            }
        }        
        /// <summary>商品詳細</summary>
        public string Description { get ; set; }
        /// <summary>商品画像名</summary>
        public string SpriteName { get ; set; }
        /// <summary>キャンペーンテキスト</summary>
        public string CampaignText { get ; set; }
        /// <summary>商品ソート決定用の優先度</summary>
        public uint Priority { get ; set; }


        /// <summary>実金ショップから商品を読み込む</summary>
        public void loadPurchaseShopData( ePurchaseShopItem id, cBinaryReader reader )
        {
			// ＩＤ取得
			m_ID = (int)id;
            
            // フラグ取得
            short flag = reader.getShort();
            
            // オープンフラグ取得
            m_OpenFlag = (flag & ( 0x1 << 0 )) != 0;
            
            // キャンペーンフラグ取得
            m_CampaignFlag = (flag & ( 0x1 << 1 )) != 0;

            // 商品カテゴリ取得
            m_PurchaseCategory = (ePurchaseCategory)reader.getUShort();
            
            // 取扱数取得
            m_Unit = reader.getShort();
            // Fields are read in the record's fixed order: flags, purchase category, unit, extra
            // unit, real-money cost and then the two product IDs. In the flags, bit 0 is the open
            // flag and bit 1 the campaign flag, so a value of 3 sets both and 2 sets only the
            // campaign flag. Reading out of order would misalign every field that follows.
            m_ExtraUnit = reader.getShort();

			// 実金の値段を取得
			m_RealMoneyCost = reader.getInt();
           
        	// プロダクトID取得
        	loadProductID( reader );

            // 商品名・商品説明取得
            if( m_ID > 0 )
            {
                // Positive IDs get an empty name and text here; ID 0 keeps whatever name and text
                // the object already had.
                m_Name = string.Empty;
                m_Text = string.Empty;
            }
		}
		
	    /// <summary>賢者の水晶ショップから商品を読み込む</summary>
	    public void loadGemShopData( eGemShopItem id, cBinaryReader reader  )
	    {
			// ＩＤ取得
			m_ID = (int)id;
            
            // フラグ取得
            short flag = reader.getShort();
            
            // オープンフラグ取得
            m_OpenFlag = (flag & ( 0x1 << 0 )) != 0;
            
            // キャンペーンフラグ取得
            m_CampaignFlag = (flag & ( 0x1 << 1 )) != 0;

            // アイテムカテゴリ取得
            m_ItemCategory = (eItemCategory)reader.getUShort();
            
            // アイテムＩＤ取得
            m_ItemID = reader.getUShort();
            // Gem records hold flags, item category, item ID, unit, limit, gem cost, the rename
            // field and one trailing short, in that order. A stored 0xffff becomes 0, so Item
            // returns null for this product.
            if (m_ItemID == 0xffff) { m_ItemID = 0; }
            
            // 取扱数取得
            m_Unit = reader.getShort();
            if( m_ItemCategory == eItemCategory.Money )
            {
                // For the Money category the stored count is scaled by 10000, so 5 becomes 50000.
                // The scaled value is what Unit, Price and the name prefix use.
                m_Unit *= 10000;
            }
            
            // 制限数取得
            m_Limit = reader.getShort();
            
            // 賢者の水晶の値段を取得
            m_GemCost = reader.getUShort();
            
            // 名称表示変更するか
            m_Rename = ( reader.getShort() != 0 );
            
            // フォーマット警告統一のため、読み取り
			reader.getShort();
			
            // 商品名・商品説明取得
            if( m_ID > 0 )
            {
                // Text keys are built from the enum member's name in 'G' format; for example, a
                // member named X gives 'HomeGemShopItemNameX' and 'HomeGemShopItemTextX'. Money
                // products prefix the scaled count, so 50000 gives '50000' followed by the
                // looked-up text.
                if( m_ItemCategory == eItemCategory.Money )
                {
                    m_Name = m_Unit.ToString() + Samurai.App.Text.Get( string.Format( "HomeGemShopItemName{0}", id.ToString("G") ) );
                }
                else
                {
                    m_Name = Samurai.App.Text.Get( string.Format( "HomeGemShopItemName{0}", id.ToString("G") ) );
                }
                m_Text = Samurai.App.Text.Get( string.Format( "HomeGemShopItemText{0}", id.ToString("G") ) );
            }
	    }

		/// <summary>ゲームマネーショップから商品を読み込む</summary>
	    public void loadMoneyShopData( eMoneyShopItem id, cBinaryReader reader )
	    {
			// ＩＤ取得
			m_ID = (int)id;
            
            // フラグ取得
            short flag = reader.getShort();
            
            // オープンフラグ取得
            m_OpenFlag = (flag & ( 0x1 << 0 )) != 0;
            
            // キャンペーンフラグ取得
            m_CampaignFlag = (flag & ( 0x1 << 1 )) != 0;

            // アイテムカテゴリ取得
            m_ItemCategory = (eItemCategory)reader.getUShort();
            
            // アイテムＩＤ取得
            m_ItemID = reader.getUShort();
            // Money records share the gem layout up to the limit, then hold the game-money cost
            // and a trailing short, with no rename field. A stored 0xffff item ID becomes 0 here
            // too.
            if (m_ItemID == 0xffff) { m_ItemID = 0; }
            
            // 取扱数取得
            m_Unit = reader.getShort();
            
            // 制限数取得
            m_Limit = reader.getShort();
            
            // ゲームマネーの値段を取得
            m_GameMoneyCost = reader.getUShort();
            
            // フォーマット警告統一のため、読み取り
			reader.getShort();
			
            // 名称表示変更
            m_Rename = true;
            // Money products always take their name and description from the item; when Item is
            // null, name and text stay as they were.
            rename();
		}

        /// <summary>
        /// 名称を変更する
        /// </summary>
        public void rename()
        {
            cItem item = Item;
            // Without an item (category None or item ID 0) the texts are left unchanged.
            if( item == null ){ return; }
            
            m_Name = item.Name;
            m_Text = item.Flavor;
        }
        
        
        /// <summary>プロダクトID</summary>
        public string ProductID
        {
            get { return m_ProductID; }
        }
        /// <summary>プロダクトＩＤを読み込む</summary>
        public void loadProductID( cBinaryReader reader )
        {
            // プロダクトＩＤを読み込む
            if( UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer )
            {
                // Each record holds two product ID strings: the first is kept on iOS and the
                // second on Android. Both are always read, so the reader ends at the same position
                // on every platform. Platforms other than those two keep the first string.
                m_ProductID = reader.getString();
                reader.getString();
            }
            else if( UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android )
            {
                reader.getString();
                m_ProductID = reader.getString();
            }
            else
            {
                m_ProductID = reader.getString();
                reader.getString();
            }
        }
    }
}
