/*
 * Holds one battle recovery item. load takes its ID from the caller and reads two unsigned shorts
 * from the reader: the HP restore amount, then the MP restore amount. It builds text keys from the
 * ID, zero-padded to three digits. The display name is looked up once at load time. The flavor key
 * is stored and resolved into text each time Flavor is read.
 */
using UnityEngine;

using Samurai.App.Common;

namespace Samurai.App.Common
{
	public class cBattleCureItemData : iItemData
	{
		//=========================================================================
		#region 定数

		public new static int Count = 21;

		#endregion

		//=========================================================================
		#region メンバ変数

		/// <summary>回復薬ID</summary>
		private eBattleCure	m_ID;
		/// <summary>名前</summary>
		private string m_Name;
		/// <summary>HP回復量</summary>
		private ushort m_HP;
		/// <summary>MP回復量</summary>
		private ushort m_MP;
		/// <summary>説明文キー</summary>
		private string m_FlavorKey;

		#endregion

		//=========================================================================
		#region プロパティ

		public eBattleCure ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }

		public int HP { get { return m_HP; } }
		public int MP { get { return m_MP; } }

		protected override string IDtoString { get { return this.ID.ToString(); } }
		/// <summary>
		/// Rounds the ID down to a multiple of 10 to pick a shared bundle, so ID 37 gives "No030".
		/// </summary>
		protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)this.ID / 10 * 10); } }
		/// <summary>
		/// With ThumbFrac at 100, ID 37 gives "No000", so up to 100 consecutive IDs share one
		/// thumbnail bundle.
		/// </summary>
		protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)this.ID / ThumbFrac * ThumbFrac); } }

		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)this.ID; } }

		public override int category { get { return (int)eItemCategory.BattleCure; } }
		public override int IDMaxThumb { get { return Count; } }

		public string Flavor { get { return Text.Get(m_FlavorKey); } }

		#endregion

		//=========================================================================
		#region メソッド

		public cBattleCureItemData() : base("BattleCure")
		{
		}

		/// <summary>
		/// 読み込み
		/// </summary>
		public void load(eBattleCure id, cBinaryReader reader)
		{
			m_ID = id;
			m_Name = Text.Get(string.Format("CommonBattleCureItemName{0:000}", (int)m_ID));

			// HP is read before MP, so this order must match the binary record layout.
			m_HP = reader.getUShort();
			m_MP = reader.getUShort();

			m_FlavorKey = string.Format("CommonBattleCureItemFlavor{0:000}", (int)m_ID);
			// Items with no flavor entry of their own use the generic recovery-item flavor key.
			if(Text.Exists(m_FlavorKey) == false)
			{
				m_FlavorKey = "CommonItemFlavor_BattleCure";
			}
		}

		#endregion
	}
}
