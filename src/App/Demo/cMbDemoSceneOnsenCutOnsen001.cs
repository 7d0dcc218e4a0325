/*
 * Plays a hot-spring demo scene with an Animation component driving it. Load swaps the scene's
 * default kunoichi for the one chosen through the static KunoichiId, then loads any extra bathers
 * from the static list; both statics must be set before Load. Exec saves the ambient light, plays
 * a sound effect and fades in, then reapplies the ambient, light and rim settings every frame
 * while the animation plays. Any input ends Exec early. End fades out and restores the saved
 * ambient light.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Demo;
using Samurai.App.Home;
using Samurai.Sound;
using UnityEngine;
namespace Samurai.App.Demo
{
	public class cMbDemoSceneOnsenCutOnsen001 : aMbDemoScene 
	{
		[SerializeField] private Color           m_AmbientColor     = new Color(1.000f, 0.967f, 0.897f, 1.000f );
		[SerializeField] private Color           m_RimColor         = new Color(0.17647f, 0.12549f, 0.17647f, 0.0f );
		[SerializeField] private float           m_RimPower         = 1.5f;
		[SerializeField] private Color           m_directionalLightColor = new Color(0.99216f, 0.87843f, 0.7607843f, 1);
		[SerializeField] private string          m_seCueSheet            = "Home";
		[SerializeField] private string          m_seCueName             = "JIN_0009";
		private Color                            m_beforeAmbientColorMemory;


		[SerializeField] private bool m_defaultKunoichiUsedForEditor = false;
		private cMbControlActorAppearance m_controlActorAppearance;

		/// <summary>
		/// Static, so a value set through the write-only KunoichiId property carries into later
		/// scene instances; it defaults to 1.
		/// </summary>
		private static int m_kunoichiId = 1;
		public static eKunoichi KunoichiId
		{
			set 
			{
				m_kunoichiId = (int)value;
			}
		}

		public bool defaultKunoichiUsedForEditor
		{
			get
			{
				return m_defaultKunoichiUsedForEditor;
			}
		}


		/// <summary>
		/// When null, Load loads only the main kunoichi and stops there.
		/// </summary>
		private static int[] m_takingaBathKunoichiList = null;
		public static int[] TakingBathKunoichiList 
		{
			set 
			{
				m_takingaBathKunoichiList = value;
			}
		}

		public override IEnumerator Load(aSceneController sceneController)
		{
			int id =  m_kunoichiId;
			yield return StartCoroutine(LoadKunoichiActor(id ,true));

			if(m_takingaBathKunoichiList== null)
				yield break;
			for(int i=0;i<m_takingaBathKunoichiList.Length ;++i)
				yield return StartCoroutine(LoadKunoichiActor(m_takingaBathKunoichiList[i] ,false));
		}

		public override IEnumerator Exec(aSceneController sceneController)
		{
			// Saved so that End can restore it after Exec has overridden it each frame.
			m_beforeAmbientColorMemory       = RenderSettings.ambientLight;
			Light directionalLight = getDirectionalLightComponent();
			Animation anim = gameObject.GetComponent<Animation>();
			PlaySE( m_seCueSheet ,m_seCueName ,false);
			this.GenericUI.FadeIn(0);
			// Needs an Animation component and a child Light named "Directional light". The
			// settings are reapplied every frame rather than once.
			while( anim.isPlaying)
			{
				RenderSettings.ambientLight    = m_AmbientColor;
				directionalLight.color = m_directionalLightColor;
				if(m_controlActorAppearance != null)
				{
					m_controlActorAppearance.setShaderParamRimLight(m_RimColor,m_RimPower);
				}
				Vector2 screenPosition;
				cInput.eState state = cInput.GetStateAndScreenPosition( out screenPosition ); 
				// Any input state other than None records a "Spa" skip event, stops all voices and
				// sound effects, and ends Exec at once.
				if ( state != cInput.eState.None )
				{
					cMetaps.TrackEventDemo3DSkip("Spa");
					sceneController.SoundManager.StopAllVoiceAndSE();
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Waits until the fade-out has finished, so End restores the ambient light only after the
		/// screen is covered.
		/// </summary>
		private IEnumerator fadeOut ()
		{
			this.GenericUI.FadeOut ( 0f );
			while ( this.GenericUI.IsFadePlaying ) yield return null;
		}

		public override IEnumerator End(aSceneController sceneController)
		{
			yield return StartCoroutine(fadeOut ());
			RenderSettings.ambientLight    = m_beforeAmbientColorMemory;
			yield return null;
		}


		private Light getDirectionalLightComponent()
		{
			Light[] lights = gameObject.GetComponentsInChildren<Light>();
			foreach(Light light in lights)
			{
				if(light.name == "Directional light")
					return light;
			}
			return null;
		}

		private GameObject getDefaultKunoichiObject()
		{
			Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
			foreach(Animator anim in animators)
			{
				if (anim.gameObject.name == "kunoichi_001_onsen_v1")
					return anim.gameObject;
			}
			return null;
		}


		/// <summary>
		/// paths[0] is the actor bundle. paths[1] is loaded only when that actor has no animator
		/// controller for the Home scene. The main kunoichi takes the avatar, controller and parent
		/// of the scene's "kunoichi_001_onsen_v1" object, which is then destroyed, and its bundles
		/// are released. Bathers keep their own and are not released here.
		/// </summary>
		private IEnumerator LoadKunoichiActor(int kunoichiId ,bool isNewTakeaBathKunoichi)
		{
			var resourceManager = cResourceManager.GetInstance();
			string[] paths = cSpaUtility.GetSpaKunoichiPathArray((eKunoichi)kunoichiId , this);
			cAssetBundle ab = null;
			ab = resourceManager.Load(paths[0], false);
			while (ab.IsLoading)yield return null;
			bool hasAniCon = resourceManager.hasAniConInActor(ab.Object , cResourceManager.eActorScene.Home);
			cAssetBundle aniConAb = hasAniCon?null: resourceManager.Load( paths[1] ,false);
			if (aniConAb != null) {while (aniConAb.IsLoading)yield return null;}
			float scale = 1f;
			cMbActorControllerOnsenKunoichi actor = (cMbActorControllerOnsenKunoichi)resourceManager.InstantiatePrefabActor(ab.Object , cResourceManager.eActorScene.Home, aniConAb == null ? null : aniConAb.Object , "Home.cMbActorControllerOnsenKunoichi", null, eLayer.Action3D, "Kunoichi", scale);

			actor.Hide();
			actor.LoadRelatedResource( eActorCommonSetting.Home );
			while ( actor.IsLoading )yield return null;
			if(isNewTakeaBathKunoichi)
			{
				GameObject defObj = getDefaultKunoichiObject();
				actor.Anim.avatar= defObj.GetComponent<Animator>().avatar;
				actor.Anim.runtimeAnimatorController = defObj.GetComponent<Animator>().runtimeAnimatorController;
				actor.gameObject.transform.parent=  defObj.transform.parent;
				Destroy(defObj);
				ab.Release();
				if(aniConAb != null) aniConAb.Release();
			}

			SkinnedMeshRenderer mesh = actor.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			if(mesh != null)
			{
				// Sets extents of 1000 on every axis, so the mesh's local bounds cover far more
				// space than the model itself.
				float boundScale = 1000f;
				Bounds boundCopy = mesh.localBounds;
				boundCopy.extents =new Vector3(boundScale ,boundScale ,boundScale);
				mesh.localBounds = boundCopy;
			}
			// Overwritten on every call, so after Load this holds the last loaded actor's
			// component, which is the last bather when a list is set.
			m_controlActorAppearance= actor.gameObject.GetComponentInChildren<cMbControlActorAppearance>();
		}
	}
}
