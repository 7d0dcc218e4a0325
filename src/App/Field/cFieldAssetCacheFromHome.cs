/*
 * Preloads, from the home screen, the kunoichi's quest model and the thumbnail and mark atlases
 * for the kunoichi and each deck samurai, so field setup finds them ready. The instance is created
 * lazily, and `release` unloads it before dropping it. `load` unloads anything held, pools every
 * load into one list and steps them until done. It then marks the kunoichi bundle `Permanently`
 * and sets `loadEnd`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Field {
	using Battle;
	using Common;

	// ホームで使ったアセットを、フィールド開始前にあらかじめキャッシュします（そうすればフィールド開始がかんたんになる）
	public class cFieldAssetCacheFromHome {
		//=========================================================================
		//	クラス変数.
		//=========================================================================
		private static cFieldAssetCacheFromHome					m_This					= null;
		//=========================================================================
		//	静的メソッド.
		//=========================================================================
		public static cFieldAssetCacheFromHome get() {
			// Created on first use and kept until `release`.
			if (m_This == null) {
				m_This = new cFieldAssetCacheFromHome();
			}
			return m_This;
		}

		public static void release() {
			if (m_This != null) {
				m_This.unload();
				m_This = null;
			}
		}
		//=========================================================================
		//	コンストラクタ.
		//=========================================================================
		public cFieldAssetCacheFromHome() {
		}

		//=========================================================================
		//	定数・定義.
		//=========================================================================
		public enum eCache {
			/// <summary>
			/// Only the kunoichi bundle is held, so `m_AssetList` has a single slot.
			/// </summary>
			Kunoichi = 0,
			Max,
		}
		//=========================================================================
		//	メンバ変数.
		//=========================================================================
		private cAssetBundle[]							m_AssetList				= null;
		/// <summary> キャッシュ済み？ </summary>
		public bool										Cached					{get{return m_AssetList != null;}}

		/// <summary> ロード処理（全体）が終った状態. </summary>
		private bool									m_loadEnd;
		//=========================================================================
		//	静的メソッド.
		//=========================================================================
		public static bool exists() {
			return (m_This != null);
		}

		//=========================================================================
		//	プロパティ.
		//=========================================================================
		public bool loadEnd{
			get{
				return m_loadEnd;
			}
		}
		//=========================================================================
		//	メソッド.
		//=========================================================================
		/// <summary> ロード. </summary>
		public IEnumerator load(cResourceManager ResourceManager)
		{
			// Reset first so `loadEnd` reads false for the whole coroutine.
			m_loadEnd = false;

			// 展開済みのものを削除.	
			unload();


			// バトルデモではないので、クエスト用のを生成＆ロード開始.
			m_AssetList = new cAssetBundle[(int)eCache.Max];
			var pm		= cGameManager.GetInstance().ParamManager;
			// 武者配備番号と武者IDと武器IDがあるとき.
			var deck	= pm.Player.Deck;

			ArrayList	corList	= new ArrayList();

			// くのいちをロード.
			var kunoichi = pm.Player.Kunoichi;
			{
				var path = kunoichi.Data.ActorPathFromSkin(eKunoichiSkinUsed.InQuest, false);
				m_AssetList[(int)eCache.Kunoichi] = ResourceManager.Load(path, false);
			}
			// Unlike the field cache, `IsLoading` is passed a second `false` argument here.
			cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)eCache.Kunoichi], false), corList);

			// くのいちのサムネ
			cCoroutine.Pool(kunoichi.loadThumbAtlas(false), corList);
			cCoroutine.Pool(kunoichi.loadMarkAtlas(false), corList);
			cCoroutine.Pool(kunoichi.loadMarkBlurAtlas(false), corList);

			// 武者のサムネ
			for (int i = 0; i < cDeck.SamuraiMax; i++) {
				cSamurai load_samurai = deck.getSamurai(i);
				if (load_samurai == null) {
					continue;
				}
				cCoroutine.Pool(load_samurai.loadThumbAtlas(false), corList);
			}

			// Steps all pooled loads, one frame per pass, until `Run` returns false.
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}

			// Index 0 is `eCache.Kunoichi`. The flag is set only after loading has completed.
			m_AssetList[0].Permanently = true;

			m_loadEnd = true;
		}


		/// <summary>
		/// The atlas releases run even when nothing has been loaded yet, as on the first `load`.
		/// The bundles and `m_loadEnd` are reset only when `m_AssetList` exists.
		/// </summary>
		private void unload() {
			var pm		= cGameManager.GetInstance().ParamManager;
			var deck	= pm.Player.Deck;
			var kunoichi = pm.Player.Kunoichi;
			kunoichi.releaseThumbAtlas();
			kunoichi.releaseMarkAtlas();
			kunoichi.releaseMarkBlurAtlas();
			for (int i = 0; i < cDeck.SamuraiMax; i++) {
				cSamurai load_samurai = deck.getSamurai(i);
				if (load_samurai == null) {
					continue;
				}
				load_samurai.releaseThumbAtlas();
			}
			
			if (m_AssetList != null) {
				for (int i = 0; i < (int)eCache.Max; i++) {
					if (m_AssetList[i] != null) {
						m_AssetList[i].Unload(false);
						m_AssetList[i] = null;
					}
				}
				m_AssetList	= null;
				m_loadEnd	= false;
			}
		}
	}
}
