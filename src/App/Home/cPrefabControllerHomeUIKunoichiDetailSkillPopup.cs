/*
 * Drives a popup that describes one command or one skill of a kunoichi. Create builds two icon
 * controllers, one for skills and one for commands, then instantiates the popup and parents both
 * icons under its SkillParent object. SetUpCmd and SetUpSkills only record a request, and Update
 * applies it on the next unpaused frame. Requesting the entry that is already shown becomes a
 * close request instead. A tap while the popup is visible also closes it. The position helpers
 * place the window relative to an anchor point and choose which arrow is shown.
 */
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIKunoichiDetailSkillPopup : aPrefabController
	{
	//=========================================================================================
		private const float ArrowPosMax = -32f;	//上向き矢印の表示位置限界（一行コマンドの場合）
		private const float ArrowPosMin = -114f;	//上向き矢印の表示位置下限（三行コマンドの場合）

		private const float ButtomArrowPosMin = 10.5f;

		private const float ArrowPosFact = 82f;	//行数に対する矢印のポジション係数

		private const int MaxLine = 3;
		private const float Height = 90f;
		private const float InitDifference = 184f;

		private const float DetailStatusCmdYPos = 60f;

		private const float COMMAND_NAME_POS = 63f;
		private const float SKILL_NAME_POS   = 46f;

		private const float ICON_OFFSET_Y = 150f;
		private const int LimitIndex = 3;
		private const float CommandOffset = 90f;

		private Samurai.UI.cMbUIControlIndexer m_Indexer = null;

		private GameObject m_TopArrow = null;
		private GameObject m_ButtomArrow = null;

		/// <summary>
		/// Updated on every unpaused frame, whether the popup is visible or not. Its Tap result
		/// closes the popup once it is showing.
		/// </summary>
		cTapChecker	m_TapChecker = new cTapChecker();

		private GameObject m_Window = null;

		private GameObject m_Filter = null;

		private UISprite m_ElementIcon = null;

		/// <summary>
		/// These request flags are consumed by Update, which handles at most one per frame,
		/// checking exit first, then command, then skill.
		/// </summary>
		private bool m_RqExit = false;
		/// <summary>
		/// Cached by reference so that selecting the same entry twice can be detected. Whichever of
		/// the two caches is not being applied is cleared, so only one entry is ever treated as
		/// "current".
		/// </summary>
		private Common.cKunoichiCommandData m_CommandData = null;
		private Common.cKunoichiSkillData m_SkillData = null;
		private bool m_RqApplyCommand = false;
		private bool m_RqApplySkill = false;
		private Common.cKunoichi m_Kunoichi = null;
		private int m_CommandIndex = 0;
		private int m_SkillIndex = 0;

		private Common.cPrefabControllerCommonUICommandSkillButton m_SkillIcon = null;

		private Common.cPrefabControllerCommonUICommandSkillButton m_CommandIcon = null;

		private GameObject m_SkillParent = null;

		/// <summary>
		/// These static delegates are shared by every instance. ecs writes the command title into
		/// the "Type" label, and ect writes the skill title.
		/// </summary>
		private static cUtility.dSearchIndexAndSetupComponentProcess<UILabel>	ecs =
			new cUtility.dSearchIndexAndSetupComponentProcess<UILabel>(
		(UILabel text) =>
		{
			text.text = Text.Get("KunoichiDetailCommandSkillPopupTitle");
		});

		private static cUtility.dSearchIndexAndSetupComponentProcess<UILabel>	ect =
			new cUtility.dSearchIndexAndSetupComponentProcess<UILabel>(
		(UILabel text) =>
		{
			text.text = Text.Get("KunoichiDetailSkillsPopupTitle");
		});

		private GameObject m_CostRoot = null;

		private UILabel	m_Cost = null;


		public cPrefabControllerHomeUIKunoichiDetailSkillPopup(aSceneController parentScene) : base(parentScene) {	}

		//=========================================================================================

		public System.Collections.IEnumerator Create( eLayer layer = eLayer.UI )
		{
			m_SkillIcon = new Common.cPrefabControllerCommonUICommandSkillButton(this.ParentScene);
			// The skill icon is created with false and the command icon with true. Both use the
			// layer passed to this popup.
			yield return cGameManager.StartCoroutine(m_SkillIcon.Create(false,layer));
			m_CommandIcon = new Common.cPrefabControllerCommonUICommandSkillButton(this.ParentScene);
			yield return cGameManager.StartCoroutine(m_CommandIcon.Create(true,layer));
			
			cResourceManager	rm	= this.ParentScene.ResourceManager;
			cAssetBundle		ab	= rm.Load("UI/Home/UIKunoichiDetailSkillPopup", false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			ab.Unload(false);

			// Parenting has to wait until the popup prefab exists, because m_SkillParent is only
			// assigned in the popup's Awake.
			SetSkillIconPos(m_SkillIcon);
			SetSkillIconPos(m_CommandIcon);
		}

		//---------------------------------------------------------------------
		private void SetSkillIconPos( Common.cPrefabControllerCommonUICommandSkillButton icon )
		{
			icon.setRootObject(m_SkillParent,false);
			// After reparenting, the local position is reset so the icon sits exactly at
			// SkillParent's origin.
			icon.Object.transform.localPosition = Vector3.zero;
			this.AddChildPrefabController(icon);
		}

		//---------------------------------------------------------------------
		public void SetUpCmd( Common.cKunoichi kuno, int index )
		{
			Common.cKunoichiCommandData	cmd;
			// The command ID is read from the kunoichi's own data at this index, then resolved to
			// shared parameter data.
			cmd = this.GameManager.ParamManager.getKunoichiCommandData( kuno.Data.getCommand(index) );

			// If the resolved data is the same object already shown, this call toggles the popup
			// closed instead of redrawing it.
			if(m_CommandData == cmd)
			{
				m_RqExit = true;
				return;
			}
			m_CommandData = cmd;
			m_Kunoichi = kuno;
			m_CommandIndex = index;
			// No UI changes here; the next unpaused Update calls ApplyCommand with the stored
			// kunoichi and index.
			m_RqApplyCommand = true;
			m_RqExit = false;
		}
		//---------------------------------------------------------------------
		private void ApplyCommand( Common.cKunoichi kuno, int index )
		{
			Common.cKunoichiCommandData cmd = m_CommandData;

			this.Show( 0f );
			m_CommandIcon.Show( 0f );
			ActiveCommandInfos(true);
			SoundManager.PlaySE("se002");

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"SkillName",(text)=>
			{
				text.text = string.Format(Text.Get("KunoichiDetailSkillNameYellow"), cmd.Name);
			});
			
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Comment",(text)=>
			{
				text.text = cmd.Flavor.ToString();
			});
			
			cUtility.searchIndexAndSetupComponent(m_Indexer,"Type",ecs);

			// Only commands show an element sprite; ApplySkill disables it.
			if(!m_ElementIcon.enabled)
			{
				m_ElementIcon.enabled = true;
			}
			m_ElementIcon.spriteName = Samurai.App.Battle.cBattleUIUtility.GetChakraAnimation2(cmd.Element);

			// The cost label lives under CostRoot, which ActiveCommandInfos(true) has just
			// activated.
			m_Cost.text = string.Format(Text.Get("CommandPopUpCost_CP"),cmd.MP);

			m_CommandIcon.SetCommandData(kuno,index,true,true,false,false);
			m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

			//	習得レベルチェック
			Common.cKunoichiData Kunoichi = this.GameManager.ParamManager.getKunoichiData( kuno.ID );
			int level = Kunoichi.getCommandLevel(index);

			// Example: if the command is learned at level 5 and Grade is 3, the filter is shown,
			// GetLv shows 5 and both arrows are grayed. At Grade 5 or above, the filter is hidden
			// and the arrows are white.
			if(level > kuno.Grade)
			{
				CSTransform.SetSafeActive( m_Filter , true);
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"GetLv",(text)=>
				{
					text.text = string.Format(Text.Get("KunoichiDetailSkillLearnLv"), level);
				});
			}
			else
			{
				CSTransform.SetSafeActive( m_Filter , false );
			}

			SetGrayArrow(level > kuno.Grade);

			// Both icons share SkillParent, so the one not in use is hidden.
			m_SkillIcon.Hide(0f);
		}
		//---------------------------------------------------------------------
		public void SetUpSkills( Common.cKunoichi kuno, int index )
		{
			Common.cKunoichiSkillData skill = this.GameManager.ParamManager.getKunoichiSkillData( kuno.Data.getSkill(index) );

			if(m_SkillData == skill)
			{
				m_RqExit = true;
				return;
			}
			m_SkillData = skill;
			m_Kunoichi = kuno;
			m_SkillIndex = index;
			m_RqApplySkill = true;
			m_RqExit = false;
		}
		//---------------------------------------------------------------------
		private void ApplySkill( Common.cKunoichi kuno, int index )
		{
			Common.cKunoichiSkillData skill = m_SkillData;
			
			this.Show( 0f );
			m_SkillIcon.Show( 0f );
			// Hides the cost row and moves SkillName down to the skill position.
			ActiveCommandInfos(false);
			SoundManager.PlaySE("se002");

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"SkillName",(text)=>
			{
				text.text = skill.Name.ToString();
			});

			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"Comment",(text)=>
			{
				text.text =  skill.Flavor.ToString();
			});
			
			cUtility.searchIndexAndSetupComponent(m_Indexer,"Type",ect);


			// Skills have no element, so the sprite left on from an earlier command is switched
			// off.
			if(m_ElementIcon.enabled)
			{
				m_ElementIcon.enabled = false;
			}

			m_SkillIcon.SetSkillData(kuno, index,true,true);
			m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;

			//	習得レベルチェック
			Common.cKunoichiData Kunoichi = this.GameManager.ParamManager.getKunoichiData( kuno.ID );
			int level = Kunoichi.getSkillLevel(index);
			
			if(level > kuno.Grade)
			{
				CSTransform.SetSafeActive( m_Filter , true);
				cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer,"GetLv",(text)=>
				{
					text.text = string.Format(Text.Get("KunoichiDetailSkillLearnLv"), level);
				});
			}
			else
			{
				CSTransform.SetSafeActive( m_Filter , false );
			}

			SetGrayArrow(level > kuno.Grade);
			m_CommandIcon.Hide(0f);

		}
		//---------------------------------------------------------------------
		public void SetSkillsPopPos( Common.eSkillType type ,Vector3 parent ,eLayer dispLyaer =eLayer.UI_Over)
		{
			// Base skills place the window ICON_OFFSET_Y above the anchor with the bottom arrow showing;
			// Battle and Quest place it ICON_OFFSET_Y below with the top arrow showing. Any other type
			// leaves the window at the origin.
			float x = 0f;
			float y = 0f;
			bool  buttom_arrow_disp = false;
			switch( type )
			{
			case Common.eSkillType.Base:
				x=parent.x;
				y=parent.y + ICON_OFFSET_Y;
				buttom_arrow_disp = false;
				break;
			case Common.eSkillType.Battle:
				x=parent.x;
				y=parent.y -ICON_OFFSET_Y ;
				buttom_arrow_disp = true;
				break;
			case Common.eSkillType.Quest:
				x=parent.x;
				y=parent.y -ICON_OFFSET_Y ;
				buttom_arrow_disp = true;
				break;
			}

			// The window's z is always 0, and only x and y follow the anchor.
			m_Window.transform.localPosition = new Vector3( x, y, 0 );

			CSTransform.SetSafeActive( m_ButtomArrow, !buttom_arrow_disp );
			CSTransform.SetSafeActive( m_TopArrow, buttom_arrow_disp );

			// The whole popup hierarchy is moved to dispLyaer (UI_Over by default), whatever layer
			// was passed to Create.
			CSTransform.ChangeLayerWithChildren( this.Object, dispLyaer );
		}


		//---------------------------------------------------------------------
		public void SetCmdSkillPopPos( Vector3 t ,eLayer dispLyaer =eLayer.UI_Over)
		{
			float x = t.x;
			// The window always goes above the anchor with the bottom arrow shown. For example, an
			// anchor at (100, -20) puts the window at (100, 130).
			float y = t.y + ICON_OFFSET_Y;

			m_Window.transform.localPosition = new Vector3( x, y, 0 );

			CSTransform.SetSafeActive( m_TopArrow , false);
			CSTransform.SetSafeActive( m_ButtomArrow , true );

			CSTransform.ChangeLayerWithChildren( this.Object, dispLyaer );
		}


		//---------------------------------------------------------------------
		private void ActiveCommandInfos(bool is_active)
		{
			CSTransform.SetSafeActive( m_CostRoot, is_active );

			// Only y changes, and the two-argument Vector3 sets z to 0. Commands use y 63 and
			// skills use y 46, 17 units lower, where the cost row is hidden.
			float xpos = m_Indexer.getGameObject("SkillName").transform.localPosition.x;
			if(!is_active)
			{
				m_Indexer.getGameObject("SkillName").transform.localPosition = new Vector3(xpos , SKILL_NAME_POS);
			}
			else
			{
				m_Indexer.getGameObject("SkillName").transform.localPosition = new Vector3(xpos , COMMAND_NAME_POS);
			}
		}
		//---------------------------------------------------------------------
		private void SetGrayArrow( bool gray )
		{
			// The gray is equal RGB of 0.357 with alpha 1, the default for the three-argument
			// Color constructor. The same color is applied to both arrows, whichever one is
			// visible.
			Color c = gray ? new Color( 0.357f, 0.357f, 0.357f ) : Color.white;
			UISprite us = m_TopArrow.GetComponent<UISprite>();
			us.color = c;
			
			us = m_ButtomArrow.GetComponent<UISprite>();
			us.color = c;
		}
		//---------------------------------------------------------------------
		public void SetInitSelf()
		{
			// Drops a pending close request, so a tap counted before this call does not hide the
			// popup on the next frame.
			m_RqExit = false;
		}


		//=========================================================================================

		//---------------------------------------------------------------------
		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_TopArrow = m_Indexer.getGameObject("TopArrow");
			m_ButtomArrow = m_Indexer.getGameObject("ButtomArrow");
			m_Window = m_Indexer.getGameObject("Window");
			m_Filter = m_Indexer.getGameObject("Filter");
			m_ElementIcon = m_Indexer.getComponent<UISprite>("ElementIcon");
			m_SkillParent = m_Indexer.getGameObject("SkillParent");
			m_CostRoot = m_Indexer.getGameObject("CostRoot");
			m_Cost = m_Indexer.getComponent<UILabel>("Cost");
			this.ShowInit();
		}

		//---------------------------------------------------------------------
		public override void Start()
		{
			this.InitializeEnd();
		}

		//---------------------------------------------------------------------
		public override void Update()
		{
			if (!this.IsInitialize)
			{
				return;
			}


			if (this.IsPlaying)
			{
				return;
			}

			// Ticked before the request checks so that Tap reflects this frame.
			m_TapChecker.Update();

			// Exit wins over any pending apply. Clearing both caches means the next SetUp call for
			// any entry opens the popup again instead of toggling it shut.
			if(m_RqExit)
			{
				m_RqExit = false;
				CSTransform.SetSafeActive( m_Filter, false);
				m_CommandData = null;
				m_RqApplyCommand = false;
				m_SkillData = null;
				m_RqApplySkill = false;
				this.Hide(0f);
				SoundManager.PlaySE("se003");
			}
			else if(m_RqApplyCommand)
			{
				ApplyCommand( m_Kunoichi, m_CommandIndex);
				// With the skill cache cleared, a later SetUpSkills for the same skill is treated
				// as new and does not close the popup.
				m_SkillData = null;
				m_RqApplyCommand = false;
				m_RqExit = false;
			}
			else if(m_RqApplySkill)
			{
				ApplySkill( m_Kunoichi, m_SkillIndex);
				m_CommandData = null;
				m_RqApplySkill = false;
				m_RqExit = false;
			}
			else if(this.IsShow && m_TapChecker.Tap)
			{
				m_RqExit = true;
			}
		}

	}
}
