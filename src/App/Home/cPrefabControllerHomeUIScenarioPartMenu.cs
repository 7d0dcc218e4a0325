/*
 * Binds the scenario part screen's menu widgets by their indexer keys in Awake. Each Update then
 * samples button states into press flags, which the selection screen polls through the read-only
 * properties. While the controller is not yet initialized or is playing an animation, the flags
 * are not recomputed and keep their last values. Prev and Next can also be triggered by a
 * horizontal swipe, but only when the matching arrow is active and no generic menu or dialog is
 * open. The setters update the title digits, the arrows, and the difficulty label and colour, and
 * they place a stamina gauge under a named anchor.
 */
using UnityEngine;
namespace Samurai.App.Home {
public class cPrefabControllerHomeUIScenarioPartMenu : aPrefabController {
	//
	public bool MenuPress		{ get { return m_MenuPress; } }
	public bool BackPress		{ get { return m_BackPress; } }
	public bool ScenarioPress	{ get { return m_ScenarioPress; } }
	public bool DifficultPress	{ get { return m_DifficultPress; } }
	public bool PrevPress		{ get { return m_PrevPress; } }
	public bool NextPress		{ get { return m_NextPress; } }
	//
	public cPrefabControllerHomeUIScenarioPartMenu( aSceneController parentScene )
		:base( parentScene ) {
	}
	public override void Awake() {
		// Prev and Next are kept twice: as whole objects, whose active state gates swipes, and as
		// buttons, which give click input.
		Samurai.UI.cMbUIControlIndexer iu = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_MenuButton = iu.getComponent< Samurai.UI.cMbUIControlButton >( "Menu" );
		m_BackButton = iu.getComponent< Samurai.UI.cMbUIControlButton >( "Back" );
		m_ScenarioButton = iu.getComponent< Samurai.UI.cMbUIControlButton >( "Story" );
		m_DifficultButton = iu.getComponent< Samurai.UI.cMbUIControlButton >( "Difficulty" );
		m_Prev = iu.getGameObject( "Prev" );
		m_Next = iu.getGameObject( "Next" );
		m_PrevButton = iu.getComponent< Samurai.UI.cMbUIControlButton >( "Prev/Btn" );
		m_NextButton = iu.getComponent< Samurai.UI.cMbUIControlButton >( "Next/Btn" );
		m_Swipe = iu.getComponent< Samurai.UI.cMbUIControlSwipe >( "Swipe" );
		m_Num10 = iu.getComponent<UISprite>( "Num10" );
		m_Num01 = iu.getComponent<UISprite>( "Num01" );
		m_Title = iu.getComponent< UILabel >( "Title/Label" );
		m_Difficulty = iu.getComponent< UILabel >( "Difficulty/Label" );
		m_DifficultyButtonSprite = iu.getComponent< UISprite >( "DifficultyButtonSprite" );
		m_StaminaParent = iu.getGameObject( "StaminaParent" );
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
		// Each flag is true only on a frame where its button's state equals Release, and is false
		// on every other frame.
		m_MenuPress = m_MenuButton.State == eBtnState.Release;
		m_BackPress = m_BackButton.State == eBtnState.Release;
		m_ScenarioPress = m_ScenarioButton.State == eBtnState.Release;
		m_DifficultPress = m_DifficultButton.State == eBtnState.Release;
		// A right swipe means previous and a left swipe means next. Each needs its arrow to be
		// active in the hierarchy, so it cannot step to a story that setChangeButton has hidden.
		bool sprev = m_Prev.activeInHierarchy && isSwipeEnable() && m_Swipe.IsSwipe( eSwipeDirection.Right, 0 );
		bool snext = m_Next.activeInHierarchy && isSwipeEnable() && m_Swipe.IsSwipe( eSwipeDirection.Left, 0 );
		// The sound plays only for swipes; button releases on Prev and Next do not play it here.
		if( sprev == true || snext == true ){
			SoundManager.PlaySE( "se015", false, string.Empty, string.Empty );
		}
		// A button release wins; otherwise the swipe result for that direction is used.
		m_PrevPress = m_PrevButton.State == eBtnState.Release ? true : sprev;
		m_NextPress = m_NextButton.State == eBtnState.Release ? true : snext;
	}

	/// <summary>
	/// Splits the number into two digit sprites. For example, no 12 gives Num01 "no_mnq_2" and
	/// Num10 "no_mnq_1". For no 7, Num10 is set to "no_mnq_0" but hidden, because no is below 10.
	/// </summary>
	public void setTitle(int no, string name) {
		m_Num01.spriteName = "no_mnq_" + (no % 10);
		m_Num10.spriteName = "no_mnq_" + (no / 10);
		CSTransform.SetSafeActive(m_Num10.gameObject, no >= 10);
		m_Title.text = name;
	}

	/// <summary>
	/// The scenario button's parent is shown only when at least one direction is available, so it
	/// disappears together with both arrows.
	/// </summary>
	public void setChangeButton(bool prev,bool next) {
		CSTransform.SetSafeActive( m_Prev, prev );
		CSTransform.SetSafeActive( m_Next, next );
		CSTransform.SetSafeActive( CSTransform.GetParent( m_ScenarioButton.gameObject ), prev || next );
	}
	
	/// <summary>
	/// The label text comes from the quest table and the button tint from the shared utility, both
	/// keyed by the same difficulty.
	/// </summary>
	public void setDifficulty(Samurai.App.Common.eQuestDifficulty d) {
		m_Difficulty.text = cGameManager.GetInstance().ParamManager.QuestTable.getDifficultyText(d);
		m_DifficultyButtonSprite.color = (Samurai.App.Common.Utility.getDifficultyButtonColor( d ));
	}

	/// <summary>
	/// Swipes are ignored while the generic menu or a dialog is shown, so gestures on those
	/// overlays do not change the story.
	/// </summary>
	private bool isSwipeEnable(){
		if (GenericUI.IsGenericMenuShow == true || GenericUI.IsShowDialog == true) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// The gauge is registered as a child controller. It is then reparented under the stamina
	/// anchor with zero local offset and unit scale, so it takes the anchor's placement and size.
	/// </summary>
	public void SetStaminaGaugeParent(Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge stamina_gauge)
	{
		AddChildPrefabController(stamina_gauge);
		Transform transform = stamina_gauge.Object.transform;
		transform.parent = this.m_StaminaParent.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	//------------------------------------------------------------------------
	// private namepace
	//------------------------------------------------------------------------
	private Samurai.UI.cMbUIControlButton m_MenuButton;
	private Samurai.UI.cMbUIControlButton m_BackButton;
	private Samurai.UI.cMbUIControlButton m_ScenarioButton;
	private Samurai.UI.cMbUIControlButton m_DifficultButton;
	private Samurai.UI.cMbUIControlButton m_PrevButton;
	private Samurai.UI.cMbUIControlButton m_NextButton;
	private Samurai.UI.cMbUIControlSwipe m_Swipe;
	private UISprite m_Num10;
	private UISprite m_Num01;
	private UILabel m_Title;
	private UILabel m_Difficulty;
	private UISprite m_DifficultyButtonSprite;
	private GameObject m_Prev;
	private GameObject m_Next;
	// 入力結果
	private bool m_MenuPress;
	private bool m_BackPress;
	private bool m_ScenarioPress;
	private bool m_DifficultPress;
	private bool m_PrevPress;
	private bool m_NextPress;
	private GameObject m_StaminaParent;
}
}
//-- End of File
