/*
 * Drives one character thumbnail widget. A coroutine loads and instantiates the thumbnail prefab,
 * then Awake caches its named children through the indexer and sets a neutral look. setKunoichi
 * then switches badges, grade text, element icon and frame colours for the assigned character or
 * for an empty slot. The figure sprite's atlas is loaded and released separately by the loadAtlas
 * and releaseAtlas coroutines, which share the State_Lock and State_RequestCoroutine flags so a
 * load and a release of the same thumb do not overlap. Once initialization has ended, Update turns
 * the button state into the Press and Hold properties each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Common {
		#region くのいちサムネイル
public class cPrefabControllerCommonKunoichiThumb : iPrefabControllerCommonThumb {
	/// <summary>
	/// リスト用サイズ倍率
	/// </summary>
	public const float	LIST_SCALE = 0.9f;

	/// <summary>
	/// Character currently shown; null means an empty slot. setEmpty and setBlank clear it, and
	/// reload re-applies it.
	/// </summary>
	private cKunoichi				m_Kunoichi;

	private cMbUIControlIndexer		m_Indexer;
	private UISprite				m_Figure;
	private GameObject				m_FigUnknown;
	private GameObject				m_Empty;
	private GameObject				m_Blank;
	private UILabel					m_BlankLabel;
	private GameObject				m_Party;
	private GameObject				m_Tower;
	private GameObject				m_PartyTower;
	private GameObject				m_Lock;
	private UISprite				m_Equip;
	private GameObject				m_Grade;
	private UILabel					m_GradeNum;
	private GameObject				m_Info;				// ツリー
	private GameObject				m_Level;
	private GameObject				m_InfoText;			// 職業や修行回数等が表示される
	private GameObject				m_Element;
	private GameObject				m_CatalogNo;
	private UISprite				m_Frame;
	private UISprite				m_BaseShadow;
	private int						m_No;
	private cMbUIControlButton		m_Button;
	private bool					m_ButtonPress;
	private bool					m_ButtonHold;
	
	/// <summary>
	/// Stored so that setKunoichi and setUnknown can re-apply the catalog look after other setters
	/// have changed visibility.
	/// </summary>
	private bool					m_isCatalog;
	/// <summary>
	/// Handle returned by the fade-in manager, kept so a later atlas load can remove the sprite
	/// before registering it again.
	/// </summary>
	private cUIWidgetFadeIn			m_figureFadeIn;

	public cPrefabControllerCommonKunoichiThumb( aSceneController parentScene )
			: base( parentScene ) { }
	public override bool Press{ get{ return m_ButtonPress; } }
	public override bool Hold{ get{ return m_ButtonHold; } }
	
		public GameObject BlankObject { get { return m_Blank; } }

	/////////////////////////////////////////////////////////////
	// 自分実装
	/////////////////////////////////////////////////////////////
	//---------------------------------------------------//
	// prefab読み込み
	// layer：uiパネルの配置レイヤーの選択（フォーカスと操作の関係で結果が変わる場合があるよ）
	//---------------------------------------------------//
	public IEnumerator create( eLayer layer = eLayer.UI, float scale_xy = 1.0f ) {
		// Must run as a coroutine: it yields each frame until the bundle finishes loading, and
		// only then instantiates the prefab into this controller on the given layer.
		cResourceManager rm = ParentScene.ResourceManager;
		
		cAssetBundle ab = rm.Load( "UI/Common/KunoichiThumb" );
		while( ab.IsLoading ){ yield return null; }
		rm.InstantiatePrefabUI( ab.Object, this, layer );
		ab.Unload( false );

		// setThumbScale reads the BoxCollider and indexer on Object, so it can only run after the
		// prefab has been instantiated.
		setThumbScale( scale_xy );
	}

	//---------------------------------------------------//
	// prefabから情報抽出してから恐る恐る使ってくだされ…
	//---------------------------------------------------//
	public override void Awake() {
		// Every child below is found by name through the indexer, so these names must match the
		// prefab hierarchy.
		m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
		m_Button = CSTransform.GetSafeComponent<cMbUIControlButton>( Object );

		m_Figure = m_Indexer.getComponent<UISprite>( "Figure" );
		m_FigUnknown = m_Indexer.getGameObject( "Unknown" );
		m_Party = m_Indexer.getGameObject( "Party" );
		m_Tower = m_Indexer.getGameObject( "Tower" );
		m_PartyTower = m_Indexer.getGameObject( "PartyTower" );
		m_Lock = m_Indexer.getGameObject( "Lock" );
		m_Equip = m_Indexer.getComponent<UISprite>( "Equip" );
		m_Grade = m_Indexer.getGameObject( "Grade" );
		m_GradeNum = m_Indexer.getComponent<UILabel>( "Grade/Num" );
		m_Info = m_Indexer.getGameObject( "Info" );
		m_Empty = m_Indexer.getGameObject( "Empty" );
		m_Level = m_Indexer.getGameObject( "Level" );
		m_InfoText = m_Indexer.getGameObject( "Count" );
		m_Element= m_Indexer.getGameObject( "Element" );
		m_CatalogNo = m_Indexer.getGameObject( "No" );
		m_Frame = m_Indexer.getComponent<UISprite>( "Frame" );
		m_BaseShadow = m_Indexer.getComponent<UISprite>( "BaseShadow" );
		m_Blank = m_Indexer.getGameObject( "Blank" );
		m_BlankLabel = m_Indexer.getComponent<UILabel>( "BlankLabel" );
		
		CSTransform.SetSafeActive( m_FigUnknown, false );
		
		check(0); // とりあえずチェック
		setCatalogStyle(false); // 実績閲覧用(aptで別にシーンが切り替わるのが不便だから追加)
		setUnknown(false);
		
		CSTransform.SetSafeActive( m_Empty, false );
		CSTransform.SetSafeActive( m_Blank, false );
		// setUnknown(false) just hid m_Info because catalog style is off; this line turns it back
		// on as the initial state.
		CSTransform.SetSafeActive( m_Info, true );
		ShowInit();
	}

	public override void Start() {
		InitializeEnd();
	}

	public override void Update() {
		// While uninitialized or playing, Press and Hold keep whatever values they had on the last
		// updated frame.
		if (!IsInitialize) { return; }

		if (IsPlaying) { return; }

		// Press is true only on frames where the button reports Release, so it marks a completed
		// tap rather than a held finger.
		m_ButtonPress = (m_Button.State == eBtnState.Release);
		m_ButtonHold  = (m_Button.State == eBtnState.Hold);
	}

	public override void addTo( UIScrollView view, UIGrid grid ) {
		grid.AddChild( Object.transform );
		
		// The root needs a UIDragScrollView; pointing it at the view lets a drag that starts on
		// the thumb scroll the list.
		Object.GetComponent< UIDragScrollView >().scrollView = view;
	}

	//---------------------------------------//
	// サムネを最新状態にする
	//---------------------------------------//
	public void reload() {
		// Re-applies the same character so the badges and colours pick up any change in its data.
		setKunoichi( m_Kunoichi );
	}

	//---------------------------------------//
	// 以降、setter。UIから来るので、prefabにアクセスして表示を変更する
	//---------------------------------------//
	public void setKunoichi(cKunoichi kunoichi){
		m_Kunoichi = kunoichi;

		// setBlank hides the frame, so every assignment turns it back on, including the null case.
		m_Frame.gameObject.SetActive(true);

		// With no character, setSimple hides the badges and info tree, and the unknown overlay is
		// re-applied only when Unknown is set. Empty and Blank keep their current state.
		if(m_Kunoichi == null) {
			// カラだったら
			setSimple();
			if(Unknown) {
				setUnknown(Unknown);
			}
			return;
		}
		
		
		// 表示・非表示
		setInfoText(true);
		setElement(true);

		CSTransform.SetSafeActive( m_Empty, false );
		CSTransform.SetSafeActive( m_Blank, false );

		// 変更
		m_GradeNum.text = string.Format("{0:00}", m_Kunoichi.Grade );

		UpdateIcons();

		CSTransform.SetSafeActive( m_FigUnknown, Unknown );

		// Applied last so the catalog number and info text follow the stored mode after the
		// setters above have run.
		setCatalogStyle( m_isCatalog );
	}
	
	public override System.Collections.IEnumerator loadAtlas() {
		onState( State_RequestCoroutine );
		
		// With no character the flags are still cleared, so a caller waiting on State_Lock or State_RequestCoroutine is
		// never left waiting.
		if( m_Kunoichi == null ){ offState( State_Lock ); offState( State_RequestCoroutine ); yield break; }
		
		// State_Lock marks an atlas load or release in progress; waiting here keeps a load and a
		// release of the same thumb from running at once.
		while( checkState( State_Lock ) ){ yield return null; } // タッチ管理に参加してたら終わるの待ち
		
		if( Atlas == null ){
			onState( State_Lock );
			
			if( m_Kunoichi != null ){
				// When loadAtlasNoWaitReference is set and isLoadedThumbAtlasAndAddRefer returns
				// true, the load coroutine is skipped. Otherwise this waits for loadThumbAtlas to
				// finish.
				if( !loadAtlasNoWaitReference || !m_Kunoichi.Data.isLoadedThumbAtlasAndAddRefer() ){
					yield return m_Kunoichi.loadThumbAtlas( false );
				}
				Atlas = m_Kunoichi.getThumbAtlas();
				
				if( Atlas != null ){
					CSTransform.SetSafeActive( m_Figure.gameObject, true );
				}
				
				// An unknown character keeps its overlay and gets no figure sprite, but Atlas is
				// still stored so releaseAtlas will free it.
				if( !Unknown ){
					CSTransform.SetSafeActive( m_FigUnknown, false );
					CSTransform.SetSafeActive( m_Figure.gameObject, true );
					
					m_Figure.atlas = Atlas;
					m_Figure.spriteName = "thumbnail";
					
					// The previous fade registration is removed first so the same sprite is not
					// registered twice.
					if( fadeInUsed ){
						if( m_figureFadeIn != null ){
							m_figureFadeIn.RemoveSprite( m_Figure );
						}
						m_figureFadeIn = GameManager.UIWidgetFadeInManager.AddSprite( m_Figure );
					}
				}
			}
		}
		
		offState( State_Lock );
		offState( State_RequestCoroutine );
	}
	
	public override System.Collections.IEnumerator releaseAtlas() {
		onState( State_RequestCoroutine );
		
		if( m_Kunoichi == null ){ offState( State_Lock ); offState( State_RequestCoroutine ); yield break; }
		
		// Clearing State_RequestRelease first means nothing waiting on it has to wait for this release.
		offState( State_RequestRelease ); // これがわかってたら待つ必要ない
		
		while( checkState( State_Lock ) ){ yield return null; } // タッチ管理に参加してたら終わるの待ち
		
		if( Atlas != null ){
			onState( State_Lock );
			
			if( m_Kunoichi != null ){
				// The sprite and the stored Atlas are both cleared before the release, so the
				// sprite never points at a released atlas.
				m_Figure.atlas = Atlas = null;
				
				m_Kunoichi.releaseThumbAtlas();
			}
		}
		
		offState( State_Lock );
		offState( State_RequestCoroutine );
	}
	
	/// <summary>
	/// Returns null when the release finished right here. When a lock is held, it returns the
	/// releaseAtlas coroutine, which the caller has to run.
	/// </summary>
	public System.Collections.IEnumerator tryNoWaitReleaseAtlasAndGetCoroutine() {
		if( checkState( State_Lock ) ){
			// タッチ管理に参加してたら終わるの待つコルーチン返す
			return releaseAtlas();
		}
		
		if( m_Kunoichi != null && Atlas != null ){
			m_Figure.atlas = Atlas = null;
			
			m_Kunoichi.releaseThumbAtlas();
		}
		
		return null;
	}
	
	public override void setFigureColor(Color color)
	{
		m_Figure.color = color;
	}
	
	public override void hideFigure()
	{
		if(m_Figure != null) {
			// m_Figure is assigned only in Awake, so this check covers calls made before then.
			CSTransform.SetSafeActive(m_Figure.gameObject, false);
		}
	}

	public override void showFigure()
	{
		if(m_Figure != null) {
			CSTransform.SetSafeActive(m_Figure.gameObject, true);
		}
	}

	public cKunoichi Kunoichi {
		get { return ( m_Kunoichi ); }
		set { setKunoichi( value ); }
	}

	public void setParty( bool flag ) {
		CSTransform.SetSafeActive( m_Party, false );
		CSTransform.SetSafeActive( m_Tower, false );
		CSTransform.SetSafeActive( m_PartyTower, false );
	}

	public void setLock( bool flag ) {
		CSTransform.SetSafeActive( m_Lock, flag );
	}


	public void setEquip( bool flag ) {
		if(flag) {
			string SpriteName = "sm_equipment_e";
			
			cWeapon weaponData = m_Kunoichi.Weapon;
			if(weaponData != null) {
				// A broken weapon gets the break icon; with no weapon, the default equipment icon
				// stays.
				SpriteName = weaponData.Break ? "sm_break" : "sm_equipment_e";
			}

			m_Equip.spriteName = SpriteName;
		}
		// Visibility always follows flag; when flag is false the sprite name keeps its previous
		// value.
		CSTransform.SetSafeActive( m_Equip.gameObject, flag );
	}

	public void setGrade( bool flag ) {
		// The grade badge is never shown without a character, whatever flag says.
		if(m_Kunoichi == null) {
			CSTransform.SetSafeActive( m_Grade, false );
		} else {
			CSTransform.SetSafeActive( m_Grade, flag );
		}
	}

	public void setInfoText(bool flag) {
		CSTransform.SetSafeActive( m_InfoText, false );
		CSTransform.SetSafeActive( m_Level, false );
	}

	public void setElement(bool flag) {
		CSTransform.SetSafeActive( m_Element, flag );
		
		// Unknown takes precedence: the Max element icon, a white frame and a gray shadow hide the
		// real element. With no character and not unknown, neither branch runs and the colours
		// keep their previous values.
		if(Unknown) {
			m_Element.GetComponent<UISprite>().spriteName = Utility.getElementIconName( eElement.Max );
			m_Frame.color = Color.white;
			m_BaseShadow.color = Color.gray;
		}
		else if(m_Kunoichi != null) {
			m_Element.GetComponent<UISprite>().spriteName = Utility.getElementIconName( m_Kunoichi.Element );
			m_Frame.color = m_Kunoichi.Data.Color1;
			m_BaseShadow.color = getBaseColor( m_Kunoichi.Element );
		}
	}
	
	public void setCatalog( bool flag ) {
		CSTransform.SetSafeActive( m_CatalogNo, flag );
	}

	public void UpdateIcons() {
		setSimple();
	}
	
	/// <summary>
	/// Hides the equip, lock, grade and party badges and the info tree. Empty, blank and catalog
	/// views and UpdateIcons all share it.
	/// </summary>
	private void setSimple()
	{
		setEquip( false );
		setLock( false );
		setGrade( false );
		setParty( false );
		
		CSTransform.SetSafeActive( m_Info, false );
	}
	
	/// <summary>
	/// カタログ表示に切り替え
	/// </summary>
	public void setCatalogStyle(bool flag = false) {
		m_isCatalog = flag;
		setCatalog(m_isCatalog);

		// Catalog view shows no badges, so setSimple clears them here.
		if(m_isCatalog) {
			setSimple();
		}

		setInfoText(!m_isCatalog);
	}
	
	public virtual void setEmpty() {
		m_Kunoichi = null;
		setSimple();
		// Empty and Blank are exclusive: showing one always hides the other.
		CSTransform.SetSafeActive( m_Empty, true );
		CSTransform.SetSafeActive( m_Blank, false );
	}
	
	public virtual void setBlank( bool friendDisable = false ) {
		m_Kunoichi = null;
		setSimple();
		CSTransform.SetSafeActive( m_Empty, false );
		CSTransform.SetSafeActive( m_Blank, true );
		// friendDisable picks the rental-disabled message; otherwise the generic blank text is
		// shown.
		m_BlankLabel.text = ( !friendDisable ) ? Text.Get( "CommonThumbBlank" ) : Text.Get( "HomeQuestEntry_RentalDisable" );
		m_Frame.gameObject.SetActive(false);
	}

	public override void setUnknown( bool flag = false ){
		m_Unknown = flag;
		CSTransform.SetSafeActive( m_FigUnknown, Unknown );
		setElement( true );
		// When the unknown flag is set, the info tree is visible only in catalog mode.
		CSTransform.SetSafeActive( m_Info, m_isCatalog );
	}
	
	
	//---------------------------------------//
	// 属性色取得
	//---------------------------------------//
	public static Color getBaseColor(eElement e) {
		// Dividing each 0–255 component by 255 gives Unity's 0–1 range, e.g. 125/255 ≈ 0.49. An
		// element not listed here, Max included, falls through to the last colour.
		switch(e) {
			case eElement.Fire:    return new Color( 125 / 255.0f, 0 / 255.0f, 0 / 255.0f );
			case eElement.Water:   return new Color( 0 / 255.0f, 93 / 255.0f, 179 / 255.0f );
			case eElement.Thunder: return new Color( 198 / 255.0f, 140 / 255.0f, 0 / 255.0f );
			case eElement.Wind:    return new Color( 90 / 255.0f, 208 / 255.0f, 24 / 255.0f );
			case eElement.Light:   return new Color( 160 / 255.0f, 160 / 255.0f, 160 / 255.0f );
			case eElement.Dark:    return new Color( 93 / 255.0f, 0 / 255.0f, 142 / 255.0f );
		}
		return new Color( 124 / 255.0f, 95 / 255.0f, 71 / 255.0f );
	}
	
	//---------------------------------------//
	// サイズ変更
	//---------------------------------------//
	public override void setThumbScale( float xy ){
		BoxCollider collider = Object.GetComponent<BoxCollider>();
		// The touch box is 110 units square at scale 1; LIST_SCALE 0.9 gives 99 × 99. The
		// Container is scaled by the same factor so the visuals and the touch area match.
		collider.size = new Vector3( xy*110, xy*110, 0 );

		cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
		GameObject gameObject = indexer.getGameObject( "Container" );
		gameObject.transform.localScale = new Vector3( xy, xy, 1 );
	}
	
	//---------------------------------------//
	// 入力モードの切り替え
	//---------------------------------------//
	public override void setButtonMode( eBtnInputMode mode ){
		m_Button.Mode = mode;
	}
	
	//---------------------------------------//
	// 非表示
	//---------------------------------------//
	public override void Hide( float delay = 0.0f ){
		// The button is reset before hiding so a held or pressed state does not carry over to the
		// next show.
		m_Button.Reset();
		base.Hide( delay );
	}
	

	//---------------------------------------//
	// ボタン押下を有効・無効に
	//---------------------------------------//
	public override void enableButton( bool flag, bool fade = true ){
		BoxCollider collider = Object.GetComponent<BoxCollider>();
		if( collider != null ){
			// Turning the collider off stops touches from reaching the button at all, on top of
			// what the base class does.
			collider.enabled = flag;
		}

		base.enableButton( flag, fade );
	}
	public override void ResetHold(){
		// NGUI's UICamera.Notify sends OnPress(false) to the button, ending a held press as if the
		// finger had lifted.
		UICamera.Notify( m_Button.gameObject,"OnPress",false );
	}
}
	#endregion
}
