/*
 * Lists every PvP reward tier in a scroll view and opens a detail dialog when a tier is tapped.
 * Load builds one row per entry of ApiInfo.RankUpRewardList, each with a thumbnail. Reload marks
 * each row against ApiInfo.MaxRanking and remembers the current one. Exec scrolls toward that row
 * and then loops over taps, back and menu. The row index, thumbnail index and list index stay
 * equal, which lets a tap's id select the dialog's data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.PVP {
	public class cMbPrefabControllerPVPUIPvPReward : cMbPrefabControllerPvPBase {
		public static readonly string DialogPrefabName = "UIPvPRewardDialog";

		[SerializeField] private UIGrid m_Grid;
		[SerializeField] private UIScrollView m_ScrollView;
		[SerializeField] private SpringPanel m_SpringPanel;
		[SerializeField] private Collider m_ScrollArea; // 追加/解除(Drag)領域のPhysics Shapeを持つ方
		[SerializeField] private GameObject m_ListObject;

		private aSceneController m_ParentScene;
		private GameObject m_RewardDialogPrefab;
		// カレント称号座標. -1だったら一番最後のPosにする.
		private int m_CurrentTitlePos = -1; 
		/// <summary>
		/// -1 means no tap is pending; otherwise it holds the tapped row index, which Exec
		/// consumes.
		/// </summary>
		private int m_ClickScrollItemId = -1;
		private bool m_IsBack = false;
		private bool m_IsMenu = false;
		private List<cMbPrefabControllerPVPUIPvPRewardItem> m_ScrollItems = new List<cMbPrefabControllerPVPUIPvPRewardItem>();

		private cPrefabControllerCommonItemThumb[] m_ThumbArray = null;
		private cThumbAtlasManager m_ThumbManager = null;

		public override IEnumerator Load(cAssetBundle ab, aSceneController sc) {
			m_ParentScene = sc;
			m_ThumbManager = new cThumbAtlasManager();

			m_RewardDialogPrefab = ab.GetObjectFromName(DialogPrefabName) as GameObject;
			cPvpRewardListParam[] rewards = ApiInfo.RankUpRewardList;

			yield return this.StartCoroutine(this.LoadAllRewardThumbs(sc, rewards.Length));

			for (int i = 0; i < rewards.Length; ++i) {
				cPvpRewardListParam reward = rewards[i];

				var item = this.CreateAndGetScrollItemComponent(i != 0); // 最初の1個はPrefabから生成されているので、クローンしない
				item.Create(reward, m_ThumbArray[i]);
				// A row whose tier has no reward never gives its thumbnail an item, so only filled
				// thumbnails go to the atlas manager.
				if (m_ThumbArray[i].Item != null) {
					m_ThumbManager.add(m_ThumbArray[i], m_ScrollArea);
				}
				m_ScrollItems.Add(item);
			}
		}

		protected override IEnumerator Reload() {
			for (int i = 0; i < m_ScrollItems.Count; ++i) {
				var item = m_ScrollItems[i];
				item.Set((int)ApiInfo.MaxRanking);

				if(item.IsCurrentTitle) {
					// If more than one row reports current, the last of them is kept.
					m_CurrentTitlePos = i;
				}
				this.SetButtonEvent(item, i);
			}

			if (m_CurrentTitlePos == -1) {
				m_CurrentTitlePos = m_ScrollItems.Count - 1;
			}
			m_Grid.Reposition();
			yield return null;
		}

		public void OnScrollItemClick(int id) {
			m_ClickScrollItemId = id;
		}

		public override void OnBack() {
			if (this.IsExecute == false) {
				return;
			}
			m_IsBack = true;
		}

		public override void OnMenu() {
			if (this.IsExecute == false) {
				return;
			}
			m_IsMenu = true;
		}

		protected override void Begin() {
			SetGenericActive(GenericItem.Menu, true);
			SetGenericActive(GenericItem.Back, true);
			SetGenericActive(GenericItem.Bp, false);
			ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Title);

			m_IsBack = false;
			m_IsMenu = false;
			m_ClickScrollItemId = -1;

			foreach (var item in m_ScrollItems) {
				item.Show(0.0f);
				item.ShowThumb();
			}
			base.Begin();
		}
		
		protected override IEnumerator Exec() {
			this.setSpringPanel();
			m_SpringPanel.enabled = true;
			StartCoroutine(m_ThumbManager.execute());

			while (IsExecute) {
				// A pending tap is handled before back and menu in the same frame, and the id is
				// cleared only after the dialog finishes.
				if (m_ClickScrollItemId != -1) {
					this.SetGenericActive(GenericItem.Back, false);
					yield return this.StartCoroutine(this.ExecRewardDialog());
					this.SetGenericActive(GenericItem.Back, true);
					m_ClickScrollItemId = -1;
				} else if (BackButton || m_IsBack) {
					NextState = BackState;
					IsExecute = false;
				} else if (m_IsMenu) {
					m_IsMenu = false;
					yield return this.StartCoroutine(this.GenericMenu());
				}

				yield return null;
			}
		}
		
		private IEnumerator LoadAllRewardThumbs(aSceneController sc, int rewardCount) {
			m_ThumbArray = new cPrefabControllerCommonItemThumb[rewardCount];
			yield return StartCoroutine(cPrefabControllerCommonItemThumb.createArray(sc, m_ThumbArray, eLayer.UI, 1.0f, 0, true));
		}

		private void SetButtonEvent(cMbPrefabControllerPVPUIPvPRewardItem item, int id) {
			if (item.IsClickEnable) {
				UIButton btn = item.gameObject.GetComponentInChildren<UIButton>();
				if (btn != null) {
					EventDelegate.Set(btn.onClick, this.click(id));
				}
			}
			else {
				var collider = item.gameObject.GetComponentInChildren<BoxCollider>();
				if (collider != null) {
					collider.enabled = false;
				}
			}
		}

		private EventDelegate click(int id) {
			// Each row gets its own delegate that captures its index, so a tap reports that row's
			// position.
			return new EventDelegate(() => { OnScrollItemClick(id); });
		}

		/// <summary>
		/// The first row reuses m_ListObject itself and later rows are clones of it. Each row is
		/// moved under the grid with its local transform kept, and then activated.
		/// </summary>
		private cMbPrefabControllerPVPUIPvPRewardItem CreateAndGetScrollItemComponent(bool clone) {
			var listObject = m_ListObject;
			if (clone) {
				listObject = Instantiate(m_ListObject) as GameObject;
			}
			CSTransform.SetParentNoChangeLocalTransform(listObject, m_Grid.gameObject, true);
			listObject.SetSafeActive(true);
			return listObject.GetComponent<cMbPrefabControllerPVPUIPvPRewardItem>();
		}

		private IEnumerator ExecRewardDialog() {
			GameObject dialogObject = Instantiate(m_RewardDialogPrefab) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform(dialogObject, cUtility.GetRoot(eLayer.UI_Over), true);
			var rewardDialog = dialogObject.GetComponent<cMBPrefabControllerPVPUIPvPRewardDialog>();
			// The row index also indexes RankUpRewardList, because Load built the rows in that
			// list's order.
			yield return StartCoroutine(rewardDialog.Create(ApiInfo.RankUpRewardList[m_ClickScrollItemId], m_ParentScene));
			yield return StartCoroutine(rewardDialog.Execute());
		}

		/// <summary>
		/// Sets the scroll target from the current row, taking y positions as distances below the
		/// top. If the row's centre is above the view's midline, the view keeps its position. Near
		/// the list end, the target comes from the last row's bottom; otherwise the row is centred.
		/// E.g. view 600, cell 100, row at 500, last row at 1900: 300 &lt;= 550, and 500 is not
		/// past 2000 - 300, so y moves by 500 + 50 - 300 = 250.
		/// </summary>
		private void setSpringPanel() {
			float scrollViewPosX = m_ScrollView.transform.localPosition.x;
			float scrollViewPosY = m_ScrollView.transform.localPosition.y;
			float scrollViewPosZ = m_ScrollView.transform.localPosition.z;
			float scrollViewHeight = m_ScrollView.GetComponent<UIPanel>().GetViewSize().y;
			float scrollViewHalf = scrollViewHeight / 2;
			Vector3 v = new Vector3(scrollViewPosX, scrollViewPosY, scrollViewPosZ);

			float titlePosY = Mathf.Abs(m_ScrollItems[m_CurrentTitlePos].transform.localPosition.y);
			float cellHeight = m_Grid.cellHeight;
            bool isFooter = scrollViewHalf <= (titlePosY + cellHeight / 2);

			if (!isFooter) {
                v.y = scrollViewPosY;
            }
			else {
				float lastTitlePosY = Mathf.Abs(m_ScrollItems[m_ScrollItems.Count - 1].transform.localPosition.y);
				float lastTitleBottomPosY = lastTitlePosY + cellHeight;
				if(titlePosY > lastTitleBottomPosY - scrollViewHalf) {
					v.y = scrollViewPosY + lastTitleBottomPosY + cellHeight / 2 - scrollViewHeight;
				}
				else {
                    v.y = scrollViewPosY + titlePosY + cellHeight / 2 - scrollViewHalf;
                }
			}

			m_SpringPanel.target = v;
		}
	}
}
