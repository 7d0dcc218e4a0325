using System;
using System.Collections;
using Samurai.Network;

namespace Samurai.App.Common
{

#if BUILD_TYPE_DEBUG
#pragma warning disable 168
#endif

	public class cManagementData
	{

		public cManagementData()
		{
			m_ModuleRelease = new cModuleRelease[64];
			m_PurchaseShopItemData = new cShopItemData[19];
			m_GemShopItemData = new cShopItemData[17];
			m_MoneyShopItemData = new cShopItemData[17];
            m_RareWeaponGemCost = new short[8];
			m_GemCost = new cGemCost[64];
		}

		public cCampaignData getCampaignData(int id)
        {

            if(id >= 0 && id < m_CampaignData.Length)
            {
                return m_CampaignData[id];
            }

            return null;
		}

        //管理データのイベントキャンペーンはイベクエの開催期間、イベクエで必要なアイテム、タグ情報の管理に必要。
        //開催されているイベントキャンペーンを取得する。
        public cCampaignData getOpenCampaignData(eCampaignType type)
        {
            foreach (cCampaignData data in m_CampaignData)
            {
                if (data.Type == type && data.InService)
                {
                    return data;
                }
            }
            return null;
        }

        public cCampaignData[] getOpenCampaignDataAll(eCampaignType type)
        {
            ArrayList list = new ArrayList();
            foreach (cCampaignData data in m_CampaignData)
            {
                if (data.Type == type && data.InService)
                {
                    list.Add( data );
                }
            }
            return (cCampaignData[])list.ToArray(typeof(cCampaignData));
        }

        public bool checkEndCampaign(uint[] idList)
        {
            foreach (uint id in idList)
            {
                cCampaignData data = getCampaignData((int)id);
                if (data != null && !data.InService)
                {
                    return true;
                }
            }
            return false;
        }

        //キャンペーンリスト（イベクエ）の初期化
        public void CloseEventCampaignList(bool apIntimacyCampaign = false)
        {
            foreach (cCampaignData data in m_CampaignData)
            {
                switch (data.Type)
                {
                    case eCampaignType.No015:  //イベクエ
                    case eCampaignType.No016:  //過去イベクエ
                    case eCampaignType.No007: //便り特別クエおまけ
                        {
                            data.IsOpen = false;
                        }
                        break;
					case eCampaignType.No023: //AP効率大UP
                    case eCampaignType.No024: //絆効率大UP
                        {
                			if( apIntimacyCampaign == true )
                			{
                                data.IsOpen = false;
                			}
                        }
                		break;
                }
            }
        }

        public uint[] SpecialBonusEnableList
        {
            get { return m_SpecialBonusEnableList; }
            set { m_SpecialBonusEnableList = value; }
        }

        public void updatePurchaseShopItem(cShopPurchaseParam[] list)
        {
            {
                foreach (cShopItemData data in m_PurchaseShopItemData)
                {
                    data.isOpened = false;
                    data.BonusLimit = 0;
                }
            }

            foreach (cShopPurchaseParam param in list)
            {
                int index = (int)param.ID;

                if (index < 0 || index >= m_PurchaseShopItemData.Length)
                    continue;
                m_PurchaseShopItemData[index].PurchaseCategory = (ePurchaseCategory)param.Category;
                m_PurchaseShopItemData[index].Unit = (int)param.Number;
                m_PurchaseShopItemData[index].ExtraUnit = (int)param.Addition;
                m_PurchaseShopItemData[index].isOpened = true;
                m_PurchaseShopItemData[index].RealMoneyCost = (int)param.Price;
                m_PurchaseShopItemData[index].BonusLimit = (int)param.Bonus;
                m_PurchaseShopItemData[index].Description = param.Description;
                m_PurchaseShopItemData[index].CampaignText = param.CampaignText;
                m_PurchaseShopItemData[index].SpriteName = param.SpriteName;
                m_PurchaseShopItemData[index].Priority = param.Priority;
            }

        }

        public void updateGemShopItem(cShopItemParam[] list)
        {
            {
                foreach (cShopItemData data in m_GemShopItemData)
                {
                    data.isOpened = false;
                    data.BonusLimit = 0;
                }
            }
            foreach (cShopItemParam param in list)
            {
                int index = (int)param.ID;

                m_GemShopItemData[index].ItemCategory = (eItemCategory)param.ItemCategory;
                m_GemShopItemData[index].ItemID = param.ItemID;
                m_GemShopItemData[index].Unit = (int)param.Unit;
                m_GemShopItemData[index].Limit = param.Count;
                m_GemShopItemData[index].isOpened = true;

                // 探索石消費ショップの設定.
                m_GemShopItemData[index].GemCost = param.Price;

                if (m_GemShopItemData[index].needsRename == true)
                {
                    m_GemShopItemData[index].rename();
                }

                
            }
           
        }

        public void updateMoneyShopItem(cShopItemParam[] list)
        {
            {
                foreach (cShopItemData data in m_MoneyShopItemData)
                {
                    data.isOpened = false;
                    data.BonusLimit = 0;
                }
            }
            foreach (cShopItemParam param in list)
            {
                int index = (int)param.ID;

                m_MoneyShopItemData[index].ItemCategory = (eItemCategory)param.ItemCategory;
                m_MoneyShopItemData[index].ItemID = param.ItemID;
                m_MoneyShopItemData[index].Unit = (int)param.Unit;
                m_MoneyShopItemData[index].Limit = param.Count;
                m_MoneyShopItemData[index].isOpened = true;

                // お金消費ショップの設定.
                m_MoneyShopItemData[index].GameMoneyCost = param.Price;

                m_MoneyShopItemData[index].rename();
            }

        }

        private int getRareWeaponGemCost(cShopItemParam param)
        {
            cWeaponData data = cGameManager.GetInstance().ParamManager.getWeaponData((eWeapon)param.ItemID);

            return m_RareWeaponGemCost[(int)data.Rare];
        }


        public cShopItemData getPurchaseShopItemData(ePurchaseShopItem id)
        {
            return m_PurchaseShopItemData[(int)id];
        }
        public ArrayList getPurchaseShopItemOpened()
        {
            ArrayList al = new ArrayList();
            for (ePurchaseShopItem i = 0; (int)i < 19; ++i)
            {
                cShopItemData data = getPurchaseShopItemData(i);
                if (data.isOpened == true)
                {
                    if (data.PurchaseCategory == ePurchaseCategory.SpecialBonus)
                    {
                        if (m_SpecialBonusEnableList != null && m_SpecialBonusEnableList.Length > 0)
                        {
                            continue;
                        }
                    }
                    al.Add(i);
                }
            }
            return al;
        }

        public int getTemporaryGemCount(string productid)
        {
            for(ePurchaseShopItem i=ePurchaseShopItem.None;(int)i<19;++i)
            {
                cShopItemData data = getPurchaseShopItemData(i);
                if(data.ProductID == productid)
                {
					if(data.isOpened == false)
					{
						return 0;
					}


                    if (data.PurchaseCategory != ePurchaseCategory.SpecialBonus)
                    {
                        return 0;
                    }

                    return data.Unit;
                }
            }
            return 0;
        }


        public cShopItemData getGemShopItemData(eGemShopItem id)
        {
            return m_GemShopItemData[(int)id];
        }

        public cShopItemData getMoneyShopItemData(eMoneyShopItem id)
        {
            return m_MoneyShopItemData[(int)id];
        }

        public void decPurchaseShopItemCount(ePurchaseShopItem id)
        {
            if (m_PurchaseShopItemData[(int)id].Limit > 0)
            {
                --m_PurchaseShopItemData[(int)id].Limit;
            }

        }
        public void decGemShopItemCount(eGemShopItem id)
        {

            if (m_GemShopItemData[(int)id].Limit > 0)
            {
                --m_GemShopItemData[(int)id].Limit;
            }
        }

        public void decMoneyShopItemCount(eMoneyShopItem id)
        {
            if (m_MoneyShopItemData[(int)id].Limit > 0)
            {
                --m_MoneyShopItemData[(int)id].Limit;
            }
        }

        public bool checkModuleRelease(eModuleRelease id)
        {
             if (id >= eModuleRelease.No001 && id < eModuleRelease.Max)
             {
                 return m_ModuleRelease[(int)id].InService;
             }
             else
            {
                return false;
            }
        }

        //探索石の消費数を返す
        public ushort getGemCost(string label)
        {
            int index = Array.FindIndex(m_GemCost, x => x.Label == label);
            if ( index >= 0 )
            {
                return m_GemCost[index].Cost;
            }
            return 0;
        }

        #region データアップデート

        public void load(cBinaryReader reader)
        {

            for (int i = 0; i < 19; i++)
            {
                m_PurchaseShopItemData[i] = new cShopItemData();
                m_PurchaseShopItemData[i].loadPurchaseShopData((ePurchaseShopItem)i, reader);
            }

            for (int i = 0; i < 17; i++)
            {
                m_GemShopItemData[i] = new cShopItemData();
                m_GemShopItemData[i].loadGemShopData((eGemShopItem)i, reader);
            }

            for (int i = 0; i < 17; i++)
            {
                m_MoneyShopItemData[i] = new cShopItemData();
                m_MoneyShopItemData[i].loadMoneyShopData((eMoneyShopItem)i, reader);
            }


            for (int i = 0; i < 8; i++)
            {
                m_RareWeaponGemCost[i] = reader.getShort();
            }

           
            for (int i = 0; i < 64; i++)
            {
                m_ModuleRelease[i] = new cModuleRelease();
                m_ModuleRelease[i].load((eModuleRelease)i, reader);
            }

            for (int i = 0; i < 64; i++)
            {
                m_GemCost[i] = new cGemCost();
                m_GemCost[i].load((eGemCost)i, reader);
            }

        }


        public void loadCampaign(cBinaryReader reader)
        {
            int count = reader.getInt();
            m_CampaignData = new cCampaignData[count];
            for (int i = 0; i < count; i++)
            {
                m_CampaignData[i] = new cCampaignData();
                m_CampaignData[i].load(i, reader);
            }

        }

        public int CampaignMax
        {
            get { return m_CampaignData.Length; }
        }

        #endregion

        public delegate bool dCampaignDataProc( cCampaignData data );

        public cCampaignData checkOpenCampaignData( eCampaignType type, dCampaignDataProc proc ) {
			foreach( cCampaignData data in m_CampaignData ) {
				if(data.Type == type && data.InService == true) {
					if( proc != null && proc(data) == true ) {
						return data;
					}
				}
			}
			return null;
		}

        public bool checkOpenCampaignData(eCampaignType type)
        {
            foreach (cCampaignData data in m_CampaignData)
            {
                if (data.Type == type && data.InService == true)
                {
                    return true;
                }
            }
            return false;
        }

        #region キャンペーン告知

        private const int CampaignInfomationUpdateMinute = 30;               //キャンペーン告知の更新間隔（分）
        private const int CampaignInfomationUpdateMinuteQuestUI = 10;   //クエスト画面でのキャンペーン告知の更新間隔（分）
        public ArrayList CampaignInfomation { get { return m_CampaignInfomation; } }


        private class cCampaignInfomationComparer : IComparer
        {
            public cCampaignInfomationComparer()
            {
            }

            public int Compare(object x, object y)
            {
                return (((cCampaignInfomation)x).Priority - ((cCampaignInfomation)y).Priority);
            }
        }

        public void UpdateCampaignInfomation(cCampaignParam[] param, cTime synctime)
        {
            //キャンペーン告知データの作成
            ArrayList list = new ArrayList();
            foreach (cCampaignParam p in param)
            {
                if (string.IsNullOrEmpty(p.Banner) == true)
                {
                    continue;
                }

                list.Add(new cCampaignInfomation(p));
            }

            //プライオリティ順にソート
            list.Sort(new cCampaignInfomationComparer());

            m_CampaignInfomation = list;
            m_CampaignInfomationSyncTime = new cTime(synctime);
        }

        public bool CheckUpdateCampaignInfomation( bool questUI = false)
        {
            if (m_CampaignInfomationSyncTime != null)
            {
                cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
                TimeSpan diff = m_CampaignInfomationSyncTime.diff(server.Time);

                int time = questUI ? CampaignInfomationUpdateMinuteQuestUI : CampaignInfomationUpdateMinute;

                if (diff.TotalMinutes < time)
                {
                    return false;
                }
            }

            return true;
        }

        //キャンペーンイベント開催情報
        public void UpdateEventQuest(cEventQuestParam[] param)
        {
            //誰得処理かもしれないけど、後々の修正を楽にするために配列毎に独立させます。

            if (param == null)
            {
                return;
            }

            CloseEventCampaignList();

            foreach (cEventQuestParam p in param)
            {

                cCampaignData data = getCampaignData(p.ID);
                if (data == null)
                {
                    continue;
                }

                data.IsOpen = p.Publish;
                data.StartTime = new cTime(p.StartTime);
                data.EndTime = new cTime(p.EndTime);

                switch (data.Type)
                {
                    case eCampaignType.No015:	//イベクエ
                        {
                            int id = data.getParam(0);
                            updateEventBanneryQuery(id, p.QueryParam, data.ID);
                            if (p.Priority > 0)
                            {
                                updateQuestPriority(id, p.Priority);
                            }
                        }
                        break;
                    case eCampaignType.No016:	//過去イベクエ
                        {
                            int id = data.getParam(2);
                            updateEventBanneryQuery(id, p.QueryParam , data.ID);
                            if (p.Priority > 0)
                            {
                                updateQuestPriority(id, p.Priority);
                            }
                        }
                        break;
                    case eCampaignType.No017:	//すごろくイベクエorスペシャルイベクエ
                        {
                            int id = data.getParam(0);
                            updateEventBanneryQuery(id, p.QueryParam, data.ID );
                            if (p.Priority > 0)
                            {
                                updateQuestPriority(id, p.Priority);
                            }
                        }
                        break;
                }

            }

        }

        //キャンペーンイベント開催情報
        public void UpdateEventQuest(cCampaignParam[] param)
        {
            //誰得処理かもしれないけど、後々の修正を楽にするために配列毎に独立させます。

            if (param == null)
            {
                return;
            }

			CloseEventCampaignList(true);

            foreach (cCampaignParam p in param)
            {

                cCampaignData data = getCampaignData(p.ID);
                if (data == null)
                {
                    continue;
                }

                data.IsOpen = true;
                data.StartTime = new cTime(p.StartTime);
                data.EndTime = new cTime(p.EndTime);
                data.updateParam(p.Params);
            }

        }


        private void updateQuestPriority(int id, int prio)
        {

            cQuestInfomation q = cGameManager.GetInstance().ParamManager.QuestTable.get(id);
            if (q != null)
            {
                q.Priority = prio;
            }

        }
        private void updateEventBanneryQuery(int id, string query , int campaignID )
        {

            cQuestInfomation q = cGameManager.GetInstance().ParamManager.QuestTable.get(id);
            if (q == null)
            {
                return;
            }

            string banner = string.Empty;
            if (m_CampaignInfomation != null)
            {
                foreach (cCampaignInfomation data in m_CampaignInfomation)
                {
                    if (data.ID != campaignID)
                    {
                        continue;
                    }

                    banner = data.Banner;
                    break;
                }
            }

            if( string.IsNullOrEmpty(banner) == false )
            {
                q.BannerQuery = banner;
                q.UseCampaignBanner = true;
            }
            else
            {
                q.BannerQuery = query;
                q.UseCampaignBanner = false;
            }
        }



        public cCampaignData getCampaignQuest(int id)
        {
            foreach (cCampaignData data in m_CampaignData)
            {
                if (data.Type == eCampaignType.No015 && data.InService == true)
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        if (id == data.getParam(i))
                        {
                            return data;
                        }
                    }
                }
            }
            return null;
        }


        #endregion


		#region リリースコントロール
    	
		public void openModuleRelease(bool flag)
		{
		}
		
		#endregion;
		#region データ格納

		private cCampaignData[] m_CampaignData;
        
        private cModuleRelease[] m_ModuleRelease;
        private cGemCost[] m_GemCost;

		private cShopItemData[] m_PurchaseShopItemData;
		private cShopItemData[] m_GemShopItemData;
		private cShopItemData[] m_MoneyShopItemData;

		private uint[] m_SpecialBonusEnableList;
        
		private short[] m_RareWeaponGemCost;
        private cLoginBonusParam[] m_LoginBonus;


        private ArrayList m_CampaignInfomation;
        private cTime     m_CampaignInfomationSyncTime;

		#endregion
	}

	public class cMarkItemData : iItemData
	{
		public static int Count = 10;

		public cMarkItemData() : base("Kamon") {}

		private eMarkItem m_ID;
		private string m_Name;
		private eKunoichi m_Kunoichi;

		protected override string IDtoString { get { return m_Kunoichi.ToString(); } }
		protected override string AssetBundleName { get { return string.Format( "No{0:000}" , (int)m_Kunoichi / 10 * 10 ); } }
		protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)m_Kunoichi / ThumbFrac * ThumbFrac); } }

		public override int ThumbFrac { get { return 10; } }
		public override int IDtoIntThumb { get { return (int)m_Kunoichi; } }
		public override int category { get { return (int)eItemCategory.Mark; } }
		public override int IDMaxThumb {  get { return Count; } }

		public eMarkItem ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }
		public eKunoichi Kunoichi { get { return m_Kunoichi; } }

		public void load( eMarkItem id , cBinaryReader reader )
		{

            m_ID = id;
            m_Name = Text.Get( string.Format( "CommonMarkItemName{0:000}" , (int)m_ID ) );

            m_Kunoichi = (eKunoichi)reader.getByte();
            reader.getByte();
            reader.getByte();
            reader.getByte();

		}

	}
}
