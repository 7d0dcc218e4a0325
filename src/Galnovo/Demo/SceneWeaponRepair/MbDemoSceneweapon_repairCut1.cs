#region DLL可
using UnityEngine;
using Samurai;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Demo;
#endregion // DLL可

namespace Galnovo.Demo.SceneWeaponRepair
{
	public class cCutAnimation : aMb
	{
		[SerializeField]
		cMbDemoSceneweapon_repairCutweapon_repair m_RootScript = null;
		public cMbDemoSceneweapon_repairCutweapon_repair RootScript { get { return m_RootScript; } }

		void PlaySE( string name )
		{
			m_RootScript.PlaySoundEffect( name );
		}

		void PlayVoice( string name )
		{
			m_RootScript.PlaySoundVoice( name );
		}

		void StateEnd()
		{
			m_RootScript.StateEnd();
		}
	} // class cCutAnimation

	public class cCutRepair1 : cCutAnimation
	{
		// 武器が登場する際、ラベルをちょっと進めた位置で設定するため
		[SerializeField]
		private GameObject[] m_MoveSet = null;

		void RepositionItem()
		{
			RootScript.ShowBroken( true );
			RootScript.RepositionItem( m_MoveSet );
		}

		public int LengthMoveSet
		{
			get
			{
				return m_MoveSet.Length;
			}
		}
	}// class cCutRepair1

	public class cCutRepair2 : cCutAnimation
	{

	}// class cCutRepair2

	public class cCutRepair3 : cCutAnimation
	{
		[SerializeField]
		private UIGrid m_GridTop = null;
		[SerializeField]
		private UIGrid m_GridCenter = null;
		[SerializeField]
		private UIGrid m_GridBottom = null;
		[SerializeField]
		private GameObject[] m_ThumbAnchorTop    = null;
		[SerializeField]
		private GameObject[] m_ThumbAnchorCenter = null;
		[SerializeField]
		private GameObject[] m_ThumbAnchorBottom = null;

		void RepositionItem()
		{
			RootScript.ShowBroken( false );
			RootScript.RepositionItemGrid( m_GridTop, m_GridCenter, m_GridBottom, m_ThumbAnchorTop, m_ThumbAnchorCenter, m_ThumbAnchorBottom );
		}
	}

	public class cDebug : aMb
	{
		public enum eCount
		{
			Count_1 = 1,
			Count_2 ,
			Count_3 ,
			Count_4 ,
			Count_5 ,
			Count_6 ,
			Count_7 ,
			Count_8 ,
			Count_9 ,
			Count_10 ,
			None,
		}

		[Tooltip("Debug用変数：修理したい武器の数")]
		[SerializeField]
		private eCount weaponCount = eCount.None;
		public int WeaponCount {
			get { return ( int )weaponCount; }
		}
	} // class cDebug

} // namespace Galnovo.Demo
