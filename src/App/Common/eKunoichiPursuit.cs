namespace Samurai.App.Common {
	/// <summary>
	/// 追撃
	/// </summary>
	public enum eKunoichiPursuit {
		/// <summary>
		/// None is 0 and InstantDeath is 3. Max is 4.
		/// </summary>
		None,
		Critical,
		AttackForAll,
		InstantDeath,
		Max
	}
}
