/*
 * Offers a load-timing interface whose constructor and TimeLog do nothing.
 */
namespace Samurai.SDebug
{
	using UnityEngine;

	public class cLoadCheck
	{
		public cLoadCheck( eTTY tty )
		{
		}
		
		public void TimeLog( string label )
		{
		}
	}
}
