/*
 * Shows a point quest's reward details as a popup with one item thumbnail per reward, and waits
 * until the player dismisses it. SetThumbs borrows a slice of a caller's thumbnails and attaches
 * them to the scroll view and grid that Awake looks up, so Awake must run first. Execute fills the
 * thumbnails, loads their atlases, loops until dismissed, then hides and releases the atlases.
 * Update polls input each frame into m_TouchPress and m_ItemDetail, and Execute's loop reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIPointQuestRewardDetail : aPrefabController
	{
		cPointQuestResultParam m_Param=null;

		UIScrollView m_ScrollView=null;
		UIGrid m_Grid=null;

		UILabel m_PointPt=null;
		
		cMbUIControlButton m_Touch=null;
		cMbUIControlButton m_Close=null;
		
		/// <summary>
		/// Set by Update when either the touch area or the Close button reports Release; this ends
		/// Execute's wait loop.
		/// </summary>
		bool m_TouchPress=false;
		
		/// <summary>
		/// Index of the first pressed thumbnail below m_ItemCount, or -1 when none is pressed.
		/// Update recomputes it every frame, and Execute clears it after showing a popup.
		/// </summary>
		int m_ItemDetail=-1;
		
		/// <summary>
		/// Number of thumbnails filled by the last Execute. It bounds Update's press scan and the
		/// atlas release at the end.
		/// </summary>
		int m_ItemCount=0;
		
		cPrefabControllerCommonItemThumb[] m_Rewards=null;
		
		public cPrefabControllerHomeUIPointQuestRewardDetail(aSceneController parentScene) : base(parentScene)
		{
		}
		
		public IEnumerator Execute(cPointQuestReward param)
		{
			while(!IsInitialize)yield return null;
			
			SoundManager.PlaySE("se009");
			
			Show(0.0f);

			// With 3 items and 5 thumbnails this gives 3. With 6 items and 5 thumbnails it gives
			// 0, and the setup block below is skipped entirely.
			m_ItemCount = param != null && param.Items.Length <= m_Rewards.Length ? param.Items.Length : 0;
			
			if(param != null && param.Items.Length <= m_Rewards.Length)
			{
				m_PointPt.text= string.Format(Text.Get("PointQuest009"),param.Point);

				ArrayList corList=new ArrayList();

				for(int i=0;i<param.Items.Length;i++)
				{
					m_Rewards[i].setItem(param.Items[i],eItemThumbType.None);
					
					// Only items that have an info popup get a touch mode; the rest are set to
					// ButtonDisable.
					bool existPopup= cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup(param.Items[i]);
					m_Rewards[i].setButtonMode(
						existPopup ? eBtnInputMode.NormalTouchOnlyRelease : eBtnInputMode.ButtonDisable);
					
					Transform t=m_Rewards[i].Object.transform;
					t.localPosition=Vector3.zero;
					t.localScale=Vector3.one;
					
					// Atlas loads are only collected here; the Run loop below drives them
					// together, so the grid is laid out after every atlas has finished.
					cCoroutine.Pool(m_Rewards[i].loadAtlas(),corList);

					m_Rewards[i].Show(0.0f);
				}
				
				// Thumbnails past the item count are hidden, so only as many are visible as there
				// are items.
				for(int i=param.Items.Length;i<m_Rewards.Length;i++)
				{
					m_Rewards[i].Hide(0.0f);
				}

				while(cCoroutine.Run(corList,50))yield return null;
				
				m_Grid.Reposition();
				m_ScrollView.ResetPosition();
			}

			
			m_TouchPress=false;
			while(!m_TouchPress)
			{
				yield return null;
				
				// The popup is awaited inside the loop, so m_TouchPress is not checked again until
				// the popup closes.
				if(m_ItemDetail>=0)
				{
					yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup(m_Rewards[m_ItemDetail],eLayer.UI_Over,false);
					m_ItemDetail=-1;
				}				
			}

			Hide(0.0f);
			while(IsPlaying)yield return null;

			// Only the first m_ItemCount thumbnails had atlases loaded. When the item count
			// exceeded the capacity, m_ItemCount is 0 and nothing is released.
			if(param != null)
			{
				ArrayList corList=new ArrayList();
				
				for(int i=0;i<m_ItemCount;i++)
				{
					cCoroutine.Pool(m_Rewards[i].releaseAtlas(),corList);
				}
				
				while(cCoroutine.Run(corList,50))yield return null;
			}

		}
		
		/// <summary>
		/// Takes count references starting at thumb_index; for example, index 4 and count 3 take
		/// thumbs[4], thumbs[5] and thumbs[6]. The array length becomes Execute's capacity limit.
		/// </summary>
		public void SetThumbs(cPrefabControllerCommonItemThumb[] thumbs, int thumb_index, int count)
		{
			m_Rewards=new cPrefabControllerCommonItemThumb[count];
			for(int i=0; i<count; ++i)
			{
				m_Rewards[i] = thumbs[thumb_index + i];
				m_Rewards[i].addTo(m_ScrollView, m_Grid);
			}
		}
		public override void Awake()
		{
			cMbUIControlIndexer indexer=Object.GetComponent<cMbUIControlIndexer>();
			
			m_ScrollView=indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
			m_Grid=indexer.getGameObject("Grid").GetComponent<UIGrid>();
			
			m_Touch=indexer.getGameObject("Touch").GetComponent<cMbUIControlButton>();
			m_Close=indexer.getGameObject("Close").GetComponent<cMbUIControlButton>();

			m_PointPt=indexer.getGameObject("Pt").GetComponent<UILabel>();

			ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if(!IsInitialize)return;
			
			// While a show or hide animation plays, input is not polled and both flags keep their
			// last values.
			if(IsPlaying)return;
			
			m_ItemDetail=-1;
			
			for(int i=0;i<m_ItemCount;i++)
			{
				if(m_Rewards[i].Press == true)
				{
					m_ItemDetail=i;
					break;
				}
			}
			
			// The non-short-circuit | reads both button states; a release on either one ends the
			// wait.
			m_TouchPress=m_Touch.State == eBtnState.Release | m_Close.State == eBtnState.Release;
		}
		
		public override void OnDestroy()
		{
			// Destroys every thumbnail handed over by SetThumbs.
			for(int i=0;i<m_Rewards.Length;i++)
			{
				m_Rewards[i].Destroy(true);
			}

			base.OnDestroy();
		}

	}
}
