/*
 * Manages a field's particles and its overall tint. Start spawns the reserved particles marked for
 * awake, and InstantiateReservedParticle spawns the first one with a given label. Colour calls
 * first collect every MeshRenderer under the field once through SetUpRenderers. They then either
 * set material 0 on every collected renderer at once, or hand a target colour, start colour and
 * curve to a cFieldSettingsControllerFieldColor that Update advances until it reports finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.ActorSettings;

/**
 * フィールド全体の設定演出管理
 */
namespace Samurai.App
{
	[System.Serializable]
	[AddComponentMenu("Samurai/Field/Settings")]
	public class cMbFieldSettings : aMb
	{
		private bool	m_initializeRenderer = false;
		private cFieldSettingsControllerFieldColor m_color_controller;
		[SerializeField]
		private List<cReservedParticle>	m_ParticleList = new List<cReservedParticle>();
		[SerializeField]
		private List<cRenderer>	m_RendererList = new List<cRenderer>();
		public Color m_DefaultFieldColor = new Color(1.0f,1.0f,1.0f);

		public cMbFieldSettings()
		{
		}
		
		public void Start()
		{
			foreach (cReservedParticle particle in ReservedParticleList)
			{
				if (particle.OnAwake == false) {
					continue;
				}
				Transform trans;
				cMbParticleController controller;
				particle.InstantiateReservedParticle(this.gameObject,out trans,out controller,this.gameObject, cReservedParticle.eLayerParticle.Follow);
				controller.SetScale();
			}
			return;
		}
		
		public void SetUpRenderers()
		{
			// The flag makes collection run only once; without it, each colour call would append
			// the same renderers to RendererList again.
			if (m_initializeRenderer == true) {
				return;
			}
			m_initializeRenderer = true;
			SetUpRenderers(gameObject.transform);
		}

		public List<cReservedParticle>	ReservedParticleList {
			get { return m_ParticleList; }
			set { m_ParticleList = value; }
		}
		public List<cRenderer>	RendererList {
			get { return m_RendererList; }
			set { m_RendererList = value; }
		}

		private void SetUpRenderers(Transform parent)
		{
			MeshRenderer renderer = parent.gameObject.GetComponent<MeshRenderer>();
			if (renderer != null) {
				// Only MeshRenderer components are collected, depth first, starting with the root
				// itself. Entries already in the serialized list stay, and collected ones are
				// appended after them.
				RendererList.Add(new cRenderer(parent));
			}
			foreach (Transform child in parent){
				SetUpRenderers(child);
			}
			return;
		}
		
		public cMbParticleController InstantiateReservedParticle(string label)
		{
			// Labels are compared exactly and the first match wins; null is returned when no label
			// matches.
			foreach (cReservedParticle particle in ReservedParticleList){
				if (particle.Label == label) {
					Transform trans;
					cMbParticleController controller;
					particle.InstantiateReservedParticle(this.gameObject,out trans, out controller, this.gameObject, cReservedParticle.eLayerParticle.Follow);	
					controller.SetScale();
					return controller;
				}
			}
			return null;
		}
		
		public void ChangeFieldColor(Color c)
		{
			SetUpRenderers();
			foreach (cRenderer renderer in RendererList) {
				Material mat = renderer.GetMaterial(0);
				mat.color = c;
			}
			return;
		}
		public void SetFieldColor(Color col)
		{
			SetUpRenderers();	
			ChangeFieldColor(col);
			// Dropping the controller stops any running fade, so Update cannot overwrite the
			// colour that was just set.
			m_color_controller = null;
			return;
		}
		
		public void ResetFieldColor()
		{
			SetFieldColor(m_DefaultFieldColor);
			return;
		}
		

		public void SetFieldColorCurve(Color color,float time,AnimationCurve curve)
		{
			SetUpRenderers();	
			// The start colour is read from material 0 of the first collected renderer, so
			// RendererList needs at least one entry when a fade is requested.
			m_color_controller = new cFieldSettingsControllerFieldColor(this,
				                                                        color,
				                                                        RendererList[0].GetMaterial(0).color,
				                                                        time,
				                                                        curve);
			return;
		}
		public void SetFieldColorCurveDefault(float time,AnimationCurve curve)
		{
			SetUpRenderers();	
			m_color_controller = new cFieldSettingsControllerFieldColor(this,
				                                                         m_DefaultFieldColor,
				                                                         RendererList[0].GetMaterial(0).color,
				                                                         time,
				                                                         curve);
			return;
		}
		public void Update()
		{
			if (m_color_controller != null) {
				m_color_controller.Update();
				if (m_color_controller.isFinished() == true) {
					// The controller is released once it has finished, so Update does nothing
					// until the next fade is set.
					m_color_controller = null;
				}
			}
			return;
		}
	
	}
}
