/*
 * Shows a dialog listing a samurai's rune set bonuses, with at most three entries. The static
 * Execute creates, runs and destroys it. Create loads and instantiates the prefab; Awake has bound
 * the Item1 to Item3 widgets and the NoItem object by then. Create then fills one widget per entry
 * from getRuneSetData, hides the unused widgets and shows NoItem when there are no entries. Update
 * sets m_IsClose on a tap or Back, which ends Execute's wait.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIRuneSetBonus : aPrefabController
	{
		private const int ItemMax = 3;

		private cTapChecker m_TapChecker = new cTapChecker();

		private cMbHomeRuneSetBonusItem[] m_Item = new cMbHomeRuneSetBonusItem[ItemMax];
		private GameObject m_NoItemObj = null;

		private bool m_IsClose = false;


		public cPrefabControllerHomeUIRuneSetBonus(aSceneController parentScene)
			: base(parentScene)
		{
		}

		public override void Awake()
		{
			var indexer = Object.GetComponent<cMbUIControlIndexer>();
			for (int i = 0; i < m_Item.Length; i++)
			{
				// Index 0 maps to "Item1", up to index 2 mapping to "Item3".
				m_Item[i] = indexer.getComponent<cMbHomeRuneSetBonusItem>(string.Format("Item{0}", i + 1));
			}
			m_NoItemObj = indexer.getGameObject("NoItem");

			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			if (false == IsInitialize)
			{
				return;
			}

			if (true == IsPlaying)
			{
				return;
			}

			m_TapChecker.Update();
			// Recomputed every frame that passes the guards, from the tap checker or the Back
			// button.
			m_IsClose = m_TapChecker.Tap || BackButton;
		}

		public IEnumerator Create(cSamurai samurai)
		{
			cResourceManager rm = ParentScene.ResourceManager;
			ArrayList corList = new ArrayList();
			
			cAssetBundle ab = rm.Load("UI/Home/UIRuneSetBonus", false);
			cCoroutine.Pool(cCoroutine.IsLoading(ab, false), corList, false);

			// Polls the pooled loading coroutine each frame until it has finished.
			while (cCoroutine.Run(corList, 50))
			{
				yield return null;
			}

			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			ab.Unload(false);

			var datas = samurai.getRuneSetData(null);
			for (int i = 0; i < m_Item.Length; i++)
			{
				var item = m_Item[i];
				// For example, two entries show Item1 and Item2 and hide Item3. Entries after the
				// third are not shown.
				CSTransform.SetSafeActive(item.gameObject, i < datas.Length);
				if (i < datas.Length)
				{
					item.Set(datas[i]);
				}
			}
			CSTransform.SetSafeActive(m_NoItemObj, datas.Length <= 0);
		}

		public IEnumerator Execute()
		{
			while (false == IsInitialize)
			{
				yield return null;
			}

			Show(0.0f);

			SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

			while (IsPlaying)
			{
				yield return null;
			}

			while (true)
			{
				if (m_IsClose)
				{
					break;
				}
				yield return null;
			}

			Hide(0.0f);

			SoundManager.PlaySE("se003");

			// Waits until the hide has deactivated the object, so the static Execute destroys it
			// only after it is gone.
			while (Object.activeSelf)
			{
				yield return null;
			}
		}

		public static IEnumerator Execute(aSceneController scene, cSamurai samurai)
		{
			var dialog = new cPrefabControllerHomeUIRuneSetBonus(scene);
			yield return dialog.Create(samurai);
            yield return dialog.Execute();
			dialog.Destroy(true);
		}
	}
}
