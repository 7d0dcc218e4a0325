namespace Samurai.App.Common {
	//属性
	public enum eElement {
		/// <summary>
		/// None is 0, so the seven elements run from Fire at 1 to Almighty at 7, and Max is 8.
		/// </summary>
		None = 0,
		Fire,		//炎属性
		Water,		//水属性
		Thunder,	//雷属性
		Wind,		//風属性
		Light,		//光属性
		Dark,		//闇属性
		Almighty,	//無属性
		Max,

		/// <summary>
		/// Other names of the same elements. Diligence to Wisdom are the gacha's names, in element order.
		/// </summary>
		Non = None,
		eBase = None,
		Null = None,
		Earth = Thunder,
		Darkness = Dark,
		Diligence = Fire,
		Virtuous = Water,
		Temperance = Thunder,
		Ferocity = Wind,
		Tranquil = Light,
		Wisdom = Dark,
	};
}
