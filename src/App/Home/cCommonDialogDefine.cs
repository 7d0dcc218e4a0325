/*
 * Declares the dialog type enum, whose single value OK equals 3.
 */
namespace Samurai.App.Home
{
	public class cCommonDialogDefine
	{
		public enum eTYPE
		{
			OK = 3,
		}
	}
}
