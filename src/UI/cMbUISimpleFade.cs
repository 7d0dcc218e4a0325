/*
 * Fades a widget by writing the progress value into m_Rect.alpha, starting from the current alpha
 * when progress is negative.
 */
namespace Samurai.UI
{
	using UnityEngine;


	/// <summary>
	/// シンプルフェードイン・アウトクラス.
	/// </summary>
	[AddComponentMenu("Samurai/UI/cMbUISimpleFade")]
	public class cMbUISimpleFade : aMbUISimpleInOutBase
	{
		protected override void initialize()
		{
			if (m_Progress < 0f){
				// Unity側には負は存在しないから、その場合は現在の値
				m_Progress = m_Rect.alpha;
			}
		}

		protected override void apply()
		{
			if (m_Rect != null){
				m_Rect.alpha = m_Progress;
			}
		}
	}
}
