/*
 * Builds and runs the PvP ranking screen: a scrolling grid of ranked players plus a separate row
 * for the local player. Thumbnails for the grid rows are loaded through a thumb atlas manager tied
 * to the scroll area. The first Reload loads the detail-dialog prefab, creates one samurai thumb
 * per ranking plus one for the player's own row, and builds the rows, while later Reload calls
 * only refresh the rows that already exist. Exec waits until every thumb is initialized, shows the
 * rows, and then polls each frame for back, menu or a pressed row; a pressed row opens that
 * player's detail dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine;

namespace Samurai.App.PVP
{
	public class cMbPrefabControllerPVPUIPvPRanking : cMbPrefabControllerPvPBase
	{
		[SerializeField]
		private UIGrid							m_Grid;
		[SerializeField]
		private Collider						m_ScrollArea;
		[SerializeField]
		private GameObject						m_RankingItem;
		[SerializeField]
		private GameObject						m_ParentMyRank;

		private List<cMbPrefabControllerPVPUIPvPRankingItem>	m_ScrollItems = new List<cMbPrefabControllerPVPUIPvPRankingItem>();
		private cMbPrefabControllerPVPUIPvPRankingItem			m_MyRank;
		private GameObject										m_DetailDialog;
		private cThumbAtlasManager								m_ThumbManager;
		private cPrefabControllerCommonSamuraiThumb[]			m_ThumbArray;
		private aSceneController								m_SceneController;
		private bool											m_IsBack;
		private bool											m_IsMenu;
		/// <summary>
		/// Set at the end of the first Reload. After that, Reload refreshes the existing rows
		/// instead of building new ones.
		/// </summary>
		private bool											m_IsLoad = false;

		public override IEnumerator Load (cAssetBundle ab, aSceneController sc)
		{
			m_SceneController = sc;
			yield break;
		}
		
		protected override IEnumerator Reload(){
			yield return ParamManager.GameServer.PvpRankingUpdate(ApiInfo);

			if (m_IsLoad) {
				// Only rows built on first load and still present in StandardRankings are updated;
				// rows are never added or removed here.
				int rowCount = Mathf.Min(m_ScrollItems.Count, ApiInfo.StandardRankings.Length);
				for (int i = 0; i < rowCount; i++) {
					cPvpRankingParam param = ApiInfo.StandardRankings[i];
					m_ScrollItems[i].SetRankingData(new cSamurai(param.SamuraiData, false, false), param.Name, (int)param.Level, param.Rank, param.OffenceCombatPower, param.DefenceCombatPower, false, param.ID);
				}
				// The own row's atlas is released here, because UpdateMyRankItem loads it again
				// for the current leader.
				yield return StartCoroutine(m_MyRank.SamuraiThumb.releaseAtlas());
				// The own-rank thumb is the slot after all ranking thumbs, so it is the last entry
				// of the array built on first load.
				yield return StartCoroutine(UpdateMyRankItem(m_ThumbArray[m_ThumbArray.Length - 1]));
				yield break;
			}

			var ab = ResourceManager.Load("UI/PVP/UIPvPRankingDetailDialog", false);
			while( ab.IsLoading == true )
			{
				yield return null;
			}

			// The prefab is kept in m_DetailDialog, and OpenDetailDialog makes a new instance of
			// it for each press.
			m_DetailDialog = ab.Object as GameObject;
			ab.Unload(false);
			
			m_ThumbManager = new cThumbAtlasManager();
			// There is one extra slot for the own row. With 50 rankings the array has 51 entries:
			// 0 to 49 for the rows and 50 for the player.
			m_ThumbArray = new cPrefabControllerCommonSamuraiThumb[ApiInfo.StandardRankings.Length + 1];
			yield return StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(m_SceneController, m_ThumbArray, eLayer.UI, 1.0f, true));

			int count = 0;
			foreach( cPvpRankingParam param in ApiInfo.StandardRankings )
			{
				CreateScrollItem( m_ThumbArray[count], param );
				count++;
			}
			m_Grid.Reposition();

			// count now equals StandardRankings.Length, which is the extra last slot.
			yield return StartCoroutine(UpdateMyRankItem(m_ThumbArray[count]));
			m_IsLoad = true;
		}

		public override void OnBack()
		{
			// Presses are ignored unless the Exec loop is running.
			if (!IsExecute) return;
			m_IsBack = true;
		}
		
		public override void OnMenu()
		{
			if (!IsExecute) return;
			m_IsMenu = true;
		}

		protected override void Begin()
		{
			SetGenericActive( GenericItem.Menu, true );
			SetGenericActive( GenericItem.Back, true );
			SetGenericActive( GenericItem.Bp, false );
			ChangeTitle( cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Ranking );
			
			// Flags left over from an earlier visit are cleared before base.Begin runs.
			m_IsBack = false;
			m_IsMenu = false;
			base.Begin();
		}

		protected override IEnumerator Exec()
		{
			// The thumb manager runs as its own coroutine during Exec, and finish is awaited once
			// the loop ends.
			StartCoroutine(m_ThumbManager.execute());
			// Rows stay hidden until every thumb, including the own row's thumb, reports
			// IsInitialize.
			while (m_ThumbArray.Any(x => !x.IsInitialize)) { yield return null; }
			foreach (var item in m_ScrollItems) {
				item.Show(0.0f);
				item.ShowThumb();
			}
			m_MyRank.Show(0.0f);
			m_MyRank.ShowThumb();
	
			while( IsExecute )
			{
				// Back is checked first, so a back press in the same frame as a menu or row press
				// moves to the Top state.
				if( BackButton == true || m_IsBack )
				{
					NextState = cSceneControllerPVPMain.State.Top;
					IsExecute = false;
				}				
				else if( m_IsMenu )
				{
					m_IsMenu = false;
					yield return StartCoroutine( GenericMenu() );
				}
				else
				{	
					// Only the first row with a non-empty PressID is opened. After its dialog
					// closes, every row is reset through ResetDetailButton before polling resumes.
					cMbPrefabControllerPVPUIPvPRankingItem item =
						m_ScrollItems.FirstOrDefault(x => !string.IsNullOrEmpty(x.PressID));
					if (item != null) {
						yield return OpenDetailDialog(item);
						m_ScrollItems.ForEach(x => x.ResetDetailButton());
					}
				}
				yield return null;
			}
			yield return m_ThumbManager.finish();
			StopCoroutine(m_ThumbManager.execute());
		}

		private IEnumerator OpenDetailDialog(cMbPrefabControllerPVPUIPvPRankingItem item) {
			GameObject dialogObject = Instantiate(m_DetailDialog) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform(dialogObject, cUtility.GetRoot(eLayer.UI_Over, true), true);
			var dialog = dialogObject.GetComponent<cMbPrefabControllerPVPUIPvPRankingDialog>();

			cApiPvpRankingDetailResponse param = null;
			// param is assigned by the callback, and this waits for the request to finish before
			// SetData reads it.
			yield return ParamManager.GameServer.PvpRankingDetail(item.PressID, x => param = x);
			
			yield return dialog.SetData(m_SceneController, param, item.Name, item.Rank);
			// The dialog is run only once it reports IsInitialize, and it is destroyed here when
			// Execute returns.
			yield return new WaitWhile(() => !dialog.IsInitialize);
			yield return dialog.Execute();
			Destroy(dialog.gameObject);
		}
		
		private void CreateScrollItem( cPrefabControllerCommonSamuraiThumb samuraiThum, cPvpRankingParam param )
		{
			cSamurai leaderSamurai = new cSamurai( param.SamuraiData, false, false );
			CreateRankingItem( samuraiThum, leaderSamurai, param.Name, param.Level, param.Rank, param.OffenceCombatPower, param.DefenceCombatPower, false, param.ID );
		}
		
		private IEnumerator UpdateMyRankItem( cPrefabControllerCommonSamuraiThumb samuraiThum )
		{
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			
			// The own row's leader is the first samurai of the defence deck, while the combat
			// values add up TotalPower over the attack and defence decks.
			cDeck deck	= GameManager.ParamManager.Player.PvPAttackDeck;
			cDeck ddeck = GameManager.ParamManager.Player.PvPDefenceDeck;
			cSamurai leaderSamurai = ddeck.getSamurai(0);
			uint ocombat = 0;
			uint dcombat = 0;
			for(int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i){
				cSamurai offenceSamurai = deck.getSamurai(i);
				cSamurai defenceSamurai = ddeck.getSamurai(i);
				// Empty slots are skipped. For example, attack-deck powers of 1200 and 800 with
				// the other slots empty give ocombat 2000.
				if(offenceSamurai != null){
					ocombat += (uint)offenceSamurai.TotalPower;
				}
				if(defenceSamurai != null){
					dcombat += (uint)defenceSamurai.TotalPower;
				}
			}

			CreateRankingItem( samuraiThum, leaderSamurai, player.Name, player.Level, ApiInfo.Rank, ocombat, dcombat, true, string.Empty );
			// With no leader, the thumb is set blank instead of loading an atlas.
			if(leaderSamurai != null){
				yield return StartCoroutine(m_MyRank.SamuraiThumb.loadAtlas());
			}else{
				m_MyRank.SamuraiThumb.setBlank();
			}
		}
		
		private void CreateRankingItem( cPrefabControllerCommonSamuraiThumb samuraiThum, cSamurai leaderSamurai, string userName, int level, uint ranking, uint offenceCombat, uint defenceCombat, bool isMyRank, string playerID )
		{
			// The own row uses the m_RankingItem object itself, moved under m_ParentMyRank, while
			// ranking rows are new copies of it. The first Reload builds every ranking row before
			// the own row, so each copy is made before that object is changed.
			GameObject item = isMyRank? m_RankingItem : Instantiate(m_RankingItem) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( item, isMyRank? m_ParentMyRank : m_Grid.gameObject );
			CSTransform.SetSafeActive( item, true );
			
			cMbPrefabControllerPVPUIPvPRankingItem scroll = item.GetComponent<cMbPrefabControllerPVPUIPvPRankingItem>();
			scroll.SetRankingData( samuraiThum, leaderSamurai, userName, level, ranking, offenceCombat, defenceCombat, isMyRank, playerID );
			if(isMyRank){
				m_MyRank = scroll;
			}else{
				m_ScrollItems.Add( scroll );
				// Only ranking rows are registered with the thumb manager against the scroll area,
				// while the own row loads its atlas directly in UpdateMyRankItem.
				m_ThumbManager.add(scroll.SamuraiThumb, m_ScrollArea);
			}
		}
	}
}
