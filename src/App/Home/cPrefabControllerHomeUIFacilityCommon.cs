/*
 * Loads the home facility header prefab, shows the player's gold and gem counts, and watches its
 * back button. Create is a coroutine that waits for the asset bundle to finish loading, builds the
 * prefab around this controller, then unloads the bundle. SetScene must run before SetParam or
 * UpdateShowMoney, since both read the player's values through m_Scene. Update latches back-button
 * input into m_pressReturn, which PressReturn reads without clearing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityCommon : aPrefabController
	{
		private cMbUIControlButton	m_controlButton;
		/// <summary>
		/// Set when BackButton reaches Release and cleared when it reaches Push, so it stays true
		/// until the button is pushed again.
		/// </summary>
		private	bool				m_pressReturn;
		
		/// <summary>
		/// Given by SetScene, not by the constructor; SetParam and UpdateShowMoney read the
		/// player's money and gems through it.
		/// </summary>
		private aSceneController m_Scene;
		
		// コンストラクタ
		public cPrefabControllerHomeUIFacilityCommon( aSceneController parentScene ) : base( parentScene ) {}
		
		public bool PressReturn()
		{
			return m_pressReturn;
		}
		
		public System.Collections.IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFacilityCommon", false);
			
			// Each yield waits one frame, so the prefab is built only once the bundle's object is
			// available.
			while (ab.IsLoading)
			{
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}
		
		public void SetParam()
		{
			GameObject Gold = SearchObjectFromName("Gold/num");
			UILabel label = Gold.GetComponent<UILabel>();
			label.text = m_Scene.ParamManager.Player.Money.ToString();
			
			GameObject Jewel = SearchObjectFromName("Jewel/num");
			label = Jewel.GetComponent<UILabel>();
			label.text = m_Scene.ParamManager.Player.Gem.ToString();
		}
		
		public void UpdateShowMoney()
		{
			// Refreshes only the gold label; the jewel label keeps the value SetParam wrote.
			GameObject Gold = SearchObjectFromName("Gold/num");
			UILabel label = Gold.GetComponent<UILabel>();
			label.text = m_Scene.ParamManager.Player.Money.ToString();
		}
		
		public void SetScene(aSceneController scene)
		{
			m_Scene = scene;
		}
		
		/// <summary>
		/// 生成時に呼ばれる
		/// </summary>
		public override void Awake()
		{
			m_controlButton = SearchUIController<cMbUIControlButton>("BackButton");
			
			ShowInit();
		}

		/// <summary>
		/// 回転などのセットアップに利用
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム呼ばれる
		/// </summary>
		public override void Update()
		{

			// Input is ignored until Start has called InitializeEnd, and while IsPlaying is true.
			if (IsInitialize == false) return ;
			if (IsPlaying) return ;
			
			if (m_controlButton.State == eBtnState.Release)
			{
				m_pressReturn = true;
			}
			if (m_controlButton.State == eBtnState.Push)
			{
				m_pressReturn = false;
			}
		}
	}
}
