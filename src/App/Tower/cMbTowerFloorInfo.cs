/*
 * One entry in the tower floor list. It shows either the lock or the unlock object, labels itself
 * as a basement floor, and when clicked centres the list on itself and plays the button sound.
 */
using UnityEngine;
using Samurai.Sound;

namespace Samurai.App.Tower
{
	public class cMbTowerFloorInfo : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_Unlock;
		[SerializeField]
		private GameObject m_Lock;
		[SerializeField]
		private UILabel m_Label;
		
		private UICenterOnChild m_CenterOnChild;
		private bool m_ClickEnable;

		public void Initialize(bool isLock, int index, UICenterOnChild coc)
		{
			this.m_Unlock.SetSafeActive(!isLock);
			this.m_Lock.SetSafeActive(isLock);
			// For example, index 3 gives "B3F".
			this.m_Label.text = string.Format("B{0}F", index);
			this.m_CenterOnChild = coc;
			this.m_ClickEnable = true;
		}

		public void OnClick()
		{
			// m_ClickEnable defaults to false, so clicks before Initialize are ignored instead of
			// reaching a null m_CenterOnChild.
			if(!this.m_ClickEnable)
				return;
			
			this.m_CenterOnChild.CenterOn(this.transform);
			cSoundManager.GetInstance().PlaySE(ePermanentlySE.se001_DefaultButton, false);
		}

		public void SetClickEnable(bool enable)
		{
			this.m_ClickEnable = enable;
		}
	}
}
