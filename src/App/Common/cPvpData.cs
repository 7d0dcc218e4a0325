/*
 * Holds the data exchanged in PvP communication: source info, destination info and the generic API
 * info. It also keeps the player's current attack and defence deck numbers in a local cache as
 * text such as "3,1".
 */
using System;
using Samurai.App.Pvp;

namespace Samurai.App.Common
{
	/// <summary>
	/// PVP通信の各種データ情報の格納先
	/// </summary>
	public class cPvPData
	{
		/// <summary>
		/// SPの完全回復時間(秒)
		/// </summary>
		public static int BP_RECOVERY_SECOND = ((60/*= 1分*/ * 60)/*= 1時間*/ * 1);

		public cPvpSrcInfo SrcInfo
		{
			get { return m_SrcInfo; }
			set { m_SrcInfo = value; }
		}
		private cPvpSrcInfo m_SrcInfo = new cPvpSrcInfo();

		public cPvpDstInfo DstInfo
		{
			get { return m_DstInfo; }
			set { m_DstInfo = value; }
		}
		private cPvpDstInfo m_DstInfo = new cPvpDstInfo();

		public Samurai.App.PVP.cPvPGenericInfo ApiInfo { get; set; }

		private const string PVP_DECK_NO_KEY = "d5d11d928c24ef83ec41fdc196969c41";


		/// <summary>
		/// 攻撃／防衛デッキ番号情報の保存
		/// </summary>
		public void SavePvPDeckNo()
		{
			// Stored as "attack,defence"; LoadPvPDeckNo splits on the comma in the same order.
			string decks = string.Join(",", 
				new string[] 
				{ 
					cGameManager.GetInstance().ParamManager.Player.PvPAttackCurrentDeckNo.ToString(),
					cGameManager.GetInstance().ParamManager.Player.PvPDefenceCurrentDeckNo.ToString(),
				});

			try
			{
				cDataCache dc = new cDataCache(PVP_DECK_NO_KEY, string.Empty);
				dc.SaveText(decks);
			}
			catch { ;/*セーブ前にエラーでも無視する*/}
		}

		/// <summary>
		/// 攻撃／防衛デッキ番号情報の読み込み
		/// </summary>
		public void LoadPvPDeckNo()
		{
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;

			// A number that is missing or fails to parse stays 0; e.g. "2,x" gives attack 2 and
			// defence 0, because the attack value is set before the second parse throws.
			int attack_deck_no = 0;
			int defence_deck_no = 0;
			try
			{
				cDataCache dc = new cDataCache(PVP_DECK_NO_KEY, string.Empty);
				string s = dc.LoadText();
				if (s != null)
				{
					string[] ds = s.Split(',');
					if (ds.Length > 0) attack_deck_no = int.Parse(ds[0]);
					if (ds.Length > 1) defence_deck_no = int.Parse(ds[1]);
				}
			}
			catch { ;/*ロード前にエラーでも無視する*/}

			player.setPvPAttackCurrentDeck(attack_deck_no);
			player.setPvPDefenceCurrentDeck(defence_deck_no);

			// Writing the applied values back replaces a missing or bad entry with valid text.
			SavePvPDeckNo();//念のため保存しておく
		}
	}
}
