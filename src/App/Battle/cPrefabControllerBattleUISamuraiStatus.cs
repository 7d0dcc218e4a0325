/*
 * Shows a battle-time samurai status popup on top of the common samurai info popup. create builds
 * a status-icon child, runs the base creation and assigns panel depths. execute opens the chosen
 * order item's samurai and shows the command icons. It then polls each frame for command or skill
 * detail toggles, the leader-skill and resistance dialogs, closing, and switching to another order
 * item by press or drag. The current order item is raised to front depth while shown, and dropped
 * back when switched away from or when the popup closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Home;
using Samurai.UI;

namespace Samurai.App.Battle
{
public class cPrefabControllerBattleUISamuraiStatus : cPrefabControllerCommonUIItemInfoPopupSamurai
{

	/// <summary>
	/// The derived depths are filter 600, collider 590, back 500 and front 900, so the collider
	/// sits just under the filter sprite.
	/// </summary>
	private const int m_depthBase = 800;
	private const int m_depthFilter = m_depthBase-200;
	private const int m_depthBack = m_depthBase-300;
	private const int m_depthFront = m_depthBase+100;
	private const int m_depthCollider = m_depthFilter - 10;



	private GameObject m_StatusIconPos;
	private cPrefabControllerBattleUIStatusIcons m_UIStatusIcons;

	private cPrefabControllerBattleUIOrderItem m_CurrentUIUnit;

	public cPrefabControllerBattleUISamuraiStatus(aSceneController parentScene)
		: base(parentScene)
	{
	}
	public override IEnumerator create(bool is_home, bool is_quest, eLayer layer = eLayer.UI, bool dispStatus = false)
	{
		m_Layer = layer;

		m_UIStatusIcons = new cPrefabControllerBattleUIStatusIcons(ParentScene);
		yield return cGameManager.StartCoroutine(m_UIStatusIcons.Create());
		yield return cGameManager.StartCoroutine(base.create(is_home,is_quest,m_Layer,dispStatus));

		// Depths are assigned after base.create, because Object exists only once the base prefab
		// is built. Only children with exactly these names are changed.
		Object.GetComponent<UIPanel>().depth = (m_depthBase);
		foreach (Transform child in Object.transform)
		{
			if (child.name != "BackFilterSprite")continue;
			child.GetComponent<UIPanel>().depth = (m_depthFilter);
		}
		foreach (Transform child in Object.transform)
		{
			if (child.name != "BackFilterCollider")continue;
			child.GetComponent<UIPanel>().depth = (m_depthCollider);
		}

		cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
		m_StatusIconPos = indexer.getGameObject("StatusIconPos");
		// The status icons are placed under the StatusIconPos anchor with a zeroed local position.
		m_UIStatusIcons.setRootObject(m_StatusIconPos,false,true);
		m_UIStatusIcons.Object.transform.localPosition = Vector3.zero;

		this.AddChildPrefabController(m_UIStatusIcons);
	}
	/// <summary>
	/// Returns 900 (front) when enable is true and 500 (back) otherwise.
	/// </summary>
	public static int getDepthEnableChecked(bool enable)
	{
		if (enable) return m_depthFront;
		return m_depthBack;
	}

	public IEnumerator execute(cPrefabControllerBattleUIOrderItem[] orderItems, int index)
	{
		var loop = true;
		var currentcommand = -1;

		while (!IsInitialize)
		{		
			yield return null;
		}

		//ステータスを開く
		yield return cGameManager.StartCoroutine(openSamurai(orderItems, index));

		//コマンドのデータロード等
		yield return cGameManager.StartCoroutine(loadAtlas());

		// Starting at -1 means no detail is selected; the loop treats any value of 0 or more as a
		// tap on a command or skill.
		m_OpenCommandDetail = currentcommand;

		Show(0.0f);
		SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);
		yield return null;

		//コマンドアイコンを表示
		for (var i=0; i<m_CommandIcon.Length; ++i)
		{
			m_CommandIcon[i].Show(0.0f);
		}

		while (loop)
		{		
			yield return null;

			if (m_OpenCommandDetail >= 0)
			{
				// Tapping the same command again acts as a toggle and closes the detail popup.
				if (currentcommand == m_OpenCommandDetail)
				{
					m_UICommandSkillPopUp.Hide(0.0f);
					CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject,false);
					m_PopUpCancelButton.Reset();
					SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
					currentcommand = -1;
				}
				else
				{
					if (!m_UICommandSkillPopUp.IsShow)
					{
						m_UICommandSkillPopUp.Show(0.0f);
						CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject,true);
						SoundManager.PlaySE("se002");
					}
					currentcommand = m_OpenCommandDetail;
					switch(m_sendMode)
					{
					case SendPopupStatus.Skill:
						Vector2 offset = new Vector2(DialogSkillOffset.x, DialogSkillOffset.y);
						m_UICommandSkillPopUp.setSkill(m_Samurai, m_OpenCommandDetail, offset);
						break;
					case SendPopupStatus.Command:
						// Indices below COMMAND_ICON_LENGTH use the top offset and keep their
						// arrow index. Others use the bottom offset and subtract the length; if
						// the length were 4, command 5 would give arrow 1.
						bool isTop = m_OpenCommandNum < COMMAND_ICON_LENGTH;
						Vector2 commandOffset = isTop ? DialogOffset : DialogOffsetBottom;
						int arrowIndex = isTop ? m_OpenCommandNum : m_OpenCommandNum - COMMAND_ICON_LENGTH;
						m_UICommandSkillPopUp.set(m_Samurai, m_OpenCommandDetail, arrowIndex, commandOffset, false, true);
						break;
					}

				}
			}
			else
			{
				if (m_PressLeaderSkillDetail)
				{
					yield return cPrefabControllerHomeUIUnitLeaderSkillDialog.Execute(m_Samurai, ParentScene);
				}
				else
				if (PressResist)
				{
					//ステータスシュート適正値表示
					yield return cPrefabControllerCommonUIResistance.ExecuteResistancePopup(ParentScene, m_Samurai, m_Layer);
				}
				else 
				if (m_PressButton || m_PressPopUpCancel || BackButton)
				{
					// The first close input only dismisses the detail popup, and continue skips
					// the order-item scan for that frame. A second close input ends the loop.
					if (m_UICommandSkillPopUp.IsShow)
					{
						m_UICommandSkillPopUp.Hide(0.0f);
						CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject,false);
						m_PopUpCancelButton.Reset();
						SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
						currentcommand = -1;
						continue;
					}
					else
					{
						loop = false;
						break;
					}
				}

				// Only the first four order items are scanned. Pressing the current one closes the
				// status, and pressing or dragging onto a different one switches to it. break
				// stops after the first switch.
				for (var i=0; i<4; ++i)
				{
					if (orderItems[i] == null) continue;
					if (orderItems[i].Press)
					{
						//選択されたのと違う場合は開く
						if (orderItems[i] == m_CurrentUIUnit)
						{
							loop = false;
							break;
						}
						else
						{
							if (m_UICommandSkillPopUp.IsShow)
							{
								m_UICommandSkillPopUp.Hide(0.0f);
								CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject,false);
								m_PopUpCancelButton.Reset();
								SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
								currentcommand = -1;
							}
							yield return cGameManager.StartCoroutine(openSamurai(orderItems, i));
							for (var j=0; j<m_CommandIcon.Length; ++j)
							{
								m_CommandIcon[j].Show(0.0f);
							}
							break;
						}
					}
					else if (orderItems[i].Drag)
					{
						if (orderItems[i] != m_CurrentUIUnit)
						{
							if (m_UICommandSkillPopUp.IsShow)
							{
								m_UICommandSkillPopUp.Hide(0.0f);
								CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject,false);
								m_PopUpCancelButton.Reset();
								SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
								currentcommand = -1;
							}
							yield return cGameManager.StartCoroutine(openSamurai(orderItems, i));
							for (var j=0; j<m_CommandIcon.Length; ++j)
							{
								m_CommandIcon[j].Show(0.0f);
							}
							break;
						}
					}
				}

			}			
		}

		//ステータスを閉じる
		Hide(0.0f);

		SoundManager.PlaySE(ePermanentlySE.se003_Cancel);

		// Waiting for the hide animation before restoring depth keeps the order item in front
		// until the popup is gone.
		while(IsPlaying)
		{		
			yield return null;
		}

		//depth操作巻き戻し
		m_CurrentUIUnit.setDepth(m_depthBack);
		//テキスト消す
		GenericUI.ClearDebugTextCallback();
	}


	public IEnumerator openSamurai(cPrefabControllerBattleUIOrderItem[] orderItem, int index)
	{
		// The previous unit's depth is restored before the index check, so an invalid index still
		// leaves it at back depth.
		if (m_CurrentUIUnit != null)
		{
			//前回の深度戻す
			m_CurrentUIUnit.setDepth(m_depthBack);
		}

		if (index < 0 || orderItem.Length <= index)
		{
			Debug.LogError(string.Format("indexOutOfRange index={0} orderItem.Length={1}",index,orderItem.Length));
			yield break;
		}

		//武者、リーダーかどうか、コマンドのロード
		m_CurrentUIUnit = orderItem[index];


		//表示順の調整
		//オリジナルを前面に表示
		m_CurrentUIUnit.setDepth(m_depthFront);

		m_Samurai = m_CurrentUIUnit.Samurai;
		// The samurai counts as leader when its serial matches the deck leader's serial.
		bool leader = ParamManager.Player.Deck.getLeaderSamurai().Serial == m_Samurai.Serial;
		yield return updateParam(leader, !m_Samurai.Guest,m_Samurai.Friend);
		yield return cGameManager.StartCoroutine(loadAtlas());
		yield return setupStatusIcons(m_Samurai);

		// Clearing before setting leaves only this popup's debug callback registered.
		GenericUI.ClearDebugTextCallback();
		GenericUI.SetDebugTextCallback(this.DebugCallback);
	}


	public IEnumerator setupStatusIcons(cSamurai samurai)
	{
		// A null samurai leaves the status icons unchanged.
		if (samurai == null)
		{
			yield break;
		}
		yield return m_UIStatusIcons.SetStatus(samurai);
	}
}
}
