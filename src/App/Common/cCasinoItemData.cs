/*
 * Holds a casino item's ID and supplies the iItemData hooks. These turn the ID into asset bundle
 * and thumbnail names and report Count as the thumbnail ID limit.
 */
namespace Samurai.App.Common
{
	//------------------------------------------------------------------
	// カジノアイテムデータ
	//  <Family>CasinoItem</Family>
	//------------------------------------------------------------------

	// カジノアイテムデータ
	public class cCasinoItemData : iItemData
	{

		public static int Count = 3;

		eCasinoItem m_ID;
		string m_Name;

		public eCasinoItem ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }

		//----------------------------------------
		protected override string IDtoString { get { return ID.ToString(); } }
		/// <summary>
		/// IDs share a bundle per ten: IDs 0 to 9 all give "No000".
		/// </summary>
		protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)ID / 10 * 10); } }
		protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac); } }
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)eItemCategory.CasinoItem; } }
		public override int IDMaxThumb { get { return Count; } }
		//----------------------------------------
		public cCasinoItemData() : base("CasinoItem") { }
		/// <summary>
		/// Reads nothing from the reader and leaves the name null; only the ID is stored.
		/// </summary>
		public void load(eCasinoItem id, cBinaryReader reader)
		{
			m_ID = id;
			m_Name = null;
		}
	}
}
