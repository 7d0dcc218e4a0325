/*
 * Runs the help screen: a top menu leads to manual pages (a major list, a minor list and a text
 * dialog), a tutorial list, and a support mail dialog. Load parses a help text asset into major
 * items that hold minor items, builds one UI list for each menu from shared list and item prefabs,
 * and creates the dialog. Exec is a state machine over ePhase. Each list's Execute coroutine
 * leaves either Cancel or a selected ID. Cancel steps back one level unless m_Help.NextScene names
 * a scene to jump to. On exit the screen fades out and loads the chosen scene, with HomeMain
 * loaded additively.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common
{
public class cSceneControllerCommonHelp : aSceneController
{
	/// <summary>
	/// One manual heading; List holds its cMinorItem entries in the order they appear in the file.
	/// </summary>
	protected class cMajorItem
	{
		public int ID = 0;
		public string Text = null;
		public ArrayList List = new ArrayList();
	}
	
	/// <summary>
	/// Help holds "Help" followed by the row's third field; GetHelp returns it to the dialog.
	/// </summary>
	protected class cMinorItem
	{
		public int ID = 0;
		public string Text = null;
		public string Help = null;
	}

	/// <summary>
	/// Filled by ParseText; indexed by the major list's selected ID.
	/// </summary>
	ArrayList m_HelpItemList = null;
	/// <summary>
	/// Filled from the tutorial table; indexed by the tutorial list's selected ID.
	/// </summary>
	ArrayList m_TutorialItemList = null;
	cPrefabControllerCommonBackground m_Back = null;	// 共通背景クラス
	cPrefabControllerCommonUIHelp	 m_Help = null;		// プレハブUIのアタッチ先とする
	cPrefabControllerCommonUIHelpList m_TopList = null;	    // プレハブUIのアタッチ先とする
	cPrefabControllerCommonUIHelpList m_HelpMajorList = null;// プレハブUIのアタッチ先とする
	cPrefabControllerCommonUIHelpList m_HelpMinorList = null;// プレハブUIのアタッチ先とする
	cPrefabControllerCommonUIHelpList m_TutorialList = null;// プレハブUIのアタッチ先とする
	cPrefabControllerCommonUIHelpDialog m_HelpDialog = null;// プレハブUIのアタッチ先とする
	
	/// <summary>
	/// Major index last shown in the minor list; -1 ensures the first SetupHelp passes true to
	/// Reset.
	/// </summary>
	int selected_major = -1;
	
	private enum ePhase
	{
		TopList=0,
		HelpMajorList,
		HelpMinorList,
		TutorialList,
		HelpDialog,
		TutorialDialog,
		Exit,
	}
		
	#region コンストラクタ / デストラクタ
	public cSceneControllerCommonHelp()
	{
	}
	#endregion

	#region イベント処理（from MonoBehaviour）
	public override void Awake()
	{
		base.Awake();
	}

	public override void Update()
	{
		if(!ExecWait) { return;}
		base.Update();
	}
	#endregion

	#region SceneUpdateステート処理（純粋仮想関数の実装）
	public override IEnumerator Load()
	{
		// Largest number of minor entries under any single major; it sizes the one minor list
		// shared by all majors.
		int helpItemCount = 0;
		while( !LoadWait )
		{
			yield return null;
		}
		
		// The help file name comes from localized text and is loaded under the Help/ path.
		string filename = Text.Get("CommnHelpFilename");
		cAssetBundle tab = cResourceManager.GetInstance().LoadTextAsset("Help/"+filename);
		while( tab.IsLoading )
		{
			yield return null;
		}
		helpItemCount = ParseText( tab.TextAsset.text );
		tab.Unload();
		tab = null;
		ListTutorial();

		// The binder is released only at the end of Load, after every prefab below is
		// instantiated.
		cAssetBundleBinder binder = ResourceManager.LoadBinder(
		"UI/Common",new string[]{
			"Background",
			"UIHelp",
			"UIHelpList",
			"UIHelpItem",
			"UIHelpDialog",
		});
		
		while(binder.IsLoading){
			yield return null;
		}

		m_Back = new cPrefabControllerCommonBackground(this);
		yield return cGameManager.StartCoroutine(m_Back.create());
		
		m_Help = new cPrefabControllerCommonUIHelp(this);
		cAssetBundle ab = ResourceManager.Load("UI/Common/UIHelp");
		while( ab.IsLoading )
		{    
			yield return null;
		}
		ResourceManager.InstantiatePrefabUI(ab.Object, m_Help);
		ab.Unload();
		
		cAssetBundle abitem = ResourceManager.Load("UI/Common/UIHelpItem");
		cAssetBundle ablist = ResourceManager.Load("UI/Common/UIHelpList");
		while( abitem.IsLoading || ablist.IsLoading )
		{    
			yield return null;
		}
		// Exec branches on these three fixed indices.
		m_TopList = CreateList( 3, ablist, abitem );
		m_TopList.GetItem(0).SetLabel(Text.Get("CommonHelpIndex1"));	// [0]がマニュアル
		m_TopList.GetItem(1).SetLabel(Text.Get("CommonHelpIndex2"));	// [1]がチュートリアル
		m_TopList.GetItem(2).SetLabel(Text.Get("CommonHelpIndex3"));	// [2]がお問い合わせ
		m_HelpMajorList = CreateList( m_HelpItemList.Count, ablist, abitem );
		for( int i=0; i<m_HelpItemList.Count; i++ )
		{
			cMajorItem item = (cMajorItem)m_HelpItemList[i];
			m_HelpMajorList.GetItem(i).SetLabel(item.Text);
		}
		// Created once at the maximum size; SetupHelp relabels the items and disables any surplus
		// for each major.
		m_HelpMinorList = CreateList( helpItemCount, ablist, abitem );

		m_TutorialList = CreateList( m_TutorialItemList.Count, ablist, abitem  );
		for( int i=0; i<m_TutorialItemList.Count; i++ )
		{
			cTutorialData data = (cTutorialData)m_TutorialItemList[i];
			m_TutorialList.GetItem(i).SetLabel(data.getTitle());
		}
		// Both bundles stay loaded until all four lists are built, because CreateList instantiates
		// from their objects.
		abitem.Unload();
		ablist.Unload();
		m_HelpDialog = new cPrefabControllerCommonUIHelpDialog(this);
		ab = ResourceManager.Load("UI/Common/UIHelpDialog");
		while( ab.IsLoading )
		{    
			yield return null;
		}
		ResourceManager.InstantiatePrefabUI(ab.Object, m_HelpDialog);
		ab.Unload();
		binder.Release();

		// Starts the home BGM only if it is not already playing.
		if( !Home.cSceneControllerHomeMain.IsBgmPlaying ){ yield return Home.cSceneControllerHomeMain.PlayHomeBgm(); }
		LoadEnd();
	}

	/// <summary>
	/// Creates count items with IDs 0 to count-1 from the item prefab, then the list from the list
	/// prefab, then adds the items in ID order; a count of 0 gives an empty list.
	/// </summary>
	cPrefabControllerCommonUIHelpList CreateList( int count, cAssetBundle ablist, cAssetBundle abitem )
	{
		// リストを作成
		cPrefabControllerCommonUIHelpItem[] items = new cPrefabControllerCommonUIHelpItem[count];
		for( int i=0; i<count; i++ )
		{
			items[i] = new cPrefabControllerCommonUIHelpItem(this);
			items[i].ID = i;
			ResourceManager.InstantiatePrefabUI(abitem.Object, items[i]);
		}
		cPrefabControllerCommonUIHelpList list = new cPrefabControllerCommonUIHelpList(this);
		ResourceManager.InstantiatePrefabUI(ablist.Object, list);
		
		for( int i=0; i<count; i++ )
		{
			list.AddItem(items[i]);
		}
		return list;
	}

	public override IEnumerator Exec()
	{
		while( !this.ExecWait )
		{
			yield return null;
		}

		while( !m_Back.IsInitialize ){
			yield return null;
		}

		while( !m_Help.IsInitialize ){
			yield return null;
		}
		
		m_Back.Show();
		m_Help.Show();
		
		while(IsFirstShowWait() == true){
			yield return null;
		}

		ePhase phase = ePhase.TopList;
		// Destination when no list sets m_Help.NextScene.
		string next = "HomeMain";
		
		// フェードイン開始演出
		GenericUI.FadeIn();

		while( !IsDestroy && phase!=ePhase.Exit )
		{
			switch( phase )
			{
				case ePhase.TopList:
				{
					m_Help.SetTitle(true);
					yield return cGameManager.StartCoroutine(m_TopList.Execute(m_Help));
					// Cancel at the top always exits; a non-empty NextScene replaces HomeMain.
					if( m_TopList.Cancel ){
						if(m_Help.NextScene != string.Empty){
							next = m_Help.NextScene;
						}
						phase = ePhase.Exit;
					}
					else if(m_TopList.ID == 0)
					{
						phase = ePhase.HelpMajorList;
					}
					else if(m_TopList.ID == 1)
					{
						phase = ePhase.TutorialList;
					}
					else if(m_TopList.ID == 2)
					{
						// The support dialog keeps the phase at TopList, so the menu shows again
						// once the dialog closes.
						GenericUI.SetTextDialogLinkCallback(OpenMailTo);
						GenericUI.ShowTextDialog(Text.Get("SupportTitle"),Text.Get("SupportMessage"));
						while(GenericUI.IsShowDialog){
							yield return null;
						}
					}
					break;
				}
				case ePhase.HelpMajorList:
				{
					yield return cGameManager.StartCoroutine(m_HelpMajorList.Execute(m_Help));
					// Cancel goes back one level, unless a jump scene was set, in which case the
					// screen exits to that scene.
					if( m_HelpMajorList.Cancel ){
						if(m_Help.NextScene != string.Empty){
							next = m_Help.NextScene;
							phase = ePhase.Exit;
						} else {
							phase = ePhase.TopList;
						}
					}
					else{
						// The minor list is relabelled for the chosen major before it is shown.
						SetupHelp(m_HelpMajorList.ID);
						phase = ePhase.HelpMinorList;
					}
					break;
				}
				case ePhase.HelpMinorList:
				{
					yield return cGameManager.StartCoroutine(m_HelpMinorList.Execute(m_Help));
					if( m_HelpMinorList.Cancel ){
						if(m_Help.NextScene != string.Empty){
							next = m_Help.NextScene;
							phase = ePhase.Exit;
						} else {
							phase = ePhase.HelpMajorList;
						}
					}
					else{
						phase = ePhase.HelpDialog;
					}
					break;
				}
				case ePhase.TutorialList:
				{
					m_Help.SetTitle(false);
					yield return cGameManager.StartCoroutine(m_TutorialList.Execute(m_Help));
					if( m_TutorialList.Cancel ){
						if(m_Help.NextScene != string.Empty){
							next = m_Help.NextScene;
							phase = ePhase.Exit;
						} else {
							phase = ePhase.TopList;
						}
					}
					else{
						// After the tutorial finishes, the phase stays TutorialList, so the list
						// shows again.
						cTutorialData data = (cTutorialData)m_TutorialItemList[m_TutorialList.ID];
						yield return cGameManager.StartCoroutine(ExecuteTutorial(data));
					}
					break;
				}
				case ePhase.HelpDialog:
				{
					// Title and text are looked up from the current IDs of both lists; afterwards
					// the phase returns to the minor list.
					m_HelpDialog.SetTitle(GetHelpTitle(m_HelpMajorList.ID, m_HelpMinorList.ID));
					SoundManager.PlaySE("se009");
					yield return cGameManager.StartCoroutine(m_HelpDialog.Execute(m_Help, GetHelp(m_HelpMajorList.ID, m_HelpMinorList.ID)));
					phase = ePhase.HelpMinorList;
					break;
				}
			}
		}
		GenericUI.FadeOut();
		while(GenericUI.IsFadePlaying){
			yield return null;
		}

		m_Help.Hide();
		m_Back.Hide();

		// 待ち状態の場合
		while(IsLastHideWait() == true){
			yield return null;
		}
		// 次のシーンに移行
		if(next == "HomeMain"){
			// Only HomeMain is loaded additively; any other scene uses the default mode.
			SceneManager.NextScene(next,eSceneMode.Additive);
		} else {
			SceneManager.NextScene(next);
		}
	}
	#endregion

	#region 定数
	#endregion

	#region 変数
	#endregion

	#region プロテクトメンバ関数
	protected override bool IsFirstShowWait(){
		return false;
	}
	
	protected override bool IsLastHideWait(){
		return false;
	}
	#endregion
	
	#region プライベートメンバ関数
	/// <summary>
	/// Labels and enables the first list.Count items and disables the rest; for example, 2 minors
	/// in a list of 5 leave items 2 to 4 disabled. Reset gets true only when the major differs from
	/// the one shown last.
	/// </summary>
	void SetupHelp( int major ){
		ArrayList list = ((cMajorItem)m_HelpItemList[major]).List;
		for(int i=0;i<list.Count;i++){
			cMinorItem item = (cMinorItem)list[i];
			m_HelpMinorList.GetItem(i).SetLabel(item.Text);
			m_HelpMinorList.GetItem(i).Enable = true;
		}
		for(int i=list.Count;i<m_HelpMinorList.Count;i++){
			m_HelpMinorList.GetItem(i).Enable = false;
		}
		
		bool reset = false;
		if( selected_major!=major ){ reset=true; }
		m_HelpMinorList.Reset(reset);
		selected_major = major;
	}
	
	/// <summary>
	/// Returns the minor entry's display text; GetHelp below returns its Help string instead.
	/// </summary>
	string GetHelpTitle( int major, int minor){
		ArrayList list = ((cMajorItem)m_HelpItemList[major]).List;
		cMinorItem item = (cMinorItem)list[minor];
		return item.Text;
	}

	string GetHelp( int major, int minor){
		ArrayList list = ((cMajorItem)m_HelpItemList[major]).List;
		cMinorItem item = (cMinorItem)list[minor];
		return item.Help;
	}

	/// <summary>
	/// Splits on "&amp;&amp;" and reads the fields three per row: major title, minor title, help
	/// suffix. An empty major field adds the row to the previous major, so the first row must name
	/// one. Extra fields beyond a multiple of three are ignored. For example,
	/// "A&amp;&amp;a1&amp;&amp;1&amp;&amp;&amp;&amp;a2&amp;&amp;2" gives major A with minors a1
	/// (Help1) and a2 (Help2), and the method returns 2.
	/// </summary>
	int ParseText( string text ){
		m_HelpItemList = new ArrayList();
		string[] separators = {"&&"};
		string[] texts = text.Split(separators,System.StringSplitOptions.None);
		int row = texts.Length / 3;
		int major_id = 0;
		int minor_id = 0;
		cMajorItem major = null;
		cMinorItem minor = null;
		
		int idx=0;
		for(int i=0;i<row;i++){
			if( texts[idx]!=string.Empty ){
				major = new cMajorItem();
				major.ID = major_id++;
				major.Text = texts[idx];
				minor_id=0;
				m_HelpItemList.Add(major);
			}
			
			idx++;
			
			minor = new cMinorItem();
			minor.ID = minor_id++;
			minor.Text = texts[idx];
			
			idx++;
			minor.Help = "Help"+texts[idx];
			
			idx++;
			

			major.List.Add(minor);
		}
		
		// row is reused to return the largest minor count among the majors.
		row=0;
		foreach( cMajorItem par in m_HelpItemList){
			if( par.List.Count > row ){
				row = par.List.Count;
			}
		}
		
		return row;
	}
	
	void ListTutorial()
	{
		m_TutorialItemList = GameManager.ParamManager.TutorialTable.getHelpList();
	}
	
	void OpenMailTo(string text)
	{
		// Only the link text "mailto" opens mail; any other link is ignored.
		if(text != "mailto"){
			return;
		}
		
		
		// お問い合わせ用のメールを起動します
		Network.cNetworkManager nm = Network.cNetworkManager.GetInstance();
		// Empty if no device ID has been stored in PlayerPrefs.
		string deviceid = PlayerPrefs.GetString("PLAYERPREFS_DEVICE_ID",string.Empty);
		string device = SystemInfo.deviceModel;
		device = device + "/" + SystemInfo.operatingSystem;
		
		
		string format = Text.Get("SupportMain") + Text.Get("SupportAppName");
		format += string.Format(Text.Get("SupportAppVer"),nm.AppVersion);
		format += string.Format(Text.Get("SupportDlcVer"),nm.DlcVersion);
		format += string.Format(Text.Get("SupportUserID"),GameManager.ParamManager.Player.ID);
		format += string.Format(Text.Get("SupportUserCode"),deviceid);
		format += string.Format(Text.Get("SupportPlatform"),device);
		
		string address = Text.Get("SupportMailAddress");
		string subject = Text.Get("SupportSubject");
		
		// Subject and body are URL-escaped; the address is inserted as is.
		subject = WWW.EscapeURL(subject);
		format = WWW.EscapeURL(format);
		
		
		Application.OpenURL("mailto:"+address+"?subject="+subject+"&body="+format);
		
		// The log holds only the address and subject, not the body with the user details.
		Debug.Log("mailto:"+address+"?subject="+subject);
	
	}
	
	/// <summary>
	/// Builds the tutorial UI for one entry, runs it to completion, then destroys it before control
	/// returns to the tutorial list.
	/// </summary>
	IEnumerator ExecuteTutorial(cTutorialData data)
	{
		cPrefabControllerCommonUITutorial prefab = new cPrefabControllerCommonUITutorial(this);

		yield return cGameManager.StartCoroutine( prefab.create(data,true) );
		yield return cGameManager.StartCoroutine( prefab.execute() );
		prefab.Destroy();
	}
	#endregion

}

}
