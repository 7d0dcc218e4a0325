/*
 * Shows a dialog where the player picks which of a samurai's five retained skills fill its three
 * equipped skill slots. The static Execute runs Create to load icons and the prefab, then the
 * instance Execute, then Destroy. Update only records presses and taps. The instance Execute
 * consumes them frame by frame, and each toggle rebuilds the slots through Apply, which also calls
 * the caller's callback. The server is updated once at the end, and only if the slots changed.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home{
	public class cPrefabControllerHomeUIUnitEquipSkillDialog:aPrefabController{
		private const int MaxSkill = 5;
		private const int EquipSkillCount = 3;

		private cMbUIControlButton m_OkButton;
		private cMbUIControlButton m_CancelButton;
		private cMbHomeGrowthDetailSelectSkillItem m_SelectItem;
		private cSamurai m_Samurai;
		private Action m_ApplySkill;

		private cMbHomeGrowthDetailSelectSkillItem[] m_SkillItem = new cMbHomeGrowthDetailSelectSkillItem[MaxSkill];
		private cPrefabControllerCommonUICommandSkillButton[] m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton[MaxSkill];
		private bool m_IsOk;
		private bool m_IsCancel;

		public cPrefabControllerHomeUIUnitEquipSkillDialog(aSceneController parentScene) : base(parentScene) {}
		
		public override void Awake(){
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			this.m_OkButton = indexer.getComponent<cMbUIControlButton>("OkButton");
			this.m_CancelButton = indexer.getComponent<cMbUIControlButton>("CancelButton");
			for(int i = 0;i < this.m_SkillItem.Length;++i){
				this.m_SkillItem[i] = indexer.getComponent<cMbHomeGrowthDetailSelectSkillItem>(string.Format("Item{0}",i + 1));
			}
			
			this.ShowInit();
		}

		public override void Start(){
			this.InitializeEnd();
		}

		public override void Update(){
			if(!this.IsInitialize) return;
			if(this.IsPlaying) return;

			// Only the first pressed item is kept; Execute toggles it and clears m_SelectItem, so
			// each press is handled once.
			foreach(var item in this.m_SkillItem){
				if(item.Press){
					this.m_SelectItem = item;
					break;
				}
			}

			// Both flags are rewritten every frame, so Execute sees a tap only in the frame it
			// happened; the back button counts as Cancel.
			this.m_IsOk = this.m_OkButton.SafeCheckTap();
			this.m_IsCancel = this.m_CancelButton.SafeCheckTap() || this.BackButton;
		}

		public IEnumerator Create(){
			var rm = this.ParentScene.ResourceManager;

			// The preloader must finish before the icons are created, and it is released only
			// after the prefab is instantiated.
			cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader(cCommandSkillButtonPreloader.eMode.Skill);
			preloader.StartLoad(rm);
			while(preloader.IsLoading){ yield return null; }

			var corList = new ArrayList();
			cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(ParentScene, this.m_SkillIcon, false, -1f, eLayer.UI_Over), corList, false);

			var ab = rm.Load("UI/Home/UIUnitEquipSkillDialog");
			cCoroutine.Pool(cCoroutine.IsLoading(ab, false), corList, false);

			// Icon creation and the prefab load sit in one pool, and the loop yields until all of
			// them finish.
			while(cCoroutine.Run(corList, 50)){ yield return null; }

			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);
			preloader.Release();
		}

		public IEnumerator Execute(cSamurai samurai,Action applySkill){
			this.m_Samurai = samurai;
			this.m_ApplySkill = applySkill;

			for(int i = 0;i < this.m_SkillIcon.Length;++i){
				var skill = this.m_Samurai.getSamuraiSkillRetention(i);
				var data = ParamManager.getSamuraiSkillData(skill);

				this.m_SkillIcon[i].SetSkillData(data,true);
			}

			// An item starts selected when its retained skill matches any equipped slot; empty
			// retained slots never start selected.
			for(int i = 0;i < this.m_SkillItem.Length;++i){
				this.m_SkillItem[i].Set(samurai,i,this.m_SkillIcon[i]);

				var skill = this.m_Samurai.getSamuraiSkillRetention(i);
				if(skill == eSamuraiSkill.None) continue;

				for(int j = 0;j < EquipSkillCount;++j){
					if(skill != this.m_Samurai.getSamuraiSkill(j)) continue;

					this.m_SkillItem[i].Select = true;
					break;
				}
			}

			// Apply runs before the snapshot, so the baseline is in item order. With A retained at
			// 0, C at 2 and slots [C, A, None], both become [A, C, None], so the first call to
			// Apply alone never triggers a send.
			this.Apply();
			eSamuraiSkill[] backSkills = Enumerable.Range(0,EquipSkillCount).Select(i=>samurai.getSamuraiSkill(i)).ToArray();

			while(!this.IsInitialize){ yield return null; }
			foreach(var icon in this.m_SkillIcon) icon.Show();
			this.Show();
			while(this.IsPlaying){ yield return null; }

			var tapChecker = new cTapChecker();
			while(true){
				tapChecker.Update();

				if(this.m_IsOk) break;
				// Cancel reselects exactly the items whose skill is in the snapshot and reapplies,
				// restoring the original set.
				if(this.m_IsCancel){
					for(int i = 0;i < this.m_SkillItem.Length;++i){
						var skill = this.m_Samurai.getSamuraiSkillRetention(i);
						if(skill == eSamuraiSkill.None) continue;

						this.m_SkillItem[i].Select = false;
						for(int j = 0;j < backSkills.Length;++j){
							if(skill != backSkills[j]) continue;

							this.m_SkillItem[i].Select = true;
							break;
						}
					}
					this.Apply();
					break;
				}

				if(this.m_SelectItem != null){
					this.m_SelectItem.Select = !this.m_SelectItem.Select;
					this.Apply();
					this.m_SelectItem = null;
				}else if(tapChecker.Tap){
					SoundManager.PlaySE("se001");
					break;
				}

				tapChecker.Clear();

				yield return null;
			}

			// The server call happens only if some slot differs from the snapshot.
			var isSend = Enumerable.Range(0,EquipSkillCount).Any(i=>samurai.getSamuraiSkill(i) != backSkills[i]);

			if(isSend){
				yield return this.ParamManager.GameServer.setSamuraiSkill(samurai);
			}

			this.Hide();
			while(this.Object.activeSelf){ yield return null; }
		}

		/// <summary>
		/// Clears all three slots, then refills them with the selected items' retained skills in
		/// item order; items 0, 2 and 4 selected give [s0, s2, s4]. Once three are selected, every
		/// unselected item is filtered; below three, none are. The callback runs after each
		/// rebuild.
		/// </summary>
		private void Apply(){
			for(int i = 0;i < EquipSkillCount;++i){
				this.m_Samurai.setSamuraiSkill(eSamuraiSkill.None,i);
			}

			int count = 0;
			for(int i = 0;i < MaxSkill;++i){
				if(!this.m_SkillItem[i].Select) continue;

				var skill = this.m_Samurai.getSamuraiSkillRetention(i);
				this.m_Samurai.setSamuraiSkill(skill,count++);
			}

			if(count >= EquipSkillCount){
				this.m_SkillItem.Where(x=>!x.Select).ForEach(x=>x.Filter(true));
			}else{
				this.m_SkillItem.ForEach(x=>x.Filter(false));
			}

			this.m_ApplySkill();
		}

		public override void Show(float delay = 0){
			base.Show(delay);
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);
		}

		public override void Hide(float delay = 0){
			base.Hide(delay);
			SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
		}

		public static IEnumerator Execute(aSceneController parentScene,cSamurai samurai,Action applySkill){
			cPrefabControllerHomeUIUnitEquipSkillDialog dialog = new cPrefabControllerHomeUIUnitEquipSkillDialog(parentScene);
			yield return dialog.Create();
			yield return dialog.Execute(samurai,applySkill);
			dialog.Destroy();
		}
	}
}
