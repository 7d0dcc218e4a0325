using UnityEngine;

namespace Galnovo.Demo.SceneWeapon
{
	/// <summary> Debug用スクリプト </summary>
	public class cDebug : Samurai.aMb
	{
		/// <summary> 強化プロセス</summary>
		public enum eMode
		{
			GreatSuccess,
			Success,

			/// <summary> 未選択用 </summary>
			None
		}

		/// <summary> 強化プロセス（レベルアップ）</summary>
		public enum eLevel
		{
			/// <summary> 成功 </summary>
			Up,

			/// <summary> 維持 </summary>
			Same,

			/// <summary> 未選択用 </summary>
			None
		}

		/// <summary> 武器の所持上限</summary>
		public enum eCount
		{
			Count_1 = 1,
			Count_2 = 2,
			Count_3 = 3,
			Count_4 = 4,
			Count_5 = 5,
			Count_6 = 6,
			Count_7 = 7,
			Count_8 = 8,
			Count_9 = 9,
			Count_10 = 10,

			/// <summary> 未選択用 </summary>
			None = 11
		}


		[SerializeField]
		[Tooltip("Debug用変数：素材にしたい武器の数")]
		private eCount weaponCount;

		[SerializeField]
		[Tooltip("Debug用変数：合成結果「大成功or成功」")]
		private eMode result;

		/// <summary>
		/// This field chooses level up or stay the same; it reuses the tooltip text of the result
		/// field.
		/// </summary>
		[SerializeField]
		[Tooltip("Debug用変数：合成結果「大成功or成功」")]
		private eLevel levelup;


		public int WeaponCount { get { return (int)this.weaponCount; } }
		public eMode ModeSuccess { get { return this.result; } }
		public eLevel LevelUp { get { return this.levelup; } }

	}
}
