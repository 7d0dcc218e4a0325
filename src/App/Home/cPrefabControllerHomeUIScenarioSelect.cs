/*
 * Shows a scrollable list of stories, one item per playable story, with a marker over the centered
 * item. execute waits until the player picks a story, backs out, or leaves through the generic
 * menu. create builds the items and the screen prefab, and Awake collects the grid, scroll view,
 * buttons and the "PointN" anchors that serve as marker positions. Centering an item makes
 * UICenterOnChild call OnCenter, which records m_Current and moves the marker. On return, Story
 * holds the 1-based pick, holds -1 after leaving for another scene, and is unchanged after back.
 */
using System.Collections;
using UnityEngine;
namespace Samurai.App.Home {
public class cPrefabControllerHomeUIScenarioSelect : aPrefabController {
	//
	public int Story { get { return m_Story; } set { m_Story = value; } }
	public string NextScene { get { return m_NextScene; } }
	//
	public cPrefabControllerHomeUIScenarioSelect(aSceneController parentScene)
		: base(parentScene) {
	}
	//
	public IEnumerator create(Samurai.App.Common.eQuestDifficulty d) {
		// Both arrays are sized to the playable story count; Awake fills m_Point, so it must exist
		// before the screen prefab is instantiated.
		int max = GameManager.ParamManager.QuestTable.getPlayableScenarioQuestMax();
		m_Item = new cPrefabControllerHomeUIScenarioSelectItem[max];
		m_Point = new GameObject[max];
		//
		m_KunoichiMarker = new cPrefabControllerHomeUIQuestMarker(ParentScene);
		yield return cGameManager.StartCoroutine(m_KunoichiMarker.create(GameManager.ParamManager.Player.Kunoichi.ID));
		// アイテムを生成
		cAssetBundle ab = ParentScene.ResourceManager.Load("UI/Home/UIScenarioSelectItem", false);
		while (ab.IsLoading) {
			yield return null;
		}
		// Every item is instantiated from the same bundle before that bundle is unloaded.
		for (int i = 0; i < max; i++) {
			m_Item[i] = new cPrefabControllerHomeUIScenarioSelectItem(ParentScene);
			ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, m_Item[i], eLayer.UI, string.Empty);
		}
		ab.Unload(false);
		// 設定
		ab = ParentScene.ResourceManager.Load("UI/Home/UIScenarioSelect", false);
		while (ab.IsLoading) {
			yield return null;
		}
		ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
		ab.Unload(false);
		// Items are numbered from 1 and added to m_ScrollView and m_Grid, which Awake sets, so
		// this runs only after the screen prefab is instantiated.
		for (int i = 0; i < max; i++) {
			// 設定
			m_Item[i].set(i + 1);
			m_Item[i].addTo(this.m_ScrollView, this.m_Grid);
			m_Item[i].Show(0f);
		}
		// マーカー用設定
		m_KunoichiMarker.setRootObject(Object, false, true);
		// The marker's input mode is saved and switched to NoInput; execute restores it, so the
		// marker cannot be pressed before the screen runs.
		m_MarkerMode = m_KunoichiMarker.Mode;
		m_KunoichiMarker.Mode = eBtnInputMode.NoInput;
	}


	public override void OnDestroy() {
		if (m_Item != null) {
			for (int i = 0; i < m_Item.Length; i++) {
				if (m_Item[i] != null) {
					m_Item[i].Destroy(true);
					m_Item[i] = null;
				}
			}
			//
			if (m_KunoichiMarker != null) {
				m_KunoichiMarker.Destroy(true);
				m_KunoichiMarker = null;
			}
		}
	}
	// くノ一変更
	public IEnumerator ChangeKunoichi( Samurai.App.Common.cKunoichi prev ){
		// The new character's mark atlas is fully loaded before the previous one is released.
		Samurai.App.Common.cPlayer player = ParamManager.Player;
		ArrayList corList = new ArrayList();
		cCoroutine.Pool( player.Kunoichi.loadMarkAtlas(false), corList, false );
		while (cCoroutine.Run(corList) == true) {
			yield return null;
		}
		prev.releaseMarkAtlas();
	}
	//
	public IEnumerator execute() {
		Show(0f);
		for (int i = 0; i < m_Item.Length; i++) {
			m_Item[i].Show(0f);
		}
		// Story is 1-based, so setCenter gets m_Story - 1. An out-of-range value leaves m_Current
		// unchanged.
		reset();
		setCenter(m_Story - 1);
		//
		m_KunoichiMarker.Position = m_Point[m_Current].transform.position;
		m_KunoichiMarker.Show(0f);
		m_KunoichiMarker.Mode = m_MarkerMode;
		//
		ParentScene.GenericUI.FadeIn(0f);
		bool loop = true;
		while (loop) {
			yield return null;
			// With the generic menu open, a non-empty next scene sets Story to -1 and exits.
			// Otherwise, a changed character swaps the marker, loads the new atlas and releases
			// the old one.
			if (GenericUI.IsGenericMenuShow == true) {
				m_NextScene = GenericUI.GetNextSceneName();
				if (m_NextScene != string.Empty) {
					m_Story = -1;
					break;
				}
				Samurai.App.Common.eKunoichi kunoID = ParamManager.Player.Kunoichi.ID;
				if (m_KunoichiMarker.KunoichiID != kunoID) {
					Samurai.App.Common.cKunoichi prevKunoichi = ParamManager.Player.findKunoichi(m_KunoichiMarker.KunoichiID);
					Samurai.App.Common.cKunoichi nowKunoichi = ParamManager.Player.Kunoichi;
					yield return m_KunoichiMarker.change( kunoID );
					yield return nowKunoichi.loadMarkAtlas(false);
					prevKunoichi.releaseMarkAtlas();
				}
			} else {
				if( m_MenuPress == true ){
					GenericUI.ShowGenericMenu();
				} else if (m_BackPress == true || BackButton == true) {
					break;
				} else if (m_KunoichiMarker.Press == true) {
					m_Story = m_Current + 1;
					break;
				}
				for (int i = 0; i < m_Item.Length; i++) {
					if (m_Item[i].Press == true) {
						m_Story = i + 1;
						// The inner break exits only the item loop, so loop is cleared as well to
						// end the outer loop.
						loop = false;
						break;
					}
				}
			}
		}
		ParentScene.GenericUI.FadeOut(0f);
		while (ParentScene.GenericUI.IsFadePlaying) {
			yield return null;
		}
		//
		while (m_KunoichiMarker.IsPlaying) {
			yield return null;
		}
		Hide(0f);
		for (int i = 0; i < m_Item.Length; i++) {
			m_Item[i].Hide(0f);
		}
	}
	//
	private void OnCenter(GameObject obj) {
		// Centering the third item, for example, sets m_Current to 2, enables that item, disables
		// the rest, and slides a shown marker to the third point.
		if (m_Item != null) {
			for (int i = 0; i < m_Item.Length; i++) {
				if (m_Item[i] != null) {
					if (m_Item[i].Object == obj) {
						bool change = (m_Current != i) ? true : false;
						m_Current = i;
						m_Item[i].enable(true);
						// マーカーの移動
						if (change == true) {
							if (m_KunoichiMarker.IsShow == true) {
								m_KunoichiMarker.MoveTo(m_Point[m_Current].transform.position);
							}
						}
					} else {
						m_Item[i].enable(false);
					}
				}
			}
		}
	}
	public void reset() {
		// The grid is repositioned before the scroll view resets, so the bounds reflect the
		// laid-out items.
		m_Grid.Reposition();
		m_ScrollView.ResetPosition();
		m_ScrollView.InitScrollBounds(false, true);
	}
	//------------------------------------------------------------------------
	// override
	//------------------------------------------------------------------------
	public override void Awake() {
		Samurai.UI.cMbUIControlIndexer ui = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_Grid = ui.getGameObject("Grid").GetComponent<UIGrid>();
		m_CenterOnChild = ui.getGameObject("Grid").GetComponent<UICenterOnChild>();
		// スクロールビュー
		m_ScrollView = ui.getGameObject("ScrollView").GetComponent<UIScrollView>();
		m_MenuButton = ui.getUIController< Samurai.UI.cMbUIControlButton >("Menu");
		m_BackButton = ui.getUIController< Samurai.UI.cMbUIControlButton >("Back");
		//
		int i = 0;
		while (true) {
			// Points are hidden and used only as marker positions; points beyond the story count
			// are ignored.
			GameObject point = ui.getGameObject("Point" + (i + 1));
			if (point == null) {
				break;
			}
			CSTransform.SetSafeActive(point, false);
			if (i < m_Point.Length) {
				m_Point[i] = point;
			}
			i++;
		}
		m_CenterOnChild.onCenter = new UICenterOnChild.OnCenterCallback(OnCenter);
		// Dragging is turned off when there is at most one point to scroll between.
		m_ScrollView.disableDragIfFits = m_Point.Length <= 1;
		ShowInit();
	}
	public override void Start() {
		InitializeEnd();
	}
	public override void Update() {
		if (IsInitialize == false) {
			return;
		}
		if (IsPlaying == true) {
			return;
		}
		m_MenuPress = m_MenuButton.State == eBtnState.Release;
		m_BackPress = m_BackButton.State == eBtnState.Release;
	}
	private void setCenter(int index) {
		// An index outside the item range is ignored, leaving the current item and the centering
		// as they were.
		if (index >= 0 && index < m_Item.Length) {
			m_Current = index;
			m_CenterOnChild.CenterOn(m_Item[index].Object.transform);
			m_Item[index].change(true);
			m_Item[index].enable(true);
		}
	}
	//------------------------------------------------------------------------
	// private namepace
	//------------------------------------------------------------------------
	private cPrefabControllerHomeUIScenarioSelectItem[] m_Item;
	private cPrefabControllerHomeUIQuestMarker m_KunoichiMarker;				// くノ一マーカー
	private eBtnInputMode m_MarkerMode;
	private int m_Story;
	private int m_Current;
	private UICenterOnChild m_CenterOnChild;
	private UIScrollView m_ScrollView;
	private UIGrid m_Grid;
	private Samurai.UI.cMbUIControlButton m_MenuButton;
	private Samurai.UI.cMbUIControlButton m_BackButton;
	private GameObject[] m_Point;
	private bool m_MenuPress;
	private bool m_BackPress;
	private string m_NextScene;						// 次シーン名
}
}
//-- End of File
