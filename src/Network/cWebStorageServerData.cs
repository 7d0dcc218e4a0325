namespace Samurai
{
	/// <summary>
	/// What the web storage (cache) server wrote into a blob header: the error, when it could not
	/// serve the data.
	/// </summary>
	public class cWebStorageServerData
	{
		public string WebStorageServerError { get; set; }
	}
}
