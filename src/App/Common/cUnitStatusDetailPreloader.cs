/*
 * Starts loading the unit status detail UI ahead of time: three growth detail prefabs from UI/Home
 * and the samurai background from UI/Common.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// ユニットステータス詳細用事前読み込み
	/// </summary>
	public class cUnitStatusDetailPreloader : aAssetBundlePreloader {

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cUnitStatusDetailPreloader() {
		}

		/// <summary>
		/// 読み込み開始
		/// </summary>
		public override void StartLoad(cResourceManager rm) {
			// One StartLoadBinder call is made per folder.
			StartLoadBinder(rm, "UI/Home", new string[] { 
				"UIUnitGrowthDetailProfile",
				"UIUnitGrowthDetailSkill",
				"UIUnitGrowthDetailStatus",
			});
			StartLoadBinder(rm, "UI/Common", new string[] { 
				"UIBackgroundSamurai",
			});
		}
	}
}
