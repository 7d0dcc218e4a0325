namespace Samurai.App.Common {
	using System;

	/// <summary>忍者コマンドクラス</summary>
	public class cKunoichiCommand {
		private cKunoichiCommandData m_Data;
		private Int32 m_Turn;

		/// <summary>作成</summary>
		/// <param name="data">データ</param>
		public cKunoichiCommand(cKunoichiCommandData data) {
			// Works on its own copy, so turn changes never touch the shared command data.
			this.m_Data = new cKunoichiCommandData(data);

			this.m_Turn = this.m_Data.ActiveTurn;
			if (this.m_Turn == 0) {
				// An ActiveTurn of 0 becomes -1, which Update never decrements, so such a command
				// never expires.
				this.m_Turn = -1;
			}
		} // public cKunoichiCommand(cKunoichiCommandData data) {

		/// <summary>データ</summary>
		public cKunoichiCommandData Data {
			get {
				return this.m_Data;
			}
		}

		/// <summary>残りターン</summary>
		public Int32 Turn {
			get {
				return this.m_Turn;
			}
		}

		/// <summary>状態を更新</summary>
		/// <returns>解除されたら<c>true</c>、継続なら<c>false</c></returns>
		public bool Update() {
			// With ActiveTurn 2, the first call returns false and the second returns true. Later
			// calls keep returning true.
			if (this.m_Turn > 0) {
				--this.m_Turn;
			}
			
			if (this.m_Turn == 0) {
				return true;
			}

			return false;
		} // public bool Update() {
	} // public class cKunoichiCommand {
} // namespace Samurai.App.Common {
