/*
 * Shows a detail popup for one command of a unit: name, flavor, element, cost, usage limit and
 * level. Create builds the skill button icon and instantiates the popup prefab. SetCommand fills
 * the labels, places the popup above or below the tapped icon with an arrow pointing at it, and
 * shows it. Calling SetCommand again with the same data and index closes it instead, and
 * checkEnableOpen lets callers skip a repeat tap on the same arrow.
 */
using System.Collections;

using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Battle;


namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitCommandDetailPopup : aPrefabController
	{
		/// <summary>
		/// The arrow's local y is set to plus or minus this value, depending on which side of the
		/// icon the popup opens.
		/// </summary>
		const float ArrowPosY = 99f;

		// インジゲーター
		private GameObject						m_IconBase		= null;

		// 描画用インスタンス
		private	cPrefabControllerCommonUICommandSkillButton	m_CommandIcon		= null;	// 技アイコンコントローラー
		private cCommandActionData				m_CommandData		= null;

		private	cSamurai						m_Samurai			= null;

		/// <summary>
		/// False before Create has made the icon.
		/// </summary>
		public bool	IsLoading
		{
			get { return (m_CommandIcon != null && m_CommandIcon.IsLoading); }
		}



		private UILabel m_Name;
		private UILabel m_Info;
		private UISprite m_ElementIcon;
		private UISprite m_Arrow;
		private UIWidget m_Window;
		private UILabel m_CostTitle;
		private UILabel m_Cost;
		private GameObject m_LimitRoot;
		private UILabel m_Limit;
		private GameObject m_LevelRoot;
		private cMbUIParallelogramSprite m_LevelGauge;
		private UILabel m_LevelMax;
		private UILabel m_Level;


		/// <summary>
		/// SetCommand sets m_CommandActionIndex to index + 2 and uses it to index
		/// m_Samurai.Command; the value 6 counts as a tag and hides the level.
		/// </summary>
		private int m_CommandDataIndex;
		private int m_CommandActionIndex;

		/// <summary>
		/// Compared in checkEnableOpen to spot a second tap on the same arrow.
		/// </summary>
		private int m_ArrowIndex;

		public cPrefabControllerHomeUIUnitCommandDetailPopup	(aSceneController parentScene) : base (parentScene)
		{
		}

		// 初期化
		public override void Awake()
		{
			// Kept local; the looked-up parts are stored in fields, not the indexer.
			cMbUIControlIndexer m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Name			= m_Indexer.getComponent<UILabel>("CommandName");
			m_Info			= m_Indexer.getComponent<UILabel>("CommandInfo");

			m_IconBase		= m_Indexer.getGameObject("CommandIcon");

			m_ElementIcon = m_Indexer.getComponent<UISprite>("ElementIcon");
			m_Arrow		= m_Indexer.getComponent<UISprite>("CommandArrow");
			m_Window	= m_Indexer.getComponent<UIWidget>("Window");

			m_CostTitle = m_Indexer.getComponent<UILabel>("CostTitle");
			m_Cost		= m_Indexer.getComponent<UILabel>("Cost");
			m_LimitRoot = m_Indexer.getGameObject("LimitRoot");
			m_Limit		= m_Indexer.getComponent<UILabel>("Limit");
			m_LevelRoot	= m_Indexer.getGameObject("LevelRoot");
			m_LevelGauge= m_Indexer.getComponent<cMbUIParallelogramSprite>("LevelGauge");
			m_LevelMax	= m_Indexer.getComponent<UILabel>("LevelMax");
			m_Level		= m_Indexer.getComponent<UILabel>("Level");
			ShowInit();
		}

		// 初期化完了
		public override void Start()
		{
			// 初期化完了
			InitializeEnd();
		}

		// 更新
		public override void Update()
		{
			if (IsInitialize == false)
				return;

			// 再生中
			if (IsPlaying)
				return;
		}

		public void	Close	()
		{
			if (IsShow)
			{
				// Hides at once, and only if the popup is showing.
				Hide(0.0f);
			}

			// Clearing the data and index keeps the next SetCommand with the same data from being
			// read as a toggle.
			m_CommandData = null;
			m_CommandDataIndex = 0;
			m_CommandActionIndex = 2 + m_CommandActionIndex;
		}

		// 生成
		public	IEnumerator	Create	(eLayer layer)
		{
			m_CommandData = null;

			// 技報酬コントローラの生成
			m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton (ParentScene);
			// The icon is created on the same layer before the popup prefab loads.
			yield return cGameManager.StartCoroutine(m_CommandIcon.Create(true, layer));

			cResourceManager rm = ParentScene.ResourceManager;

			cAssetBundle	ab	= null;

			// メッセージ窓用のPrefabロード
			ab = rm.Load("UI/Home/UIUnitCommandDetailPopup");
			while (ab.IsLoading == true)
				yield return null;

			// メッセージ窓を生成
			rm.InstantiatePrefabUI( ab.Object, this, layer );
			ab.Unload(false);
		}


		/// <summary>
		/// 削除
		/// </summary>
		private void ReleaseObject()
		{
			if (m_CommandIcon != null)
			{
				// Destroys the icon and nulls it, so a second call does nothing.
				m_CommandIcon.Destroy(true);
				m_CommandIcon = null;
			}
		}

		public override void OnDestroy()
		{
			ReleaseObject();
		}

		public void SetCommand(cSamurai samurai, cCommandActionData data, int index, int arrow_index, bool catalog, UnityEngine.Transform icon_trans, int icon_height)
		{
			m_Samurai = samurai;

			// Toggle rule: the same data and index close the popup. After Close, a call with null
			// data and index 0 also matches and just closes again.
			if (m_CommandData == data && m_CommandDataIndex == index)
			{
				Close();
				return;
			}
			m_CommandData = data;
			m_ArrowIndex = arrow_index;

			m_CommandDataIndex = index;
			m_CommandActionIndex = m_CommandDataIndex + 2;

			bool isTag = (m_CommandActionIndex == 6);

			// Labels are cleared before the null check, so null data leaves them empty and the
			// popup stays hidden.
			m_Name.text = null;
			m_Info.text = null;
			
			if (m_CommandData == null)
			{
				return;
			}
			else
			{
				m_Name.text = m_CommandData.Name;
				m_Info.text = m_CommandData.Flavor;

				m_ElementIcon.spriteName = cBattleUIUtility.GetChakraAnimation2 (m_CommandData.Element);

				m_CommandIcon.SetCommandData(samurai, m_CommandData, m_CommandDataIndex, m_ArrowIndex, true);

				bool hp_mode = m_CommandData.FlagHP;
				// FlagHP selects the HP or CP text keys; the MP value is formatted into whichever
				// is chosen.
				m_CostTitle.text = (hp_mode) ? Text.Get("CommandPopUpCostTitle_HP") : Text.Get("CommandPopUpCostTitle_CP");
				string costText = (hp_mode) ? Text.Get("CommandPopUpCost_HP") : Text.Get("CommandPopUpCost_CP");
				m_Cost.text = string.Format(costText, m_CommandData.MP);

				// The limit row shows only for a positive UsageCount.
				if (m_CommandData.UsageCount > 0)
				{
					CSTransform.SetSafeActive(m_LimitRoot, true);
					m_Limit.text = string.Format(Text.Get("CommandPopUpLimit"), m_CommandData.UsageCount);
				}
				else
				{
					CSTransform.SetSafeActive(m_LimitRoot, false);
				}

				//まずは+90度された状態で座標を割り出す
				UnityEngine.Vector3 pos = icon_trans.position;
				// Moved to the icon's world position with z 0, then read back in local space for
				// the offset math.
				this.Object.transform.position = new UnityEngine.Vector3(pos.x, pos.y, 0);

				pos = this.Object.transform.localPosition;
				UnityEngine.Vector3 arrowPos = m_Arrow.transform.localPosition;

				if (pos.y < 0)
				{
					// Integer math: icon_height 100, window height 200 and arrow width 40 move the
					// popup up by 150 + 40 = 190.
					pos.y += (icon_height + m_Window.height) / 2 + m_Arrow.width;
					arrowPos.y = -ArrowPosY;
					m_Arrow.flip = UIBasicSprite.Flip.Horizontally;

				}
				else
				{
					pos.y -= (icon_height + m_Window.height) / 2 + m_Arrow.width;
					arrowPos.y = ArrowPosY;
					m_Arrow.flip = UIBasicSprite.Flip.Nothing;
				}

				//ウインドウを画面内に収める
				float scrn_width = 568f;
				int window_width = m_Window.width / 2;
				float tempX = pos.x;
				// Keeps the window within ±(568 − half its width). Example: width 400 gives ±368,
				// so x 500 clamps to 368 and the arrow moves 132 to keep pointing at the icon.
				pos.x = UnityEngine.Mathf.Clamp(pos.x, -scrn_width + window_width, scrn_width - window_width);
				arrowPos.x = tempX - pos.x;

				this.Object.transform.localPosition = pos;
				m_Arrow.transform.localPosition = arrowPos;

				if (catalog || isTag)
				{//カタログモードなら、レベルの表示はしない
					CSTransform.SetSafeActive (m_LevelRoot, false);
				}
				else
				{
					CSTransform.SetSafeActive (m_LevelRoot, true);
					// Level and experience come from m_Samurai.Command at index + 2.
					m_Level.text = string.Format (Text.Get ("CommandPopUpCommandLv"), m_Samurai.Command [m_CommandActionIndex].Level);
					m_LevelMax.text = string.Format (Text.Get ("CommandPopUpCommandLvMax"), cSamuraiCommand.LevelMax);
					m_LevelGauge.power = m_Samurai.Command [m_CommandActionIndex].ExpRatio;
				}

				// Each call re-registers the icon as a child controller and re-parents it under
				// m_IconBase at zero local position.
				AddChildPrefabController(m_CommandIcon);
				CSTransform.SetParent (m_CommandIcon.Object, m_IconBase, true);
				m_CommandIcon.Object.transform.localPosition = UnityEngine.Vector3.zero;

				Show();
			}
		}

		/// <summary>
		/// ポップアップさせるべきかのチェック
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool checkEnableOpen (int index)
		{
			// Shown with the same arrow index means a repeat tap, so the caller should not reopen.
			if (IsShow && m_ArrowIndex == index)
			{//表示中、かつ同じ矢印を２回押したときの処理
				return false;
			}
			return true;
		}
	}
}
