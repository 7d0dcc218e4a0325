/*
 * Lays out one chat log row. SetText picks the own-message or other-message half of the prefab,
 * shows either a text label or a stamp sprite, fills the name and time labels, and stores the row
 * height that GetHeight returns. Stamp and thumbnail atlases load in coroutines. Each coroutine
 * checks that its object is still the current m_ChatStamp or m_KunoichiData before it touches a
 * sprite, so an older load does not overwrite a row that a later SetText call has reused. SetText
 * depends on m_Indexer, which Awake assigns.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Samurai.App.Common {
public class cPrefabControllerCommonUIChatLogItem : aPrefabController {

	/// <summary>
	/// A stamp row has a fixed height, while a text row takes TEXT_OFFSET plus the label height.
	/// </summary>
	const int STAMP_HEIGHT = 154;
	const int TEXT_OFFSET = 90;
	const int OTHER_NAME_OFFSET = 30; //相手ログの場合はユーザー名分の表示サイズが必要
	const int TEXT_WIDTH = 360;

	Samurai.UI.cMbUIControlIndexer m_Indexer;
	cChatStamp m_ChatStamp;

	String m_Text = string.Empty;
	bool m_isStamp;
	int m_posY;
	/// <summary>
	/// Set by SetText and read through GetHeight; it includes OTHER_NAME_OFFSET for other users'
	/// rows.
	/// </summary>
	int m_Height;

	cKunoichiData m_KunoichiData;

	public cPrefabControllerCommonUIChatLogItem(aSceneController parentScene) : base(parentScene) {}

	public void SetText(bool stamp, string str, DateTime talkDate, string user, bool mylog,eKunoichi kunoichiID) {
		m_isStamp = stamp;
		m_Text    = str;
		// Runs before the fields are reassigned, so the atlases of the previous content are
		// released while the fields still refer to them.
		ReleaseAtlas();

		// Only other users' rows whose ID lies in [No001, Count) get thumbnail data. Any other
		// case leaves it null, and the thumbnail and its base color are skipped.
		if(mylog == false && (int)eKunoichi.No001 <= (int)kunoichiID && (int)kunoichiID < cKunoichiData.Count){
			m_KunoichiData = GameManager.ParamManager.getKunoichiData(kunoichiID);
		}else{
			m_KunoichiData = null;
		}

		// The prefix selects which named child nodes (My_ or Other_) the rest of SetText fills.
		string othPfix = "Other_";
		if(mylog) othPfix = "My_";

		if(mylog){
			CSTransform.SetSafeActive(m_Indexer.getGameObject("OtherLog"),false);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("MyLog"),true);
			
			CSTransform.SetSafeActive(m_Indexer.getGameObject("My_Text"),!m_isStamp);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("My_Stamp"),m_isStamp);
		}else{
			CSTransform.SetSafeActive(m_Indexer.getGameObject("OtherLog"),true);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("MyLog"),false);

			CSTransform.SetSafeActive(m_Indexer.getGameObject("Other_Text"),!m_isStamp);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("Other_Stamp"),m_isStamp);

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,othPfix+"Name",delegate(UILabel text) {
				text.text = string.Format(Text.Get("ChatTextPink"),user);
			});

			if(m_KunoichiData!=null){
				// The thumbnail atlas is assigned once its load has finished.
				cGameManager.StartCoroutine(loadThumbAtlas(m_KunoichiData,othPfix+"Thumbnail"));
				cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer,othPfix+"ThumbBase",delegate(UISprite spr) {
					spr.color = m_KunoichiData.Color1;
				});
			}
		}

		if(m_isStamp){
			m_ChatStamp = new cChatStamp(str);
			UISprite bg = m_Indexer.getComponent<UISprite>(othPfix+"Stamp");
			// The atlas is assigned to the sprite once its load has finished.
			cGameManager.StartCoroutine(loadStampAtlas(m_ChatStamp,bg));

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,othPfix+"StampDate",delegate(UILabel text) {
				text.text = string.Format(Text.Get("ChatLogDate"),talkDate.Hour,talkDate.Minute);
			});

			m_Height = STAMP_HEIGHT;
			m_posY   = 0;
			Object.transform.localPosition = new Vector3(0,m_posY);
		}else{
			UILabel text = m_Indexer.getComponent<UILabel>(othPfix+"Text");
			text.text    = string.Format(Text.Get("ChatLogText"),m_Text);

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,othPfix+"Date",delegate(UILabel txt) {
				txt.text = string.Format(Text.Get("ChatLogDate"),talkDate.Hour,talkDate.Minute);
			});

			// The label wraps only when it is wider than TEXT_WIDTH, so text.height below is the
			// wrapped height.
			InsertLine(TEXT_WIDTH,text);

			int textLine = 0;
			for(int i=0;i<text.text.Length;i++){
				if(text.text[i]=='\n') textLine++;
			}
			if(textLine < 1) textLine = 1;

			// Example: a label 40 high gives 90 + 40 = 130, and 160 once the other-user offset is
			// added.
			m_Height = TEXT_OFFSET + text.height;
			m_posY   = 0;
			Object.transform.localPosition = new Vector3(0,m_posY);
		}

		// Example: a stamp from another user gives 154 + 30 = 184.
		if(mylog == false){
			m_Height += OTHER_NAME_OFFSET;
		}
	}

	public void ReleaseAtlas(){ 
		if(m_ChatStamp!=null){  m_ChatStamp.releaseAtlas();}
		if(m_KunoichiData!=null){  m_KunoichiData.releaseThumbAtlas();}
	}

	private IEnumerator loadStampAtlas(cChatStamp stamp, UISprite bg){
		// Steps the atlas load by hand and passes each yielded value up, so the load runs inside
		// this coroutine.
		IEnumerator load = stamp.loadAtlas();
		while(load.MoveNext()) yield return load.Current;
		// A later SetText has replaced the stamp, so this result is dropped.
		if(stamp != m_ChatStamp) yield break;
		UIAtlas atlas = stamp.getAtlas();
		if(atlas!=null){
			bg.atlas      = atlas;
			bg.spriteName = stamp.Name;
		}
	}

	private IEnumerator loadThumbAtlas(cKunoichiData data, string node){
		yield return data.loadThumbAtlas(false);
		// The row now shows a different character, so this thumbnail is not applied.
		if(data != m_KunoichiData) yield break;
		cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer,node,delegate(UISprite spr) {
			spr.atlas = data.getThumbAtlas();
			spr.spriteName = "thumbnail";
		});
	}

	public int GetHeight {
		get { return m_Height; }
	}

	/// <summary>
	/// Offsets add up from the 0 that SetText sets. Example: MoveUP(50) twice places the row at y =
	/// 100.
	/// </summary>
	public void MoveUP(int y) {
		m_posY += y;
		Object.transform.localPosition = new Vector3(0,m_posY,0);
	}

	//改行挿入
	public void InsertLine(int max_width,UILabel label){
		// No newline is inserted. A label that is too wide is capped at max_width and switched to
		// ResizeHeight, so NGUI wraps it and grows its height. A label that already fits keeps its
		// overflow mode.
		if(label.width <= max_width) return;
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		label.width  = max_width;
	}

	public override void Awake() {
		m_Indexer        = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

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
	}
}

}
