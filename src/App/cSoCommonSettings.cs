/*
 * Serialized common settings of one kind: a list of reserved particles and a list of textures,
 * both looked up by label. Initialize is a coroutine that restarts each particle's own
 * initialization on the resource manager's MonoBehaviour, pauses after every ten to wait for
 * earlier ones, and finishes once all report initialized. Uninitialize releases them. The
 * instantiate helpers resolve a label to a particle and create it on a GameObject or at a screen
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.Serializable;
using Samurai.App.ActorSettings;

namespace Samurai.App
{
	public class cSoCommonSettings : aSo
	{
		[UnityEngine.SerializeField]
		private eCommonSettingsType m_Type;	// 種別

		[UnityEngine.SerializeField]
		private List<cReservedParticle> m_ParticleList = new List<cReservedParticle>();

		[UnityEngine.SerializeField]
		private List<cTexture> m_TextureList = new List<cTexture>();

		/**
		@brief	コンストラクタ
		*/
		public cSoCommonSettings()
		{
		}

		// 分類
		public eCommonSettingsType Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		// 予約パーティクルのリスト
		public List<cReservedParticle> ParticleList
		{
			get { return m_ParticleList; }
			set { m_ParticleList = value; }
		}

		// テクスチャのリスト
		public List<cTexture> TextureList
		{
			get { return m_TextureList; }
			set { m_TextureList = value; }
		}

		//--------------------------------------------------------------------------
		private IEnumerator Initialize_waitCoroutine(int end)
		{
			// Polls once per frame until each particle with an index below end reports
			// isInitialized. With end 0 it returns at once; it never ends if a particle never sets
			// the flag.
			while (true)
			{
				bool bInitialized = true;
				for (int ii=0; ii<end; ++ii)
				{
					var pp = ParticleList[ii];
					if (!pp.isInitialized)
					{
						bInitialized = false; break;
					}
				}
				if (bInitialized) break;
				yield return null;
			}
		}

		// 初期化処理
		public IEnumerator Initialize()
		{
			for (int ii=0; ii<ParticleList.Count; ++ii)
			{
				var pp = ParticleList[ii];

				// 初期化状態を戻してから再初期化する
				pp.isInitialized = false;
				// Each particle runs as its own coroutine, so this loop only starts them;
				// isInitialized is what shows when one is done.
				cResourceManager.GetMb().StartCoroutine(pp.Initialize());

				// With 25 particles, the loop waits after ii = 9 and after ii = 19, and the final
				// wait then covers all 25.
				if ((ii+1) % 10 == 0) yield return Initialize_waitCoroutine(ii);
			}
			yield return Initialize_waitCoroutine(ParticleList.Count);
		}

		// 後處理
		public void Uninitialize()
		{
			foreach (var pp in ParticleList)
			{
				pp.Uninitialize();
			}
		}



		//--------------------------------------------------------------------------
		// 汎用：ラベルから予約パーティクルの探索
		public cReservedParticle GetParticle(string label)
		{
			// Linear search: with duplicate labels the first entry wins, and a missing label gives
			// null.
			foreach (var pp in ParticleList) if (pp.Label == label) return pp;
			return null;
		}
		// 汎用：ラベルからテクスチャのインスタンスの探索
		public cTexture GetTexture(string label)
		{
			foreach (var ee in TextureList) if (ee.Label == label) return ee;
			return null;
		}





		//--------------------------------------------------------------------------
		// 汎用：予約パーティクルの生成
		public cMbParticleController InstantiateReservedParticle(
			string label, UnityEngine.GameObject gameObject, cReservedParticle.eLayerParticle LayerParticle = cReservedParticle.eLayerParticle.Follow
		)
		{
			UnityEngine.Transform trPrefabInstance = null;
			cMbParticleController controller = null;
			var p = GetParticle(label);
			if (p != null)
			{
				// The target GameObject is passed both as the place to create on and as a later
				// argument; the particle's scale is then reset on the returned controller.
				p.InstantiateReservedParticle(gameObject, out trPrefabInstance, out controller, gameObject, LayerParticle);
				controller.SetScale();// スケールの初期化
				return controller;
			}
			return null;
		}

		// UI汎用：予約パーティクルの生成
		public cMbParticleController InstantiateReservedParticleUI(
			cReservedParticle p,
			string label,
			float screen_x, float screen_y, 
			UnityEngine.Camera cam, bool bChangeLocalTransform = false)
		{
			if (p != null)
			{
				return p.InstantiateReservedParticleUI(screen_x, screen_y, cam, bChangeLocalTransform);
			}
			else
			{
				// A missing particle is logged with its label and yields null instead of throwing.
				Debug.LogWarning("cSoCommonSettings.InstantiateReservedParticleUI failed label=" + label);
				return null;
			}
		}
		public cMbParticleController InstantiateReservedParticleUI(
			string label, 
			float screen_x, float screen_y, 
			UnityEngine.Camera cam, bool bChangeLocalTransform = false)
		{
			var p = GetParticle(label);
			return InstantiateReservedParticleUI(p, label, screen_x, screen_y, cam, bChangeLocalTransform);
		}

	}
}
