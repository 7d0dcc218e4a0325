/*
 * Builds the cells of the personal-weapon pop-up; each cell holds one thumbnail and one name
 * label. createArray loads one shared prefab and fills an array with controllers. The pop-up then
 * calls SetThumb to move a thumbnail into a cell, and SetSamurai or SetKunoichi to set its label.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.UI;

namespace Samurai.App.Home
{
	/////////////////////////////////////////////////////////////
	// クラス定義
	/////////////////////////////////////////////////////////////
	public class cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem : aPrefabController
	{
		private GameObject	m_ThumbParent;
		private UILabel m_Name;

		/////////////////////////////////////////////////////////////
		// Initialize
		/////////////////////////////////////////////////////////////

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// 配列生成
		/// </summary>
		public static IEnumerator createArray(aSceneController parentScene, cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem[] array, eLayer layer = eLayer.UI)
		{
			// A null or empty array returns before any asset bundle is loaded.
			if (array == null)
			{
				yield break;
			}
			if (array.Length == 0)
			{
				yield break;
			}

			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIPersonalWeaponDetailPopUpItem");
			while (ab.IsLoading)
			{
				yield return null;
			}
			// One inactive template is made from the bundle, and each array slot gets its own
			// instance of it; the template and the bundle are dropped once every slot is filled.
			GameObject gb = (GameObject)UnityEngine.Object.Instantiate(ab.Object);
			CSTransform.SetSafeActive(gb, false);

			for (int i = 0; i < array.Length; ++i)
			{
				array[i] = new cPrefabControllerHomeUIPersonalWeaponDetailPopUpItem(parentScene);
				rm.InstantiatePrefabUI(gb, array[i], layer);
			}

			ab.Unload();
			UnityEngine.Object.Destroy(gb);
		}

		/// <summary>
		/// サムネイルをセットアップ
		/// </summary>
		/// <param name="target">Target.</param>
		public void SetThumb(aPrefabController target)
		{
			// Moves the thumbnail under the cell's ThumbParent and resets its local position and
			// scale, so it sits at the slot's origin at scale one whatever its earlier parent was.
			CSTransform.SetParent(target.Object, m_ThumbParent, true);
			target.Object.transform.localPosition = Vector3.zero;
			target.Object.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// 武将セットアップ
		/// </summary>
		/// <param name="samurai">Samurai.</param>
		public void SetSamurai(cSamurai samurai)
		{
			// Only the name is shown; no other samurai data is read.
			m_Name.text = samurai.Name;
		}

		/// <summary>
		/// くのいちセットアップ
		/// </summary>
		/// <param name="kunoichi">Kunoichi.</param>
		public void SetKunoichi(cKunoichi kunoichi)
		{
			m_Name.text = kunoichi.Name;
		}

		
		/////////////////////////////////////////////////////////////
		// Override
		/////////////////////////////////////////////////////////////

		/// <summary>
		/// 初期化開始（非同期関数）
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer ref_indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			// Both references are found by name through the prefab's indexer; SetThumb, SetSamurai
			// and SetKunoichi read them.
			m_ThumbParent = ref_indexer.getGameObject("ThumbParent");
			m_Name = ref_indexer.getComponent<UILabel>("Name");
			ShowInit();
		}
		
		/// <summary>
		/// 初期化終了（非同期関数）
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			
			if (IsPlaying)
			{
				return;
			}
		}
		
	}
}
