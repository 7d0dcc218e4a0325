/*
 * Shows one cell of the stamp picker. SetUp stores the zero-based index, creates the matching
 * stamp, waits for its atlas, and puts it on the Base sprite if the atlas is not null. Update
 * reports a press in frames where the Base button releases.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common {

public class cPrefabControllerCommonUIChatStampListItem : aPrefabController {

	Samurai.UI.cMbUIControlIndexer m_Indexer;
	Samurai.UI.cMbUIControlButton   m_Button;
	bool m_press;
	int  m_Index; //0から始まる
	cChatStamp m_ChatStamp;

	public cPrefabControllerCommonUIChatStampListItem(aSceneController parentScene) : base(parentScene) {}

	public IEnumerator SetUp(int index){
		m_Index = index;

		// Stamps are numbered from 1. Example: cell 0 shows stamp 1.
		m_ChatStamp = new cChatStamp(m_Index+1);
		yield return cGameManager.StartCoroutine(m_ChatStamp.loadAtlas());

		UISprite spr   = m_Indexer.getComponent<UISprite>("Base");
		UIAtlas atlas = m_ChatStamp.getAtlas();
		if(atlas != null){
			spr.atlas = atlas;
			spr.spriteName = m_ChatStamp.Name;
		}
	}

	public void ReleaseAtlas(){
		if(m_ChatStamp!=null) {
			m_ChatStamp.releaseAtlas();
		}
	}

	public bool isPress {
		get { return m_press; }
	}

	public override void Awake() {
		m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_Button  = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("Base");
		ShowInit();
	}

	public override void Start() {
		InitializeEnd();
	}

	public override void Update() {
		if( IsInitialize == false )
			return;

		if( IsPlaying )
			return;

		m_press = m_Button.State == eBtnState.Release;
	}
}

}
