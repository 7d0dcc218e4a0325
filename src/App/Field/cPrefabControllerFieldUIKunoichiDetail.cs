/*
 * Shows a popup with the name, flavor text and icon of one kunoichi command or skill, placed next
 * to the button it describes, with an arrow pointing at that button. create must finish first: it
 * builds one command icon and one skill icon, loads the popup prefab and attaches both icons under
 * the SkillParent object taken in Awake. Each set method then chooses which arrow, which icon and
 * which command-only fields are visible, and fills the labels from the parameter tables. Update
 * exposes a cancel press through Cancel for the owning panel to poll.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIKunoichiDetail : aPrefabController
	{
		/// <summary>
		/// Arrow origin; setCommand and setSkill move it right by one button width per index.
		/// </summary>
		const float ARROW_X			= -178.0f;
		const float ARROW_Y			= -92.0f;
		const float COMMAND_OFFSET_X= 177.0f;
		const float COMMAND_OFFSET_Y= 132.0f;
		const int	COMMAND_WIDTH	= 90;
		const float SKILL_OFFSET_X	= 176.0f;
		const float SKILL_OFFSET_Y	= 3.0f;
		const int	SKILL_WIDTH		= 74;
    	const float MULTI_OFFSET_X	= -74.0f;
    	const float MULTI_OFFSET_Y	= 342.0f-262.0f;
		const int	ICON_DEPTH		= 300;
		const float COMMAND_NAME_POS = 63.0f;
		const float SKILL_NAME_POS = 46.0f;

		#region 定数

	    /// オフセット情報
	    public static class cOffsetMulti
	    {
	        public const float X   =  -138.0f;
	        public const float Y   =  0.0f;
	    }

		#endregion	

		// "Arrow"
		GameObject m_Arrow;
		GameObject m_Arrow_Multi;
		
		// "Offset" 
		GameObject m_Offset;
		
		UILabel m_Name;
		UILabel m_Text;
		
		UISprite m_ElementIcon;

		GameObject m_CostRoot;
		UILabel m_Cost;
		
		cMbUIControlButton m_CancelButton;
		
		/// <summary>
		/// True on frames where the cancel button reads Release; set in Update.
		/// </summary>
		bool m_Cancel = false;

        cPrefabControllerCommonUICommandSkillButton m_SkillIcon;
        cPrefabControllerCommonUICommandSkillButton m_CommandIcon;

        GameObject m_SkillParent;
		
		public cPrefabControllerFieldUIKunoichiDetail( aSceneController parentScene ) : base( parentScene )
		{
		}
		
		public bool Cancel
		{
			get      	
			{ 
				return m_Cancel;
			}
		}

		public System.Collections.IEnumerator create()
		{
            m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton( ParentScene );
            // The two icons are created one after the other, skill icon first, and each is waited
            // on before the next starts.
            yield return cGameManager.StartCoroutine( m_SkillIcon.Create( false, eLayer.UI ) );
            
            m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton( ParentScene );
            yield return cGameManager.StartCoroutine( m_CommandIcon.Create( true, eLayer.UI ) );
            

			// リソースマネージャを取得し、
			cResourceManager rm = ParentScene.ResourceManager;

			// UIUsageCount ロード
			cAssetBundle ab = rm.Load("UI/Field/UIKunoichiDetail", false);
        
			{
				while(true) {
					if(ab.IsLoading == false){
						break;
					}
					yield return null;
				}
			}
		
			// リソースマネージャを取得し、UIObjectのプレハブを生成します.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
	
			ab.Unload(false);

            // Both icons share the SkillParent slot; the set methods show one and hide the other.
            SetSkillIconPos( m_SkillIcon );
            SetSkillIconPos( m_CommandIcon );
		}


        private void SetSkillIconPos( cPrefabControllerCommonUICommandSkillButton icon )
        {
            icon.setRootObject( m_SkillParent, false, true );
			icon.Object.transform.localPosition = Vector3.zero;
			AddChildPrefabController( icon );
        }
		
		public override void Awake()
		{
			cMbUIControlIndexer rootReiInfoPanel = Object.GetComponent<cMbUIControlIndexer>();
			
			m_Arrow = rootReiInfoPanel.getGameObject("Arrow");
			m_Name = rootReiInfoPanel.getGameObject("Name").GetComponent<UILabel>();
			m_Text = rootReiInfoPanel.getGameObject("Text").GetComponent<UILabel>();
			m_ElementIcon = rootReiInfoPanel.getComponent<UISprite>("ElementIcon");
			m_Offset = rootReiInfoPanel.getGameObject("Offset");
			m_Arrow_Multi = rootReiInfoPanel.getGameObject("Arrow_Multi");
			m_CancelButton = rootReiInfoPanel.getComponent<cMbUIControlButton>("Cancel");
			m_SkillParent = rootReiInfoPanel.getGameObject("SkillParent");
			
			m_CostRoot = rootReiInfoPanel.getGameObject("CostRoot");
			m_Cost = rootReiInfoPanel.getComponent<UILabel>("Cost");
			
			// 初期化完了を通知します.
			ShowInit();
		}
		
		public void setCommand( cKunoichi kunoichi, int index, Vector3 command_pos )
		{
			// The arrow x grows by 90 per command index: index 2 gives -178 + 180 = 2.
			m_Arrow.transform.localPosition = new Vector3( ARROW_X + index * COMMAND_WIDTH, ARROW_Y );
			CSTransform.SetSafeActive( m_Arrow, true );
			
			CSTransform.SetSafeActive( m_Arrow_Multi, false );
			
			ActiveCommandInfos( true );

            eKunoichiCommand commandID = kunoichi.getCommand( index );

            // With no command in this slot the method returns after moving the arrow, so the
            // labels and icons keep what the last call set.
            if( commandID == eKunoichiCommand.None )
			{
				return;
			}

            // The command's name, flavor text, element and CP cost all come from the parameter
            // table entry for its ID.
            cKunoichiCommandData data = GameManager.ParamManager.getKunoichiCommandData( commandID );

            m_Name.text = data.Name;
			m_Text.text = data.Flavor;

            m_CommandIcon.SetCommandData( kunoichi, index, false, true, true, false );
            m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

            m_ElementIcon.spriteName = Utility.getElementIconName(data.Element);
			m_ElementIcon.enabled = true;

            // Cost is shown only for commands; ActiveCommandInfos(true) above made its root
            // visible.
            m_Cost.text = string.Format( Text.Get( "CommandPopUpCost_CP" ), data.MP );

			// The box offset is the command icon position plus (177, 132).
			Vector3 offset = new Vector3( command_pos.x + COMMAND_OFFSET_X, command_pos.y + COMMAND_OFFSET_Y );
			m_Offset.transform.localPosition = offset;
			
            m_SkillIcon.Hide( 0 );
            m_CommandIcon.Show( 0 );

		}
		
		public void setSkill( cKunoichi kunoichi, int index, float y, int detail_index, Vector3 skill_pos )
		{
			CSTransform.SetSafeActive( m_Arrow_Multi, false );
			CSTransform.SetSafeActive( m_Arrow, true );
		    
			// Skill buttons are 74 apart: detail_index 1 gives -178 + 74 = -104.
			m_Arrow.transform.localPosition = new Vector3( ARROW_X + detail_index * SKILL_WIDTH, ARROW_Y );
            // Skills show no element icon and no cost, so both are hidden.
            m_ElementIcon.enabled = false;

			ActiveCommandInfos( false );

            // As in setCommand, an empty skill slot returns with the arrow moved and the labels
            // unchanged.
            eKunoichiSkill skillID = kunoichi.getSkill( index );

            if( skillID == eKunoichiSkill.None )
			{
				return;
			}

            cKunoichiSkillData data = GameManager.ParamManager.getKunoichiSkillData( skillID );
            m_Name.text = data.Name;
			m_Text.text = data.Flavor;

            m_SkillIcon.SetSkillData( kunoichi, index, false, true );
            m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;

			// The box offset is the skill icon position plus (176, 3).
			Vector3 offset = new Vector3( skill_pos.x + SKILL_OFFSET_X, skill_pos.y + SKILL_OFFSET_Y );
			m_Offset.transform.localPosition = offset;
			
            m_CommandIcon.Hide(0);
            m_SkillIcon.Show(0);
		}
		
		public void setSkillForMulti( cKunoichi kunoichi, int index, Vector3 icon_pos)
		{
			CSTransform.SetSafeActive( m_Arrow, false );
			CSTransform.SetSafeActive( m_Arrow_Multi, true );
			ActiveCommandInfos( false );
			
			// The multi arrow follows the given icon x instead of an index step, and the box uses
			// a fixed x of -138 with the icon's y.
			m_Arrow_Multi.transform.localPosition = new Vector3( ARROW_X + icon_pos.x, ARROW_Y );
            
			eKunoichiSkill skillID = kunoichi.getSkill( index );

			if( skillID == eKunoichiSkill.None )
			{
				return;
			}

            m_ElementIcon.enabled = false;
			cKunoichiSkillData data = GameManager.ParamManager.getKunoichiSkillData( skillID );
			m_Name.text = data.Name;
			m_Text.text = data.Flavor;
			
            m_SkillIcon.SetSkillData(kunoichi,index,false,true);
            m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;
            
			float x_pos = cOffsetMulti.X;
			m_Offset.transform.localPosition = new Vector3( x_pos, cOffsetMulti.Y + icon_pos.y );

            m_CommandIcon.Hide(0);
            m_SkillIcon.Show(0);
			
		}
		
		private void ActiveCommandInfos(bool is_active)
		{
			// Command mode shows the cost row and puts the name at y 63; skill mode hides the cost
			// and moves the name to y 46, keeping its x.
			CSTransform.SetSafeActive( m_CostRoot, is_active );

            float x = m_Name.gameObject.transform.localPosition.x;

            m_Name.gameObject.transform.localPosition = is_active
							? new Vector3( x, COMMAND_NAME_POS )
							: new Vector3( x, SKILL_NAME_POS );
		}	
		
		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}
		
		public override void Update()
		{	
			// 初期化が終わってなければなにもしません
			if(IsInitialize == false ){ return; }
			// 再生中もなにもしない
			if(IsPlaying == true ){ return; }
			
			m_Cancel = ( m_CancelButton.State == eBtnState.Release );
		}
	}
}
