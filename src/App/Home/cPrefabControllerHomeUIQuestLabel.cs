/*
 * A badge on a quest entry that shows the New marker, the Clear marker or neither, never both.
 * Awake finds the two markers, and set switches between the three states.
 */
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIQuestLabel : aPrefabController
	{
		public enum eLabel
		{
			None=0,
			New,
			Clear
		}

		private GameObject m_NoticeClear;
		private GameObject m_NoticeNew;
		public cPrefabControllerHomeUIQuestLabel( aSceneController parentScene ) : base( parentScene ) {}

		public void set( eLabel label )
		{
			// Each case sets both markers explicitly, so calling set again with a different label
			// needs no reset; a value outside the three cases changes nothing.
			switch(label)
			{
			case eLabel.None:
				CSTransform.SetSafeActive(m_NoticeNew,false);
				CSTransform.SetSafeActive(m_NoticeClear,false);
				break;
			case eLabel.New:
				CSTransform.SetSafeActive(m_NoticeNew,true);
				CSTransform.SetSafeActive(m_NoticeClear,false);
				break;
			case eLabel.Clear:
				CSTransform.SetSafeActive(m_NoticeNew,false);
				CSTransform.SetSafeActive(m_NoticeClear,true);
				break;
			}
		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer base_control = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_NoticeNew = base_control.getGameObject("New");
			m_NoticeClear = base_control.getGameObject("Clear");
			ShowInit();
		}
		public override void Start()
		{
			InitializeEnd();
		}
		public override void Update()
		{
			// 初期化を待ち
			if(!IsInitialize){ return; }
			// 表示前
			if(IsPlaying){ return; }
		}

	}
}
