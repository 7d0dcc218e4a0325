/*
 * Plays a continue effect over each team slot. Create builds a host GameObject and starts a
 * coroutine that loads the cut-in prefab and allocates the per-slot arrays. Exec then waits, and
 * for each slot with a samurai it spawns a particle effect, builds a face effect from an additive
 * copy of the thumbnail atlas, and reports to the battle calculation. Indices from DECK_MAX_MAIN
 * up to DECK_MAX are reported with false. Once every slot is handled, Update counts down a fixed
 * interval, then destroys the copied materials, atlases and face objects, and finally the host.
 * Wait for IsLoaded before calling Exec, because exec writes into the arrays that init allocates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 御先祖様のコンティニューエフェクトを管理するクラス.
	/// </summary>
	public class cMbSamuraiContinueEffectMonitor : aMb
	{
		/// <summary>
		/// ロードが終わったかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</value>
		public bool IsLoaded {
			get {
				return m_isLoaded;
			}
		}

		/// <summary>
		/// ロードが終わったかどうか.
		/// </summary>
		bool m_isLoaded = false;

		/// <summary>
		/// エフェクト作成が終了したかどうか.
		/// </summary>
		bool m_isCreatedEffect = false;

		/// <summary>
		/// デストロイするまでのカウント.
		/// </summary>
		float m_timer_s = 0;

		/// <summary>
		/// デストロイして後始末をするのに必要な時間.
		/// </summary>
		float m_killTime_s = 3.0f;

		/// <summary>
		/// リソース管理.
		/// </summary>
		cResourceManager m_resourceManager = null;

		/// <summary>
		/// UIエフェクト.
		/// </summary>
		cPrefabControllerBattleUIMain m_uiMain = null;

		// 生成するプレハブ
		UnityEngine.GameObject m_charaEffectPrefab = null;

		/// <summary>
		/// 御先祖たちのエフェクトのオブジェクト.
		/// </summary>
		UnityEngine.GameObject[] m_samuraiEffectObj = null;

		/// <summary>
		/// 御先祖たちのイラストオブジェクト.
		/// </summary>
		UIAtlas[] m_atlasInstance = null;

		/// <summary>
		/// 御先祖たちのイラストのマテリアル.
		/// </summary>
		Material[] m_materialInstance = null;

		/// <summary>
		/// Creates an instance of this instance.
		/// </summary>
		/// <returns>The create.</returns>
		public static cMbSamuraiContinueEffectMonitor Create(cResourceManager resourceManager, cPrefabControllerBattleUIMain uiMain)
		{
			// The monitor lives on its own host object, and Init runs straight after AddComponent,
			// so the resource manager and UI are set before the load coroutine starts.
			var gameObj = new UnityEngine.GameObject("SamuraiContinueEffects");
			var res = gameObj.AddComponent<cMbSamuraiContinueEffectMonitor>();
			res.Init(resourceManager, uiMain);
			return res;
		}

		/// <summary>
		/// Init the specified resourceManager.
		/// </summary>
		/// <param name="resourceManager">Resource manager.</param>
		void Init(cResourceManager resourceManager, cPrefabControllerBattleUIMain uiMain)
		{
			// The host sits on the UI layer, the same layer createEffect forces onto every
			// particle child.
			gameObject.layer = (int)eLayer.UI;
			m_resourceManager = resourceManager;
			m_uiMain = uiMain;
			// Loading is asynchronous, and IsLoaded stays false until the coroutine reaches its
			// end.
			StartCoroutine(init());
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <returns>The preload.</returns>
		IEnumerator init()
		{
			// The asset bundle is polled once per frame until it is loaded.
			var ab = m_resourceManager.Load("UI/Battle/UISkillCutIn_chara", false);

			while (ab.IsLoading)
			{
				yield return null;
			}

			m_charaEffectPrefab = ab.GetObjectFromName("UISkillCutIn_chara") as UnityEngine.GameObject;
			// The prefab is taken out of the bundle before the bundle is unloaded with false.
			ab.Unload(false);

			// All three arrays hold one entry per main deck slot, indexed by team number. Entries
			// stay null for slots that exec skips or that have no thumbnail atlas.
			m_samuraiEffectObj = new UnityEngine.GameObject[Constants.DECK_MAX_MAIN];
			m_atlasInstance = new UIAtlas[Constants.DECK_MAX_MAIN];
			m_materialInstance = new Material[Constants.DECK_MAX_MAIN];

			// This is set last, so a true IsLoaded means both the prefab and the arrays are ready.
			m_isLoaded = true;
		}

		/// <summary>
		/// 執行.
		/// </summary>
		public void Exec(cBattleCalc battleCalc)
		{
			// The sequence runs as a coroutine on this component, so destroying the host stops it.
			StartCoroutine(exec(battleCalc));
		}
		
		/// <summary>
		/// 発動処理.
		/// </summary>
		/// <returns>The invocation.</returns>
		IEnumerator exec(cBattleCalc battleCalc)
		{
			// 発動の待機は置いてある感じにしたいので、ここ.
			float execDelay = 0.5f;
			yield return new WaitForSeconds(execDelay);

			// 各御先祖様が生きているかチェック.
			float delay = 0.1f;
			// Timing example: the first wait is 0.5 s, then each live slot waits 0.1 s before its
			// particle appears, so with three live slots the last effect shows about 0.8 s after
			// Exec, plus frame time.
			for(int i = 0; i < Constants.DECK_MAX_MAIN; i++)
			{
				// 行動順確認ボタンが参照するオブジェクトがなければnull.
				var order = m_uiMain.GetSamuraiTeamOrder(i);
				// A slot with no order entry, or whose order has no samurai, gets no effect and no
				// notification in this loop.
				if (order == null || order.Samurai == null)
				{
					continue;
				}

				//エフェクトを生成位置を計算
				Vector2 p = order.Object.transform.position;
				// Waiting on the nested coroutine makes the slots appear one after another. The
				// particle uses the UI reached through battleCalc, while the face effect uses the
				// UI passed to Create.
				yield return StartCoroutine(createEffect(p, delay, battleCalc.UIMain));
				createSamuraiFaceEffect(i);

				// ひたすら通知.
				battleCalc.continueSamuraiDemo(i, true);
			}

			// 各御先祖様が死んでいる, もしくは後続なし.
			for(int i = Constants.DECK_MAX_MAIN; i < Constants.DECK_MAX; i++)
			{
				// Every index from DECK_MAX_MAIN up to DECK_MAX is reported with false, whatever
				// its state.
				battleCalc.continueSamuraiDemo(i, false);
			}

			// Only from this point does Update start the countdown to teardown.
			m_isCreatedEffect = true;
		}

		/// <summary>
		/// 御先祖顔エフェクトを作る.
		/// </summary>
		void createSamuraiFaceEffect(int samuraiTeamNumber)
		{
			// サムライ.
			cSamurai samurai = m_uiMain.GetSamuraiTeamOrder(samuraiTeamNumber).Samurai;
			// The order is fetched again by index; exec has already checked that it and its
			// samurai are non-null for this slot.
			Transform parent = m_uiMain.GetSamuraiTeamOrder(samuraiTeamNumber).Object.transform;

			// 顔エフェクトの大本生成.
			UnityEngine.GameObject obj = m_samuraiEffectObj[samuraiTeamNumber] = m_resourceManager.InstantiatePrefabUI(m_charaEffectPrefab, null, eLayer.UI, string.Empty);
			// The instance is parented under the slot's order object and placed at local zero, so
			// it sits on the slot.
			obj.transform.parent = parent;
			obj.transform.localPosition = Vector3.zero;
			// Passing true includes inactive children, so sprites that start hidden are still
			// found by name.
			UISprite[] sprites = obj.GetComponentsInChildren<UISprite>(true);
			
			// Even without a samurai, the cut-in instance stays attached and is stored for
			// releaseInstance to destroy.
			if (samurai == null)
			{
				return;
			}
			
			// addマテリアルを用いてサムネイルをコピー.
			var tex = searchUISprite(sprites, "Figure2");
			var atlas = samurai.getThumbAtlas();
			
			// サムネイルインスタンス生成.
			var spriteExt = searchUISprite(sprites, "Figure1");
			
			// Without a thumbnail atlas, neither sprite is changed and no atlas or material copy
			// is made for this slot.
			if (atlas == null)
			{
				return;
			}

			//atlasのスプライトの色情報を保有したままaddを表示するために、メテリアルとアトラスの複写を行う必要がある.
			spriteExt.atlas = atlas;
			// Figure1 shows the thumbnail with the original atlas and its original material.
			spriteExt.spriteName = "thumbnail";
			CSTransform.SetSafeActive(spriteExt.gameObject, true);

			//addマテリアルにしたatlasの生成と登録.
			m_atlasInstance[samuraiTeamNumber] = UnityEngine.Object.Instantiate(atlas);
			// The atlas copy gets its own material copy, so the shader change below leaves the
			// shared source atlas untouched.
			m_atlasInstance[samuraiTeamNumber].spriteMaterial = UnityEngine.Object.Instantiate(m_atlasInstance[samuraiTeamNumber].spriteMaterial);
			// The material reference is kept separately so releaseInstance can destroy it.
			m_materialInstance[samuraiTeamNumber] = m_atlasInstance[samuraiTeamNumber].spriteMaterial;
			m_materialInstance[samuraiTeamNumber].shader = Shader.Find("Samurai/Unlit/Additive Colored and Alpha");
			
			//エフェクトをaddに差し替え.
			tex.atlas = m_atlasInstance[samuraiTeamNumber];
			// Figure2 shows the same thumbnail through the additive atlas copy.
			tex.spriteName = "thumbnail";
		}
		
		/// <summary>
		/// UISprite検索.
		/// </summary>
		/// <param name="sprites">Sprites.</param>
		/// <param name="name">Name.</param>
		UISprite searchUISprite(UISprite[] sprites, string name)
		{
			// This is a linear search by GameObject name. The first match is returned, or null if
			// nothing matches.
			foreach(UISprite sprite in sprites)
			{
				if (sprite.name == name)
				{
					return sprite;
				}
			}
			return null;
		}

		/// <summary>
		/// UILabel検索.
		/// </summary>
		/// <param name="labels">Labels.</param>
		/// <param name="name">Name.</param>
		UILabel searchUILabel(UILabel[] labels, string name)
		{
			// Same first-match-by-name search as searchUISprite, applied to labels.
			foreach(UILabel label in labels)
			{
				if (label.name == name)
				{
					return label;
				}
			}
			return null;
		}

		/// <summary>
		/// ポジションにエフェクトを生成.
		/// </summary>
		/// <param name="position">Position.</param>
		IEnumerator createEffect(Vector3 position, float delay, cPrefabControllerBattleUIMain uiMain)
		{
			yield return new WaitForSeconds(delay);

			// エフェクト生成位置計算.
			cMbParticleController effect = uiMain.CreateUIParticleFromNGUI("UE_Continue", position);
			// On first use, the host takes the particle's original parent. Each effect is then
			// moved under the host, so destroying the host also removes it.
			if (transform.parent == null)
			{
				transform.parent = effect.transform.parent;
			}
			effect.transform.parent = transform;
			// The scale is reset after reparenting.
			effect.transform.localScale = Vector3.one;

			// レイヤーの変更.
			Transform[] transes = effect.transform.GetComponentsInChildren<Transform>();
			// The inactive-children flag is not passed, so only active child transforms are moved
			// to the UI layer.
			foreach(Transform trans in transes)
			{
				trans.gameObject.layer = (int)eLayer.UI;
			}

			//「Line」エフェクトは描画先が違うため調整.
			ParticleSystem[] pses = effect.transform.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem ps in pses)
			{
				// Particle systems whose names begin with Line are moved one unit toward negative
				// z in local space.
				if (ps.name.Substring(0, 4) == "Line")
				{
					ps.transform.localPosition += new Vector3(0, 0, -1);
				}
			}
		}

		/// <summary>
		/// インスタンスの解放.
		/// </summary>
		void releaseInstance()
		{
			// 顔エフェクト.
			if (m_materialInstance != null){
				for(int i = 0; i < Constants.DECK_MAX_MAIN; i++)	{
					DestroyImmediate(m_materialInstance[i]);
				}
				// Each array is set to null after its pass, so a second call skips that block.
				m_materialInstance = null;
			}
			if (m_atlasInstance != null){
				for(int i = 0; i < Constants.DECK_MAX_MAIN; i++){
					if (m_atlasInstance[i] == null)	{
						continue;
					}
					// The GameObject reference is read before DestroyImmediate removes the atlas
					// component; the GameObject is then destroyed too.
					var atlasObj = m_atlasInstance[i].gameObject;
					DestroyImmediate(m_atlasInstance[i]);
					Destroy(atlasObj);
				}
				m_atlasInstance = null;
			}
			if (m_samuraiEffectObj != null){
				for(int i = 0; i < Constants.DECK_MAX_MAIN; i++){
					if (m_samuraiEffectObj[i] == null){
						continue;
					}
					Destroy(m_samuraiEffectObj[i]);
				}
				m_samuraiEffectObj = null;
			}
		}

		/// <summary>
		/// フレーム更新.
		/// </summary>
		public void Update()
		{
			// エフェクトを生成し終わったかどうかチェック.
			if (!m_isCreatedEffect)
			{
				return;
			}

			// ある一定の時間が過ぎたら破棄処理.
			m_timer_s += Time.deltaTime;
			// With a 3 s kill time, teardown happens on the first frame where more than 3 s have
			// passed since exec finished.
			if (m_timer_s > m_killTime_s)
			{
				this.releaseInstance();
				// Destroying the host also removes the particle effects that createEffect parented
				// to it.
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}
}
