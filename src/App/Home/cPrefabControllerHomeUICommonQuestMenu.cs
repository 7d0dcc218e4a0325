/*
 * Builds and runs the quest menu overlay shared by the home quest screens. create makes a stamina
 * gauge child and loads the UIQuestCommon prefab, then moves the gauge under the StaminaParent
 * node that Awake finds by name. Update copies each button's release state into a press flag, and
 * callers read those flags once per frame. The menu holds either a field prefab or an event image
 * as its background, never both while they change through changeField and changeEventImage. Each
 * of these clears the other kind, loads the new one, waits for the old one to finish animating,
 * destroys it and registers the new one as a child. OnDestroy destroys whichever is left.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUICommonQuestMenu : aPrefabController
	{
		/// <summary>
		/// Tween indices played on the current field or event image: TWEEN_SHOW in
		/// MoveQuestEntryPos and TWEEN_HIDE in MoveDefaultPos.
		/// </summary>
		const int TWEEN_SHOW = 10;
		const int TWEEN_HIDE = 11;
		
		GameObject m_KunoichiBtnObj = null;
		GameObject m_IntimacyBtnObj = null;
		GameObject m_KunoichiSealObject = null;
		GameObject m_DifficultyRoot = null;
		GameObject m_DifficultyButtonRoot = null;
		
		UISprite m_SelectedDifficulty = null;
		UILabel m_Title = null;
		
		cMbUIControlButton m_MenuButton = null;
		cMbUIControlButton m_BackButton = null;
		cMbUIControlButton m_KunoichiButton = null;
		cMbUIControlButton m_IntimacyButton = null;
		cMbUIControlButton m_IntimacyCloseButton = null;
		cMbUIControlButton m_DifficultyButton = null;
		
		UILabel m_DifficultyLabel = null;
		UISprite m_DifficultyButtonSprite = null;
		
		UISprite m_MenuButtonSprite = null;
		UISprite m_BackButtonSprite = null;
		
		cMbUIInOutAnimationGeneralMove m_TitleAnim = null;
		cMbUIInOutAnimationGeneralMove m_DifficultyAnim = null;
		
		/// <summary>
		/// Update overwrites these flags on every frame it runs, so each one reports only that
		/// frame's release.
		/// </summary>
		bool m_MenuPress = false;
		bool m_BackPress = false;
		bool m_KunoichiPress = false;
		bool m_IntimacyPress = false;
		bool m_IntimacyClosePress = false;
		bool m_DifficultyPress = false;
		
		public bool MenuPress					{ get { return m_MenuPress; } }
		public bool BackPress					{ get { return m_BackPress; } }
		public bool KunoichiPress				{ get { return m_KunoichiPress; } }
		/// <summary>
		/// Unlike the other press flags this one can be set, so a caller can clear it before the
		/// next Update writes it again.
		/// </summary>
		public bool IntimacyPress				
		{ 
			get { return m_IntimacyPress; } 
			set { m_IntimacyPress = value; } 
		}
		public bool DifficultyPress				{ get { return m_DifficultyPress; } }
		
		public void SetDifficultyButtonEnable(bool enable)
		{
			CSTransform.SetSafeActive( m_DifficultyButtonRoot, enable );
		}
		
		/// <summary>
		/// Held for callers only; nothing in this class reads it.
		/// </summary>
		string m_NextScene = null;
		
		public string NextScene
		{
			get { return m_NextScene; }
			set { m_NextScene = value; }
		}
		
		cPrefabControllerHomeUIQuestField	m_Field = null;
		/// <summary>
		/// changeField sets this before its same-id early exit, so it always holds the last
		/// requested field, even when nothing was reloaded.
		/// </summary>
		eFieldType							m_FieldType = eFieldType.None;
		public eFieldType FieldType
		{
			get { return m_FieldType; }
		}
		
		cPrefabControllerHomeUIQuestImage	m_EventImage = null;
		/// <summary>
		/// 0 means no event image; changeEventImage records the requested id here before any
		/// loading.
		/// </summary>
		int									m_EventImageType = 0;
		public int FieldImageType
		{
			get { return m_EventImageType; }
		}
		
		cMbUISimpleFade m_IntimacyEffectObjFade = null;
		cMbCommonUIKunoichiIntimacyEffect m_IntimacyEffectList;
		
		cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;
		GameObject m_StaminaParent = null;
		
		//============================================================================
		// Methods
		//============================================================================
		
		public cPrefabControllerHomeUICommonQuestMenu(aSceneController parentScene) : base(parentScene)
		{
		}
		
		/// <summary>
		/// The gauge is created first and the menu prefab second. The gauge is reparented only
		/// after the prefab exists, because its parent node lives inside that prefab.
		/// </summary>
		public IEnumerator create()
		{			
			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge(ParentScene);
			yield return cGameManager.StartCoroutine(m_UIStaminaGauge.Create(false, false, eLayer.UI_Over));
			
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIQuestCommon", false);
			// Wait one frame at a time until the bundle finishes loading; ab.Object is only read
			// afterwards.
			while (ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI_Over,string.Empty);
			ab.Unload(false);
			
			AddChildPrefabController(m_UIStaminaGauge);
			// m_StaminaParent must already be assigned by Awake at this point, or this reparenting
			// throws.
			m_UIStaminaGauge.Object.transform.parent = m_StaminaParent.transform;
			m_UIStaminaGauge.Object.transform.localPosition = Vector3.zero;
			m_UIStaminaGauge.Object.transform.localScale = Vector3.one;
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer control = this.Object.GetComponent<cMbUIControlIndexer>();
			
			m_MenuButton = control.getGameObject("Menu").GetComponent<cMbUIControlButton>();
			m_BackButton = control.getGameObject("Back").GetComponent<cMbUIControlButton>();
			
			m_MenuButtonSprite	= control.getGameObject("MenuButtonSprite").GetComponent<UISprite>();
			m_BackButtonSprite	= control.getGameObject("BackButtonSprite").GetComponent<UISprite>();
			
			m_KunoichiButton = control.getGameObject("Kunoichi").GetComponent<cMbUIControlButton>();
			m_IntimacyButton = control.getGameObject("Intimacy").GetComponent<cMbUIControlButton>();
			m_IntimacyCloseButton = control.getGameObject("IntimacyCloseButton").GetComponent<cMbUIControlButton>();
			
			m_Title = control.getGameObject("Title/Label").GetComponent<UILabel>();
			m_TitleAnim = control.getComponent<cMbUIInOutAnimationGeneralMove>("Title");
			
			m_KunoichiBtnObj = control.getGameObject("KunoichiButtonObj");
			m_IntimacyBtnObj = control.getGameObject("IntimacyButtonObj");
			m_KunoichiSealObject = control.getGameObject("KunoichiSealObj");
			
			m_IntimacyEffectObjFade = control.getComponent<cMbUISimpleFade>("IntimacyEffectObj");
			m_IntimacyEffectList = control.getComponent<cMbCommonUIKunoichiIntimacyEffect>("IntimacyEffectList");
			
			m_DifficultyRoot = control.getGameObject("DifficultyRoot");
			m_DifficultyButtonRoot = control.getGameObject("DifficultyButtonRoot");
			m_DifficultyButton = control.getComponent<cMbUIControlButton>("DifficultyButton");
			m_DifficultyLabel = control.getComponent<UILabel>("DifficultyLabel");
			m_DifficultyButtonSprite = control.getComponent<UISprite>("DifficultyButtonSprite");
			m_SelectedDifficulty = control.getComponent<UISprite>("SelectedDifficulty");
			m_StaminaParent = control.getGameObject("StaminaParent");
			
			m_DifficultyAnim = control.getComponent<cMbUIInOutAnimationGeneralMove>("DifficultyAnim");
			
			// The intimacy button starts hidden, and the effect list is prepared before any
			// ShowIntimacy call shows it.
			setIntimacyBtnDisplay(false);
			m_IntimacyEffectList.Initialize();
			
			this.ShowInit();
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			// While the menu is not initialized or is still animating, the flags keep last frame's
			// values instead of going false.
			if(!this.IsInitialize) { return; }
			if(this.IsPlaying) { return; }
			
			m_MenuPress = (m_MenuButton.State == eBtnState.Release);
			// The device back input sets both BackPress and the intimacy close flag, so one back
			// press both closes an open intimacy panel and reports a back press.
			m_BackPress = (m_BackButton.State == eBtnState.Release) || this.BackButton;
			m_KunoichiPress = (m_KunoichiButton.State == eBtnState.Release);
			m_DifficultyPress = (m_DifficultyButton.State == eBtnState.Release);
			m_IntimacyPress = (m_IntimacyButton.State == eBtnState.Release);
			m_IntimacyClosePress = (m_IntimacyCloseButton.State == eBtnState.Release) || this.BackButton;
		}
		
		public void setTitle(string title)
		{
			m_Title.text = title;			
		}
		
		/// <summary>
		/// The title and the difficulty panel always animate in or out together.
		/// </summary>
		public void showTitle(bool flag)
		{
			if (flag)
			{
				m_TitleAnim.StartShowAnim();
				m_DifficultyAnim.StartShowAnim();
			}
			else
			{
				m_TitleAnim.StartHideAnim();
				m_DifficultyAnim.StartHideAnim();
			}
		}
		
		/// <summary>
		/// Shows the intimacy effect and waits until Update sets m_IntimacyClosePress from the
		/// close button or back input. If Update stops polling, for example because IsPlaying stays
		/// true, the loop never ends. Afterwards the flag and the button are reset, so the same
		/// release cannot close the next panel at once.
		/// </summary>
		public IEnumerator ShowIntimacy()
		{
			m_IntimacyEffectObjFade.Show();
			SoundManager.PlaySE("se009");
			
			while (true)
			{
				if (m_IntimacyClosePress)
				{
					break;
				}
				
				yield return null;
			}
			
			m_IntimacyEffectObjFade.Hide();
			SoundManager.PlaySE("se003");
			
			m_IntimacyClosePress = false;
			m_IntimacyCloseButton.Reset();
		}
		
		/// <summary>
		/// A loaded field takes priority. The event image is shown or hidden only when no field
		/// exists, and with neither loaded this does nothing.
		/// </summary>
		public void showField(bool flag)
		{
			if (m_Field != null)
			{
				if (flag)
				{
					m_Field.Show();
				}
				else
				{
					m_Field.Hide();
				}
			}
			else if (m_EventImage != null)
			{
				if (flag)
				{
					m_EventImage.Show();
				}
				else
				{
					m_EventImage.Hide();
				}
			}
		}
		
		public cMbUIControlButton MenuButtonControl
		{
			get
			{
				return m_MenuButton;
			}
		}
		
		public cMbUIControlButton BackButtonControl
		{
			get
			{
				return m_BackButton;
			}
		}
		
		/// <summary>
		/// Swaps the field prefab. Example: with field A loaded, changeField(A) only clears any
		/// event image and returns. changeField(None) hides A, loads nothing, waits for A's hide
		/// animation, destroys it and leaves m_Field null.
		/// </summary>
		public IEnumerator changeField(eFieldType id)
		{
			// 背景差分を消去する
			if (m_EventImage != null) { yield return changeEventImage(0); }
			
			m_FieldType = id;
			
			// The requested field is already loaded, so there is nothing to reload.
			if (m_Field != null && m_Field.ID == id) { yield break; }
			
			if (m_Field != null)
			{
				// The old field starts hiding here, so its hide animation can run while the new
				// field loads below.
				m_Field.Hide();
			}
			
			cPrefabControllerHomeUIQuestField p = null;
			
			if (id != eFieldType.None)
			{
				p = new cPrefabControllerHomeUIQuestField(this.ParentScene);
				// The new field finishes creating before the old one is destroyed, so something
				// stays on screen during the load.
				yield return cGameManager.StartCoroutine(p.create(id));
			}
			
			if (m_Field != null)
			{
				// Wait until the hide animation finishes before removing and destroying the old
				// field.
				while (m_Field.IsPlaying) { yield return null; }
				
				this.RemoveChildPrefabController(m_Field);
				m_Field.Destroy(true);
				m_Field = null;
			}
			
			m_Field = p;
			
			if (m_Field != null)
			{
				// Show and register the new field only after it reports initialized.
				while(m_Field.IsInitialize == false) { yield return null; }

				m_Field.Show();
				this.AddChildPrefabController(m_Field);
			}
		}
		
		/// <summary>
		/// クエスト背景差分を変更する
		/// </summary>
		/// <param name="id">差分ID 0で削除</param>
		/// <returns></returns>
		public IEnumerator changeEventImage(int id)
		{
			// Image読み込んでいるクエスト背景画像を消す
			if (m_Field != null) { yield return changeField(eFieldType.None); }
			
			// Follows the same steps as changeField: record the id, exit if unchanged, hide the
			// old image, load the new one, wait for the old one to finish animating, then destroy
			// it and show the new one. An id of 0 removes the image without loading another.
			m_EventImageType = id;
			if (m_EventImage != null && m_EventImage.ID == id) { yield break; }
			
			if (m_EventImage != null)
			{
				m_EventImage.Hide();
			}
			
			cPrefabControllerHomeUIQuestImage p = null;
			
			if (id != 0)
			{
				p = new cPrefabControllerHomeUIQuestImage(this.ParentScene);
				yield return cGameManager.StartCoroutine(p.create(id));
			}
			
			if (m_EventImage != null)
			{
				while (m_EventImage.IsPlaying) { yield return null; }
				
				this.RemoveChildPrefabController(m_EventImage);
				m_EventImage.Destroy(true);
				m_EventImage = null;
			}
			
			m_EventImage = p;
			
			if (m_EventImage != null)
			{
				while(!m_EventImage.IsInitialize) { yield return null; }

				m_EventImage.Show();
				this.AddChildPrefabController(m_EventImage);
			}
		}
		
		/// <summary>
		/// The seal object is active exactly while entry is blocked.
		/// </summary>
		public void setKunoichiSeal(bool cannotEntry)
		{
			CSTransform.SetSafeActive(m_KunoichiSealObject, cannotEntry);
		}
		
		/// <summary>
		/// Children are destroyed at once, without waiting for any animation that is still running.
		/// </summary>
		public override void OnDestroy()
		{
			if (m_Field != null)
			{
				RemoveChildPrefabController(m_Field);
				m_Field.Destroy(true);
				m_Field = null;
			}
			if (m_EventImage != null)
			{
				RemoveChildPrefabController(m_EventImage);
				m_EventImage.Destroy(true);
				m_EventImage = null;
			}
		}
		
		/// <summary>
		/// 難易度設定
		/// </summary>
		/// <param name="d"></param>
		public void setDifficulty(eQuestDifficulty d)
		{
			m_DifficultyLabel.text = cGameManager.GetInstance().ParamManager.QuestTable.getDifficultyText(d);
			m_DifficultyButtonSprite.color = Utility.getDifficultyButtonColor(d);
			
			string sprite_name = null;
			
			// Hard and VeryHard get their own label sprites; Normal and any other value fall
			// through to the normal sprite.
			switch (d)
			{
			case eQuestDifficulty.Hard:		sprite_name = "mnq_difficulty_label_hard";		break;
			case eQuestDifficulty.VeryHard:	sprite_name = "mnq_difficulty_label_vhard";	break;
			case eQuestDifficulty.Normal:
			default:						sprite_name = "mnq_difficulty_label_normal";	break;
			}
			
			if (sprite_name != null)
			{
				m_SelectedDifficulty.spriteName = sprite_name;
			}
		}
		
		/// <summary>
		/// 難易度表示非表示
		/// </summary>
		/// <param name="flag"></param>
		public void setDifficultyDisplay(bool flag)
		{
			CSTransform.SetSafeActive(m_DifficultyRoot, flag);
		}
		
		/// <summary>
		/// スタミナ表示非表示
		/// </summary>
		/// <param name="flag"></param>
		public void setStaminaDisplay(bool flag)
		{
			CSTransform.SetSafeActive(m_StaminaParent, flag);
		}
		
		/// <summary>
		/// 親密度ボタン表示非表示
		/// </summary>
		/// <param name="flag"></param>
		public void setIntimacyBtnDisplay(bool flag)
		{
			CSTransform.SetSafeActive(m_IntimacyBtnObj, flag);
		}
		
		/// <summary>
		/// くのいちチャレンジボタン表示非表示
		/// </summary>
		/// <param name="flag"></param>
		public void setKunoichiBtnDisplay(bool flag)
		{
			CSTransform.SetSafeActive(m_KunoichiBtnObj, flag);
		}
		
		/// <summary>
		/// フィールド・イベント画像をクエスト選択位置にする
		/// </summary>
		public void MoveQuestEntryPos()
		{
			if (m_Field != null)
			{
				// Moves whichever backgrounds exist. With neither loaded this does nothing.
				m_Field.Tween.Play(TWEEN_SHOW, null, false, true);
			}
			if (m_EventImage != null)
			{
				m_EventImage.Tween.Play(TWEEN_SHOW, null, false, true);
			}
		}
		
		/// <summary>
		/// フィールド・イベント画像をデフォルト位置にする
		/// </summary>
		public void MoveDefaultPos()
		{
			if (m_Field != null)
			{
				m_Field.Tween.Play(TWEEN_HIDE, null, false, true);
			}
			if (m_EventImage != null)
			{
				m_EventImage.Tween.Play(TWEEN_HIDE, null, false, true);
			}
		}
		
		/// <summary>
		/// 戻るボタン有効化
		/// </summary>
		public void ShowBackButton()
		{
			// The button object stays active; only its input mode and sprite colour change, and
			// the Hide variants make the sprite fully transparent.
			m_BackButton.Mode = eBtnInputMode.Enable;
			m_BackButtonSprite.color = Color.white;
		}
		
		/// <summary>
		/// 戻るボタン無効化
		/// </summary>
		public void HideBackButton()
		{
			m_BackButton.Mode = eBtnInputMode.Disable;
			m_BackButtonSprite.color = Color.clear;
		}
		
		/// <summary>
		/// メニューボタン有効化
		/// </summary>
		public void ShowMenuButton()
		{
			m_MenuButton.Mode = eBtnInputMode.Enable;
			m_MenuButtonSprite.color = Color.white;
		}
		
		/// <summary>
		/// メニューボタン無効化
		/// </summary>
		public void HideMenuButton()
		{
			m_MenuButton.Mode = eBtnInputMode.Disable;
			m_MenuButtonSprite.color = Color.clear;
		}
	}
}
