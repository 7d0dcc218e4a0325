namespace Samurai.App.Common
{
	/// <summary>
	/// Read from the material table; 0 is a material of no particular category.
	/// </summary>
	public enum eMaterialItemCategory
	{
		Exchange = 1
	}
}
