/*
 * Builds one samurai actor and its equipped weapon from asset bundles as a coroutine, then moves
 * the result onto a chosen layer. Load picks the actor scene from the current scene name and takes
 * each bundle from the field cache when it holds one, else loads it and waits. The actor is
 * created on NoDisp and waited on until its related resources finish. It then gets its position,
 * element and weapon type, and the weapon is attached. IsLoading stays true for the whole run, and
 * Position should be set before Load starts.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{

	public class cSamuraiResourceLoader
	{
		/// <summary>
		/// Layer given to the actor and its children only at the very end of Load.
		/// </summary>
		private eLayer m_layer;
		private aSceneController m_scene;
		private UnityEngine.Vector3 m_Position;
		
		cAssetBundle  m_samuraiCommonAnicon = null;
		cMbActorControllerCommonSamurai m_lastLoadSamuraiActor = null;
		
		public cSamuraiResourceLoader(aSceneController scene, eLayer layer)
		{
			m_layer = layer;
			m_scene = scene;
		}
		
		public Vector3 Position
		{
			get{ return m_Position; }
			set{ m_Position = value;}
		}
		
		/// <summary>
		/// Set to true at the start of Load and back to false only on its last step, so a coroutine
		/// stopped early leaves it true.
		/// </summary>
		public bool IsLoading
		{
			get;
			private set;
		}
		
		public void Release()
		{
			if (m_samuraiCommonAnicon != null)
			{
				m_samuraiCommonAnicon.Release();	
			}
		}
		public cMbActorControllerCommonSamurai getLastLoadSamuraiActor() {
			return m_lastLoadSamuraiActor;
		}
	
		/// <summary>
		/// Called twice in Load: right after instantiation and again once related resources have
		/// loaded.
		/// </summary>
		private void InitPosition(cMbActorControllerCommonSamurai actor)
		{
			if (actor != null && actor.gameObject != null && actor.gameObject.transform != null)
			{
				actor.gameObject.transform.position = m_Position;
			}
		}

		public IEnumerator Load(cSamurai samurai, int samurai_deck_id, cFieldAssetCache cache, float fix_scale=1f)
		{
			IsLoading = true;
			
			cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
			
			cResourceManager ResourceManager = cResourceManager.GetInstance();
			cResourceManager.eActorScene actor_scene;
			// Any scene name other than BattleMain or FieldMain falls back to Home.
			if (m_scene.SceneManager.CurrentSceneName == "BattleMain")
			{
				actor_scene = cResourceManager.eActorScene.Battle;
			}
			else if (m_scene.SceneManager.CurrentSceneName == "FieldMain")
			{
				actor_scene = cResourceManager.eActorScene.Field;
			}
			else
			{
				actor_scene = cResourceManager.eActorScene.Home;
			}

			
			eElement element = samurai.Element;
			// samuraiのスケール値に、マップのスケール値をかけておく
			float scale = samurai.Scale * fix_scale;
			
			// In high spec mode, the global binder loads the samurai actor first if it does not
			// have it yet.
			if (gabb.HighSpecMode && !gabb.hasSamuraiActor(samurai.Data))
			{
				yield return cGameManager.StartCoroutine(gabb.loadSamuraiActor(samurai.Data));
			}
			
			cAssetBundle ab = null;
			// A cached bundle gets an extra reference; otherwise the bundle is loaded and polled
			// every frame until IsLoading clears.
			if (cache != null && cache.Cached && cache.getSamuraiResource(samurai) != null)
			{
				ab = cache.getSamuraiResource(samurai).assetBundle;	
				ab.AddReference();
			}
			else
			{
				ab = ResourceManager.Load(samurai.ActorPath, false);
				while (ab.IsLoading)
				{
					yield return null;
				}
			}
			// For example, deck id 3 names the object "Samurai3"; the common animation bundle is
			// passed only when one is held.
			cMbActorControllerCommonSamurai actor = (cMbActorControllerCommonSamurai)ResourceManager.InstantiatePrefabActor(ab.Object, 
																			   actor_scene, 
																			   m_samuraiCommonAnicon == null ? null : m_samuraiCommonAnicon.Object,
																			   "Battle.cMbActorControllerCommonSamurai",
																			   m_scene,
																			   eLayer.NoDisp, 
																			   "Samurai" + samurai_deck_id,
																			   scale);
			
			actor.setScale(scale);
			InitPosition(actor);
			
			switch (actor_scene)
			{
				case cResourceManager.eActorScene.Battle:
					actor.LoadRelatedResource(eActorCommonSetting.Battle);
					break;
				case cResourceManager.eActorScene.Field:
					actor.LoadRelatedResource(eActorCommonSetting.Field);
					break;
				case cResourceManager.eActorScene.Home:
					actor.LoadRelatedResource(eActorCommonSetting.Home);
					break;
			}
			
			// Related resources load asynchronously, so the element, weapon and layer steps wait
			// here.
			while (actor.IsLoading)
			{
				yield return null;	
			}
			
			InitPosition(actor);
			actor.Element = element;
			actor.WeaponType = samurai.WeaponType;
			m_lastLoadSamuraiActor = actor;
			
			// Only rarities at or above Super get the special effect.
			if (samurai.Rare >= eRare.Super)
			{
				actor.DisplaySpecialEffectEffect();
			}
			
			// The samurai bundle is unloaded with false before the variable is reused for the
			// weapon bundle.
			ab.Unload(false);
			ab = null;
			
			eWeapon equip_weapon = samurai.WeaponWithDefault;
			// The weapon follows the same preload, cache-or-load path as the samurai body.
			if (equip_weapon != eWeapon.None)
			{
				cWeaponData weapon_data = m_scene.ParamManager.getWeaponData(equip_weapon);
				string model_resource = weapon_data.ActorPath;
				if (gabb.HighSpecMode && !gabb.hasWeaponActor(weapon_data))
				{
					yield return cGameManager.StartCoroutine(gabb.loadWeaponActor(weapon_data));
				}
				
				if (cache != null && cache.Cached && cache.getSamuraiWeaponResource(samurai) != null)
				{
					ab = cache.getSamuraiWeaponResource(samurai).assetBundle;
					ab.AddReference();
				}
				else
				{
					ab = ResourceManager.Load(model_resource, false);
					while (ab.IsLoading)
					{
						yield return null;
					}
				}
				
				actor.createWeapon(ab.Object, weapon_data, m_scene, eLayer.NoDisp);
				ab.Unload(false);
			}
			
			CSTransform.ChangeLayerWithChildren(actor.Object, m_layer);
			
			IsLoading = false;
		}
	}
}
