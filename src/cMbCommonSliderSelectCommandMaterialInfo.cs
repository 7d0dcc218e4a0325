/*
 * Shows one material samurai in a slider selection: its thumbnail, its name and a command list
 * previewed against another samurai. SetThumb must come before SetMaterial, which uses the stored
 * thumb controller. CreateObjects must finish before SetPreview, because it hands the command list
 * its button controllers. m_IsCreated makes repeat CreateObjects calls return at once.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.UICommon;
using Samurai;
using Samurai.App;
using Samurai.App.Common;

public class cMbCommonSliderSelectCommandMaterialInfo : aMb {

	[SerializeField]
	private GameObject m_ThumbParent;

	[SerializeField]
	private UILabel m_MaterialName;

	[SerializeField]
	private cMbUICommonSamuraiCommandList m_mbCommandList = null;

	private cPrefabControllerCommonSamuraiThumb m_ThumbController;
	private cPrefabControllerCommonUICommandSkillButton[] m_CommandIconController = null;

	private cSynthUtil m_SynthUtil;
	private cSamurai m_Material;
	private int m_Count;
	private bool m_IsCreated = false;
	public bool IsCreated
	{
		get{ return m_IsCreated;}
	}

	public void SetThumb(cPrefabControllerCommonSamuraiThumb thumb)
	{
		m_ThumbController = thumb;

		thumb.setRootObject(m_ThumbParent, true, true);

		thumb.ThumbType = eSamuraiThumbType.Simple;
	}
	
	public IEnumerator CreateObjects(aPrefabController parent, eLayer layer)
	{
		if(m_IsCreated) yield break;

		// One skill button is created for each of five command slots.
		int CommandMax = 5;

		m_CommandIconController = new cPrefabControllerCommonUICommandSkillButton[CommandMax];
		yield return cPrefabControllerCommonUICommandSkillButton.createArray(parent.ParentScene, m_CommandIconController, true, -1.0f, layer);
		m_mbCommandList.SetPrefabController(m_CommandIconController);

		foreach(cPrefabControllerCommonUICommandSkillButton icon in m_CommandIconController)
		{
			parent.AddChildPrefabController(icon);
			// Waits for each button in turn to finish initializing, so IsCreated turns true only
			// after all five are ready.
			while(icon.IsInitialize == false)
			{
				yield return null;
			}
		}

		m_IsCreated = true;
	}

	public bool IsLoading
	{
		get {
			if(m_mbCommandList != null && m_mbCommandList.IsLoading)
			{
				return true;
			}
			return false;
		}
	}

	public void SetMaterial(cSamurai materialSamurai)
	{
		m_Material = materialSamurai;

		m_ThumbController.setSamurai(m_Material, eSamuraiThumbType.Simple);

		// A null material updates the thumbnail but leaves the name label showing the previous
		// text.
		if(m_Material != null)
		{
			m_MaterialName.text = m_Material.Name;
		}
	}

	public void SetPreview(cSamurai New,cSamurai Old,bool first){
		m_mbCommandList.UpdateGauge(New, Old);

		// The second argument is the inverse of first, so it is false on the first preview and
		// true afterwards.
		m_mbCommandList.SetParam(New, !first, false, false);
		m_mbCommandList.SetCommandDiff(New, Old);
	}
}
