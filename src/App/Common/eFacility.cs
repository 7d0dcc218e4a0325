namespace Samurai.App.Common
{
	/// <summary>
	/// Facility IDs in the order of the facility table; 0 is no facility.
	/// </summary>
	public enum eFacility
	{
		Spa = 1,
		Casino,
		Training,
		Pharmacy,
		Smith,
		Market,
		Store,
		MedalMarket,
		Secret
	}
}
