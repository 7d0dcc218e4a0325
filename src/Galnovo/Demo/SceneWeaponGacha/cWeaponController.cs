/*
 * Shows the gacha result weapon either as a 2D atlas sprite or as a 3D model on the detail layer,
 * chosen by the serialized display mode. The matching Initialize method must run first, storing
 * the scene controller and, for 3D, the UI environment used for lighting; the list loaders then
 * fetch atlases or actor objects, and the Show methods read them from the state passed in. The 3D
 * path keeps one instantiated model, releasing the old one first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Samurai.App;
using Samurai.App.Demo;
using Galnovo.Demo.Atlas;
using Samurai.App.Battle;
using Samurai.App.Common;
using UnityEngine;
using Samurai;

namespace Galnovo.Demo.SceneWeaponGacha
{
	public class cWeaponController : aMb
	{
		/// <summary>
		/// Most public methods return early when m_Display names the other mode, so only the layer
		/// for this mode is set up by them.
		/// </summary>
		public enum eDisplay
		{
			Mode2D,
			Mode3D,
		}

		[SerializeField]
		GalnovoDemoAtlasProcessing m_AtlasProcessing;
		[SerializeField]
		UISprite m_Sprite;
		[SerializeField]
		GameObject m_Detail3D;

		[SerializeField]
		eDisplay m_Display;

		[SerializeField]
		Vector3 m_PositionSword;
		[SerializeField]
		Vector3 m_PositionAxe;
		[SerializeField]
		Vector3 m_PositionSpear;
		[SerializeField]
		Vector3 m_PositionBow;
		[SerializeField]
		Vector3 m_PositionGun;
		[SerializeField]
		Vector3 m_PositionStaff;
		[SerializeField]
		UnityEngine.Light m_Light;

		[SerializeField]
		float m_ScaleSword;		// 武器「刀」のscale
		[SerializeField]
		float m_ScaleAxe;		// 武器「斧」のscale
		[SerializeField]
		float m_ScaleSpear;		// 武器「槍」のscale
		[SerializeField]
		float m_ScaleBow;		// 武器「弓」のscale
		[SerializeField]
		float m_ScaleGun;		// 武器「銃」のscale
		[SerializeField]
		float m_ScaleStaff;		// 武器「杖」のscale

		[SerializeField]
		float m_WeaponActorAngle;		// 武器モデルの初期角度
		[SerializeField]
		float m_SpinSpeed;              // 回転

		aSceneController m_Scene;
		Camera m_ActorDetailCamera;
		cGameParamManager m_PM;
		cUIEnvironment m_Env;
		float m_Rot;

		aMbActorControllerCommonWeapon m_WeaponActor;

        bool				m_actorReqRelease;

		public eDisplay Display { get { return this.m_Display; } }

		public void InitializeLayer2D(aSceneController scene)
		{
			if (this.m_Display == eDisplay.Mode3D)
			{
				this.m_Sprite.gameObject.SetActive(false);
				return;
			}

			// m_Scene is stored only here or in InitializeLayer3D for the active mode, and
			// GetAtlasList, GetActorList and LoadWeaponActor read it, so initialization must come
			// first.
			this.m_Scene = scene;
			this.m_Sprite.gameObject.SetActive(true);
		}

		public IEnumerator GetAtlasList(int[] itemList, Action<List<UIAtlas>> callback)
		{
			// In 3D mode the coroutine ends without invoking callback, so a caller waiting on it
			// gets no list.
			if (this.m_Display == eDisplay.Mode3D)
			{
				// 3D表示の場合はスルー
				yield break;
			}

			var atlasList = new List<UIAtlas>();
			var eWeaponList = new List<eWeapon>();
			foreach (var item in itemList)
			{
				eWeaponList.Add((eWeapon)item);
			}
			foreach (var weapon in eWeaponList)
			{
				// Loads run one after another, each waiting for the previous, and callback
				// receives the list only after the last one.
				yield return cGameManager.StartCoroutine(this.m_AtlasProcessing.LoadAtlasWeapon(this.m_Scene, weapon, delegate(UIAtlas atlas)
				{
					atlasList.Add(atlas);
				}));
			}
			callback.Invoke(atlasList);
		}

		public void ShowWeapon2D(cState state)
		{
			if (!state.IsResult)
			{
				return;
			}
			if (this.m_Display == eDisplay.Mode3D)
			{
				return;
			}
			this.m_Sprite.atlas = state.Atlas;
			this.m_Sprite.name = "all";
		}

		public void Finalizer2d()
		{
			if (this.m_Display == eDisplay.Mode3D)
			{
				return;
			}
			m_AtlasProcessing.PurgeAtlas();
		}

		public void ShowWeapon3D(cState state)
		{
			if (!state.IsResult)
			{
				return;
			}
			if (this.m_Display == eDisplay.Mode2D)
			{
				return;
			}
			cGameManager.StartCoroutine(this.LoadWeaponActor(state));
		}

		/// <summary> Camera前の武器モデルを回転させる処理、生成したオブジェクトより呼び出し </summary>
		public void Rotate()
		{
			if (this.m_WeaponActor == null)
				return;
			// m_SpinSpeed is seconds per full turn and must be nonzero: with 4 and a 0.02 s frame
			// the step is 0.02 / 4 * 360 = 1.8 degrees; m_Rot holds only this frame's step, not a
			// running angle.
			this.m_Rot = (UnityEngine.Time.deltaTime / this.m_SpinSpeed) * 360;

			if (this.m_Rot > 360)
				this.m_Rot -= 360;

			this.m_WeaponActor.gameObject.transform.Rotate(new Vector3(0, this.m_Rot, 0), Space.World);
		}

		public void InitializeLayer3D(aSceneController scene)
		{
			if (this.m_Display == eDisplay.Mode2D)
			{
				this.m_Detail3D.SetActive(false);
				return;
			}

			this.m_Scene = scene;
			this.m_Detail3D.SetActive(true);
			this.m_PM = cGameManager.GetInstance().ParamManager;
			// m_Env is read again by LoadWeaponActor for the rim light, so ShowWeapon3D needs this
			// to have run.
			this.m_Env = this.m_PM.UIEnvironmentTable.get(eUIEnvironment.P06_Gacha_RareUnitGacha);
			this.m_Env.apply(this.m_Light);
		}

		// 武器モデルを取得
		public IEnumerator GetActorList(int[] itemList, Action<List<UnityEngine.Object>> callback)
		{
			if (this.m_Display == eDisplay.Mode2D)
			{
				// 2D表示の場合はスルー
				yield break;
			}

			var actorList = new List<UnityEngine.Object>();
			foreach (var item in itemList)
			{
                var weapon = m_Scene.ParamManager.getWeaponData((eWeapon)item);
                // Each bundle is polled once per frame until loaded, its Object kept, then the
                // bundle unloaded before the next item.
                cAssetBundle ab = m_Scene.ResourceManager.Load(weapon.ActorPath, false);
                while(ab.IsLoading)
				{
					yield return null;
                }

				actorList.Add(ab.Object);
                ab.Unload(false);
			}
			callback.Invoke(actorList);
		}

        // アクター初回ロード処理
		public IEnumerator LoadWeaponActor(cState state)
		{
            // Clears any previous model first, so repeated calls leave one actor.
            this.ReleaseActor();

			var weapon = state.ItemData;
			
			// Sword values are the defaults; any type without its own case below uses them, and
			// the angle is the same for every type.
			float WeaponScale = this.m_ScaleSword;
			Vector3 weaponPosition = this.m_PositionSword;
			var WeaponAngle = this.m_WeaponActorAngle;
			switch ( weapon.Type )
			{
			case eWeaponType.Axe:
				WeaponScale = this.m_ScaleAxe;
				weaponPosition = this.m_PositionAxe;
				break;
			case eWeaponType.Spear:
				WeaponScale = this.m_ScaleSpear;
				weaponPosition = this.m_PositionSpear;
				break;
			case eWeaponType.Bow:
				WeaponScale = this.m_ScaleBow;
				weaponPosition = this.m_PositionBow;
				break;
			case eWeaponType.Gun:
				WeaponScale = this.m_ScaleGun;
				weaponPosition = this.m_PositionGun;
				break;
			case eWeaponType.Staff:
				WeaponScale = this.m_ScaleStaff;
				weaponPosition = this.m_PositionStaff;
				break;
			}

			aMbActorControllerCommonWeapon wep =
				(aMbActorControllerCommonWeapon)this.m_Scene.ResourceManager.InstantiatePrefabActor(state.Actor, cResourceManager.eActorScene.Battle, null, weapon.ActorController, this.m_Scene, eLayer.Detail3D, "", WeaponScale);
			wep.gameObject.transform.localPosition = new Vector3(weaponPosition.x, weaponPosition.y, weaponPosition.z);
			// Turned 180 degrees about Y and tilted by m_WeaponActorAngle about Z.
			wep.gameObject.transform.localRotation = Quaternion.Euler(0, 180, WeaponAngle);

			wep.setRimLightParam(this.m_Env.RimColor, this.m_Env.RimPower);

			this.m_WeaponActor = wep;

            if (m_actorReqRelease)
            {
                ReleaseActor();
            }

			yield return null;
		}

        public void ReleaseActor()
        {
            m_actorReqRelease = true;

            if(m_WeaponActor != null)
            {
                // The unused-asset unload runs only when a model was actually destroyed.
                Destroy(m_WeaponActor.gameObject);
                m_WeaponActor = null;

                cGameManager.UnloadUnusedAssets();
            }

            m_actorReqRelease = false;
        }
	}
}
