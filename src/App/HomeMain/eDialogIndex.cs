namespace Samurai.App.HomeMain
{
	public enum eDialogIndex
	{
		/// <summary>
		/// No is the initial choice.
		/// </summary>
		DefaultOption = 1,
	}
}
