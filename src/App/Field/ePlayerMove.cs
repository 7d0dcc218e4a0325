namespace Samurai.App.Field
{
	/// <summary>
	/// What the field player is doing; None while standing on a cell.
	/// </summary>
	public enum ePlayerMove
	{
		None,
		Forward,
		Back,
		SideStep,
		Slip,
		Turn,
	}
}
