namespace Samurai
{
	public static class cDLCHeader
	{
		/// <summary>
		/// Kind of a DLC entry, numbered as eDataType: Adx2 sound data comes as a CPK.
		/// </summary>
		public enum DataType
		{
			AssetBundle,
			Adx2,
			Movie,
		}
	}
}
