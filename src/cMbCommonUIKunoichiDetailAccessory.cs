/*
 * Manages a kunoichi's accessory slots through two parallel lists of slot items, front and back,
 * each built on the same root objects. Initialize must finish first: it fetches the parameter
 * manager and creates both lists in batched coroutines. SetAccessorys then fills one list from the
 * equip composition for the kunoichi's grade and refreshes the all-equip button. SwitchDispSlot
 * swaps a front slot for its back counterpart. Button handlers only set PressGradeUp and
 * PressAllEquip, which other code reads and resets.
 */
using UnityEngine;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai;
using Samurai.App;
using Samurai.App.Common;

public class cMbCommonUIKunoichiDetailAccessory : aMb {
	private cGameParamManager m_ParamManager;

	[SerializeField]
	List<GameObject> m_AccessoryRootList;

	[SerializeField]
	UILabel m_GradeNow;

	[SerializeField]
	UILabel m_GradeMax;

	[SerializeField]
	GameObject m_GradeUP;

	[SerializeField]
	cMbUIControlButton m_AllEquipButton;

	int m_AllEquipNeedZeny;
	public int AllEquipNeedZeny{get{ return m_AllEquipNeedZeny;}}

	cItem[] m_AllEquipNeedItems;
	public cItem[] AllEquipNeedItems{get{ return m_AllEquipNeedItems;}}

	List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem> m_AccessoryList;
	public List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem> AccessoryItemList{get{ return m_AccessoryList;}}

	List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem> m_BackAccessoryList;

	public bool PressGradeUp{get;set;}
	public bool PressAllEquip{get;set;}
	public bool IsInitialize{get; private set;}

	/// <summary>
	/// Reads the module release state anew on every access, so it reflects the current management
	/// data.
	/// </summary>
	bool HasRelease
	{
		get{
			cManagementData managementData = m_ParamManager.ManagementData;
			return managementData.checkModuleRelease(eModuleRelease.No013);
		}
	}

	public System.Collections.IEnumerator Initialize(aSceneController parentScene, cSynthUtil synthUtil){
		CSTransform.SetSafeActive(m_GradeUP, false);
		m_ParamManager = cGameManager.GetInstance().ParamManager;

		System.Collections.ArrayList corList = new System.Collections.ArrayList();

		// Both lists are built only while still null, so a second Initialize pools nothing, the
		// run loop ends at once, and the existing items are reused.
		if(m_AccessoryList == null){
			m_AccessoryList = new List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem>();
			for(int i = 0; i < cEquipCompData.ItemMax; ++i){
				cPrefabControllerCommonUIKunoichiDetailAccessoryItem accItem = new cPrefabControllerCommonUIKunoichiDetailAccessoryItem(parentScene);
				// m_AccessoryRootList needs at least ItemMax entries; slot i of the front and back
				// lists is created on the same root.
				GameObject root = m_AccessoryRootList[i];
				cCoroutine.Pool(accItem.Create(root, synthUtil), corList);
				m_AccessoryList.Add(accItem);
			}
		}

		if(m_BackAccessoryList == null){
			m_BackAccessoryList = new List<cPrefabControllerCommonUIKunoichiDetailAccessoryItem>();
			for(int i = 0; i < cEquipCompData.ItemMax; ++i){
				cPrefabControllerCommonUIKunoichiDetailAccessoryItem accItem = new cPrefabControllerCommonUIKunoichiDetailAccessoryItem(parentScene);
				GameObject root = m_AccessoryRootList[i];
				cCoroutine.Pool(accItem.Create(root, synthUtil), corList);
				m_BackAccessoryList.Add(accItem);
			}
		}

		// Advances the pooled creation coroutines with a limit argument of 50, yielding one frame
		// per pass until Run returns false.
		while(cCoroutine.Run(corList, 50))
		{
			// 同時にわらわらと生成すると重いみたい
			// 10までだと同時制御不足は出ないけど重いみたい・・・・・ だから50
			yield return null;
		}

		IsInitialize = true;
	}

	public System.Collections.IEnumerator SetAccessorys(cKunoichi kuno, bool IsTop = true){
        System.Collections.ArrayList corList = new System.Collections.ArrayList();
        for(int i = 0 ; i < cEquipCompData.ItemMax; ++i)
        {
			// HasRelease is read once per slot here and passed in as a fixed value for that slot's
			// coroutine.
			cCoroutine.Pool(SetAccessorySlot(kuno, i, IsTop, HasRelease), corList);
        }
		
        while(cCoroutine.Run(corList, 50))
        {
			// 同時にわらわらと生成すると重いみたい
			// 10までだと同時制御不足は出ないけど重いみたい・・・・・ だから50
            yield return null;
        }

		// Runs only after every slot coroutine has finished.
		UpdateAllEquipButton(kuno);
	}

	private System.Collections.IEnumerator SetAccessorySlot(cKunoichi kuno, int slot, bool IsTop, bool isRelease){
		// A slot beyond either list is skipped, which keeps front and back indexing safe.
		if(m_AccessoryList.Count <= slot || m_BackAccessoryList.Count <= slot)
		{
			yield break;
		}

		cKunoichiGradeData gradeData = m_ParamManager.getKunoichiGradeData(kuno);
		// The accessory comes from the composition list chosen by the grade data, so slot i shows
		// item i of that list.
		cEquipCompData compItems = m_ParamManager.getEquipCompData((eEquipComp)gradeData.Complist);
		cItem accessory = new cItem(eItemCategory.Equip, (uint)compItems.getItem(slot));

		// IsTop picks the front list; otherwise the back list is filled.
		cPrefabControllerCommonUIKunoichiDetailAccessoryItem listItem =(IsTop)?m_AccessoryList[slot]:m_BackAccessoryList[slot];
		yield return cGameManager.StartCoroutine(listItem.SetAccessory(accessory));

		listItem.SetIconState(kuno, slot);
		listItem.SetIconButtonState(IsTop);	// 押しても装備できない場合は ボタン処理をとらないように

		// When the module is not released, each slot is passed to SetUnLock.
		if(!isRelease)
		{
			listItem.SetUnLock();
		}
	}

	public void SetGrade(cKunoichi kuno){
		m_GradeNow.text = kuno.Grade.ToString();
		m_GradeMax.text = m_ParamManager.GetGradeMax(kuno).ToString();

		// The grade-up marker is shown only while the kunoichi can grade up.
		CSTransform.SetSafeActive(m_GradeUP, kuno.canGradeUp());
	}

	public void EquipItem(cKunoichi kuno, int slot){
		if(m_AccessoryList == null || m_AccessoryList.Count <= slot)
		{
			return;
		}
		
		// Only the front item plays the effect; an out-of-range slot or an unbuilt list returns
		// before this.
		m_AccessoryList[slot].PlayEffect();
		CSTransform.SetSafeActive(m_GradeUP, kuno.canGradeUp());
	}

	public void Show(){
		// Needs Initialize to have finished, because a null list throws here.
		m_AccessoryList.ForEach(x=>x.Show());
		m_AccessoryList.ForEach(x=>x.AccessoryThumb.Show());
	}
	public void Hide(){
		m_AccessoryList.ForEach(x=>x.Hide());
		m_AccessoryList.ForEach(x=>x.AccessoryThumb.Hide());
	}
	public void HideBackItem(){
		m_BackAccessoryList.ForEach(x=>x.Hide());
		m_BackAccessoryList.ForEach(x=>x.AccessoryThumb.Hide());
	}

	public void SwitchDispSlot(int slot){
		// Returns without changing anything unless both lists exist and hold this slot with a
		// thumb on each side.
		if(m_AccessoryList == null ||  m_AccessoryList.Count <= slot ||
			m_BackAccessoryList == null ||  m_BackAccessoryList.Count <= slot ||
			m_AccessoryList[slot].AccessoryThumb == null || m_BackAccessoryList[slot].AccessoryThumb == null)
		{
			return;
		}

		m_AccessoryList[slot].Hide();
		m_AccessoryList[slot].AccessoryThumb.Hide();

		m_BackAccessoryList[slot].Show();
		m_BackAccessoryList[slot].AccessoryThumb.Show();
	}

	public void OnGradeUpPress(){
		PressGradeUp = true;
	}
	
	public void OnAllEquipPress(){
        PressAllEquip = true;
	}

	/// <summary>
	/// Refreshes both lists, so a slot swapped by SwitchDispSlot also shows the current state.
	/// </summary>
	public void UpdateAccessorySlot(cKunoichi kuno){
		for(int i = 0; i < cEquipCompData.ItemMax; ++i){
			cPrefabControllerCommonUIKunoichiDetailAccessoryItem front = m_AccessoryList[i];
			cPrefabControllerCommonUIKunoichiDetailAccessoryItem back  = m_BackAccessoryList[i];

			front.SetIconState(kuno, i);
			back.SetIconState(kuno, i);
		}
	}

	public void UpdateAllEquipButton(cKunoichi kuno){
		// While the module is locked, the button is disabled and the need values from the last
		// successful update are kept unchanged.
		if(!HasRelease)
		{
			m_AllEquipButton.Mode = eBtnInputMode.Disable;
			return;
		}

		// canEquipAll is given two per-slot lookups into the kunoichi and writes the zeny and
		// items needed into the fields behind AllEquipNeedZeny and AllEquipNeedItems.
		bool canEquipAll = cSynthUtil.canEquipAll((slot) =>
		{
			return kuno.getEquipItem(slot);
		}, (slot) =>
		{
			return kuno.IsEquipAccessory(slot);
		}, out m_AllEquipNeedZeny, out m_AllEquipNeedItems);

		m_AllEquipButton.Mode = (canEquipAll)?eBtnInputMode.Normal:eBtnInputMode.Disable;
	}
}
