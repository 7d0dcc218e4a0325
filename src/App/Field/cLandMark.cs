/*
 * Plain record of a field landmark: its minimap symbol and grid coordinates.
 */
namespace Samurai.App.Field
{
	///<summary>
	///ランドマーク
	///</summary>
	public class cLandMark
	{
		public eFieldSymbol	Object;
		public int			X;
		public int			Y;
		
		public cLandMark(eFieldSymbol obj, int x, int y) {
			Object = obj;
			X = x;
			Y = y;
		}
	}
}
