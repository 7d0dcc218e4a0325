namespace Samurai.App.Home
{
	public class cRes
	{
		/// <summary>
		/// Tween groups of cMbUIInOutAnimationTween: 0 shows, 1 hides.
		/// </summary>
		public enum UIInOutAnimIndex
		{
			Start = 0,
			End = 1,
		}
	}
}
