/*
 * Shows a popup for choosing one of three quest difficulties from a grid that snaps to its
 * centered item. The caller sets Difficulty and DifficultyMax, then runs execute; the
 * DifficultyMax setter uses the items bound in Awake. Update reads the buttons into m_OK and
 * m_Back, and OnCenter keeps m_Current equal to the item currently centered. execute waits for
 * either flag, then writes m_Current back to Difficulty.
 */
using UnityEngine;
using Samurai.UI;
using System;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIQuestDifficultySelect : aPrefabController
	{
		// **************************************************
		//		Data
		// **************************************************
		

		const int ItemMax = 3;
		
		UICenterOnChild		m_CenterOnChild;
		UIGrid				m_Grid;

		
		GameObject[]		m_Item;
		cMbUIControlButton[]	m_ItemButton;
		
		cMbUIControlButton	m_BackBtn;
		cMbUIControlButton	m_BgBtn;
		cMbUIControlButton	m_UpBtn;
		cMbUIControlButton	m_DownBtn;
		

		eQuestDifficulty	m_Difficulty = eQuestDifficulty.Normal;// 受け取る用
		eQuestDifficulty	m_DifficultyMax = eQuestDifficulty.Normal;// 受け取る用
		eQuestDifficulty	m_Current;// 実際の値
		
		bool				m_OK;
		bool				m_Back;
				
		
		public eQuestDifficulty Difficulty{
			get{ return m_Difficulty; }
			set{ m_Difficulty = value; }
		}
		
		public eQuestDifficulty DifficultyMax{
			get{ return m_DifficultyMax; }
			set
			{ 
				m_DifficultyMax = value; 
				
				//最大難度を、一番上の難度にする
				for(int i = 0; i < ItemMax; i++)
				{
					// Keeps items up to and including the maximum difficulty's index. For example,
					// a value whose int is 1 shows items 0 and 1 and hides item 2.
					CSTransform.SetSafeActive(m_Item[i], i <= (int)value);
				}
			}
		}
		
		
		public cPrefabControllerHomeUIQuestDifficultySelect( aSceneController parentScene ) : base( parentScene )
		{
			m_Item = new GameObject[ItemMax];
			m_ItemButton = new cMbUIControlButton[ItemMax];
		}
		
		
		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIDifficultySelect", false );
			while( ab.IsLoading )
			{
				// ロード終了待ち.
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );			
			ab.Unload( false );
		}
		
		
		public IEnumerator execute()
		{
			Show(0);	// てきとう
			
			SoundManager.PlaySE("se009");
			
			// Repositions the grid before centering, so the item positions reflect which items are
			// active.
			m_Grid.Reposition();
			
			setCenter(m_Difficulty);
			
			while(true)
			{
				yield return null;
				
				//クローズボタン判定
				if(m_Back)// キャンセルしてここにいる
				{
					// Cancelling also commits the currently centered difficulty, exactly as
					// confirming does.
					m_Difficulty = m_Current;
					break;
				}
				
				//決定判定
				if(m_OK)// クリックしてここにいる
				{
					m_Difficulty = m_Current;
					break;
				}
				
			}
			// PopOut
			Hide(0);
			// popout待機
			while( IsPlaying ){ yield return null; }
			
		}
		
		
		
		// **************************************************
		//		実装関数
		// **************************************************


		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer m = Object.GetComponent<cMbUIControlIndexer>();
			
			m_Grid = m.getGameObject("Grid").GetComponent<UIGrid>();
			m_CenterOnChild = m.getGameObject("Grid").GetComponent<UICenterOnChild>();
			
			for(int i = 0; i < ItemMax; i++)
			{
				// Child names start at Item1, so array index i holds the child Item(i+1).
				m_Item[i] = m.getGameObject("Item"+(i+1));
				m_ItemButton[i] = m_Item[i].GetComponent<cMbUIControlButton>();
			}
			
			m_BackBtn = m.getGameObject("BackBtn").GetComponent<cMbUIControlButton>();
			m_BgBtn = m.getGameObject("BgBtn").GetComponent<cMbUIControlButton>();
			
			m_CenterOnChild.onCenter = OnCenter;
			
			ShowInit ();		// 初期描画を消す
		}
		
		/// <summary>
		/// 初期化終了
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// アップデート
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ) { return; }		// 初期化中は帰る.
			
			if( IsPlaying ) { return; }
	
			// The flag is reset every frame. Tapping the item that is already centered confirms
			// it; tapping any other item scrolls to it. Only the first released item button is
			// handled.
			m_OK = false;
			for(int i = 0; i < ItemMax; i++)
			{
				if(m_ItemButton[i].State == eBtnState.Release)
				{
					if(m_Current == (eQuestDifficulty)i)
					{
						m_OK = true;
					}
					else
					{
						setCenter((eQuestDifficulty)i);	
					}
					break;	
				}
			}
			

			m_Back = m_BackBtn.State == eBtnState.Release
					|| m_BgBtn.State == eBtnState.Release
					|| BackButton;
		}
		
		
		
		/// <summary>
		/// Called by UICenterOnChild when an item becomes centered. The sound plays only when the
		/// selection actually changes, and objects that are not among the items are ignored.
		/// </summary>
		private void OnCenter(GameObject obj)
		{
			for(int i = 0; i < ItemMax; i++)
			{
				if(obj == m_Item[i])
				{
					if(m_Current != (eQuestDifficulty)i)
					{
						SoundManager.PlaySE("se031");
					}
					m_Current = (eQuestDifficulty)i;
					break;
				}
			}
		}
		
		
		private void setCenter(eQuestDifficulty d)
		{
			// Max is treated as Normal before the value is used as an item index.
			if(d == eQuestDifficulty.Max)
			{
				d = eQuestDifficulty.Normal;
			}
			
			int i = (int)d;
			m_CenterOnChild.CenterOn(m_Item[i].transform);
		}

	
	}
}
