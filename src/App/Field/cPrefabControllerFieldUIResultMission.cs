/*
 * Builds one mission row on the field result screen, showing the mission number, its text, the
 * reward item's name and thumbnail, and whether the mission was cleared. create must run first,
 * since it stores the field data and mission index that Awake reads. The row starts with the clear
 * mark hidden, and clear switches it on afterward.
 */
namespace Samurai.App.Field
{
	using Samurai.App.Common;
	using Samurai.UI;
	using System.Collections;
	using UnityEngine;
	
	public class cPrefabControllerFieldUIResultMission : aPrefabController
	{
		private cPrefabControllerCommonItemThumb m_Thumb;
		
		private int m_MissionIndex;
		
		private cSamurai m_Samurai;
		
		private cKunoichi m_Kunoichi;
		
		private cWeapon m_Weapon;
		
		private iItemData m_ItemData;
		
		private cFieldData m_FieldData;
		
		private GameObject m_Icon;
		
		private GameObject m_Clear;
		
		private GameObject m_NotClear;
		
		public cPrefabControllerFieldUIResultMission(aSceneController parentScene) : base(parentScene)
		{
		}
		
        public IEnumerator create(cAssetBundle ab, cFieldData data, int index)
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			this.m_FieldData = data;
			this.m_MissionIndex = index;
			// The reward thumbnail is built and its atlas loaded before the panel is instantiated;
			// with no reward, no thumbnail is made.
			cItem item = this.m_FieldData.QuestData.getMissionReward((int)this.m_FieldData.Difficulty, this.m_MissionIndex);
			if (item != null) {
				this.m_Thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
				yield return cGameManager.StartCoroutine(this.m_Thumb.create(eLayer.UI, 1f));
				this.m_Thumb.setItem(item, eItemThumbType.None);
				this.m_Thumb.setButtonMode(eBtnInputMode.NoInput);
				yield return cGameManager.StartCoroutine(this.m_Thumb.loadAtlas());
			}
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResultMission"), this, eLayer.UI, string.Empty);
			// m_Icon is only assigned in Awake, so this reparenting relies on Awake having run
			// during the instantiation above.
			if (this.m_Thumb != null) {
				this.m_Thumb.Object.transform.parent = this.m_Icon.transform;
				this.m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
				this.m_Thumb.Object.transform.localScale = UnityEngine.Vector3.one;
				base.AddChildPrefabController(this.m_Thumb);
			}
			yield break;
		}
		
		/// <summary>
		/// Releases the thumbnail atlas loaded in create.
		/// </summary>
		public override void OnDestroy()
		{
			if (this.m_Thumb != null) {
				cGameManager.StartCoroutine(this.m_Thumb.releaseAtlas());
			}
		}
		
		public override void Awake()
		{
			cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
			cQuestInfomation quest = this.GameManager.ParamManager.QuestTable.get(this.m_FieldData.ID);
			// cl comes from the quest's mission clear check and mi is this run's result, and when
			// mi is true cl becomes false. So a mission cleared in this run shows NotClear with
			// the cleared text until clear is called. A mission cleared before but not now shows
			// Cleared, and one never cleared shows NotClear with the uncleared text.
			bool cl = quest.checkMissionClear(this.m_FieldData.Difficulty, this.m_MissionIndex);
			bool mi = this.m_FieldData.MissionResult[this.m_MissionIndex];
			cl = ((!mi) ? cl : false);
			cItem item = this.m_FieldData.QuestData.getMissionReward((int)this.m_FieldData.Difficulty, this.m_MissionIndex);
			string text = this.m_FieldData.QuestData.getMissionText((int)this.m_FieldData.Difficulty, this.m_MissionIndex, (!mi) ? cl : true);
			this.m_Clear = indexer.getGameObject("Clear");
			this.m_NotClear = indexer.getGameObject("NotClear");
			CSTransform.SetSafeActive(indexer.getGameObject("Cleared"), cl);
			CSTransform.SetSafeActive(this.m_NotClear, !cl);
			CSTransform.SetSafeActive(this.m_Clear, false);
			GameObject title = indexer.getGameObject("Title");
			title.GetComponent<UILabel>().text = ((!(item != null)) ? string.Empty : item.Name);
			title = indexer.getGameObject("Text");
			title.GetComponent<UILabel>().text = text;
			title = indexer.getGameObject("Mission");
			// Mission numbers shown are one-based: index 0 reads as mission 1.
			title.GetComponent<UILabel>().text = Text.Get("FieldResultMission") + (this.m_MissionIndex + 1);
			this.m_Icon = indexer.getGameObject("Icon");
			this.ShowInit();
		}
		
		/// <summary>
		/// Called later to swap the not-clear mark for the clear mark, with a sound effect.
		/// </summary>
		public void clear()
		{
			CSTransform.SetSafeActive(this.m_Clear, true);
			CSTransform.SetSafeActive(this.m_NotClear, false);
			SoundManager.PlaySE("se320", false, string.Empty, string.Empty);
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			if (!this.IsInitialize) {
				return;
			}
			if (this.IsPlaying) {
				return;
			}
		}
	}
}
