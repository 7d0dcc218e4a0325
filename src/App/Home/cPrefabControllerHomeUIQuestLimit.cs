/*
 * A notice listing a quest's entry condition. create loads the UIQuestLimit prefab into the
 * Generic layer. One of the two setters fills the condition text, then execute shows the notice,
 * waits for the Yes button to be released, hides it and returns only after the hide animation
 * ends.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Home
{
	/**
	 * OK を押すと消えるんじゃ
	 */
	public class cPrefabControllerHomeUIQuestLimit : aPrefabController
	{

		private bool m_Press;
		private Samurai.UI.cMbUIControlButton m_Button;
		private UILabel m_Text;

		public cPrefabControllerHomeUIQuestLimit( aSceneController parentScene ) : base( parentScene ) {}
		public IEnumerator create()
		{

			cResourceManager rm = ParentScene.ResourceManager;

			// プレハブの読み込みです
			cAssetBundle prefab_data_bundle = rm.Load( "UI/Home/UIQuestLimit", false );
			while( prefab_data_bundle.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( prefab_data_bundle.Object, this, eLayer.Generic);
			prefab_data_bundle.Unload( false );
		}

		public void SetSortieCriteria( Samurai.App.Common.cQuestInfomation info )
		{
			string condition = info.getEntryText();
			// The quest's entry condition text is placed inside the shared bullet-character
			// format.
			m_Text.text = string.Format( Text.Get("QuestEntryBulletCharacter"), condition );
		}

		public void SetSortieCriteriaMulti( uint potential )
		{
			// For multiplayer, the required potential value is put into its own condition text
			// first, then wrapped in the same bullet format.
			string condition = string.Format( Text.Get("MultiPlayTermKunoichiPotential"), potential );
			m_Text.text = string.Format( Text.Get("QuestEntryBulletCharacter"), condition );
		}

		public IEnumerator execute()
		{
			Show ( 0 );
			// The loop yields before testing, and Update only updates m_Press after the show
			// animation has finished, so a press cannot end the wait while the notice is still
			// appearing.
			while(true)
			{
				yield return null;
				if(m_Press){break;}
			}

			Hide (0 );
			// Waiting here means the caller resumes only after the hide animation has finished.
			while( IsPlaying )
			{
				yield return null;
			}
		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer base_control = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Button = base_control.getGameObject("YesButton").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_Text = base_control.getGameObject("Condition").GetComponent<UILabel>();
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

			// True only on the frame the Yes button is released.
			m_Press = m_Button.State == eBtnState.Release;
		}

	}
}
