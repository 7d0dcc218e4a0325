/*
 * Toggles a tab's effect object and replays its show tween from the start each time it is enabled.
 */
using Samurai.UI;
using UnityEngine;


namespace Samurai.App.UICommon
{
    /** タブエフェクト
     */
	[AddComponentMenu(Constant.cSamuraiRootName + "/" + Constant.cUserInterfaceName + "/TabEffect")]
	public class cMbUICommonTabEffect : MonoBehaviour
	{

		[SerializeField]
		GameObject m_BaseObject;
		[SerializeField]
		UITweener m_ShowTween;
		

		public void SetEnable(bool enable)
		{
			// Without a base object the call does nothing.
			if( m_BaseObject == null ){
				return;
			}

			if( enable )
			{
				CSTransform.SetSafeActive( m_BaseObject, true );
				if( m_ShowTween != null ){
					// Rewinding before enabling makes the tween play from its start again even if
					// it had already finished.
					m_ShowTween.ResetToBeginning();
                    m_ShowTween.enabled = true;
				}
			}
			else
			{
				CSTransform.SetSafeActive( m_BaseObject, false );
			}
		}
	}
}
