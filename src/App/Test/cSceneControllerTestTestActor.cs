/*
 * Test scene that loads, places and removes up to four kunoichi actors from keyboard input. Load
 * only waits for LoadWait and then calls LoadEnd. Exec polls keys each frame: keys 1–4 run
 * LoadKunoichi into slots 0–3, Q, W, E and R delete slots 0–3 through DeleteKunoichiActor, and F
 * asks the engine to unload unused assets. The four-entry m_KunoichiActor array is the only state,
 * and LoadKunoichi empties its slot before loading, so a slot holds at most one actor. Once
 * IsDestroy turns true the loop ends and NextScene is given an empty name.
 */
using System;
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Home;

namespace Samurai.App.Test
{
	public class cSceneControllerTestTestActor : aSceneController
	{
		///////////////////
		// メンバ変数.
		///////////////////

		// 忍者アクター制御
		private cMbActorControllerHomeKunoichi[]	m_KunoichiActor = new cMbActorControllerHomeKunoichi[4];

		///////////////////
		// メンバ関数.
		///////////////////

		public cSceneControllerTestTestActor() : base()
		{
		}

		// 初期化.
		public override void Awake()
		{
			base.Awake();
		}

		// 更新.
		public override void Update()
		{
			if ( this.ExecWait == false )
			{	// ロード終了待ち.
				return;
			}

			base.Update();
		}

		// ロード.
		public override IEnumerator Load()
		{
			while ( this.LoadWait == false )
			{	// 初期化終了待ち.
				yield return null;
			}

			// ロード終了.
			this.LoadEnd();
		}
		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Exec()
		{
			while ( this.ExecWait == false )
			{	// ロード終了待ち.
				yield return null;
			}

			while ( this.IsFirstShowWait() == true )
			{	// 初回表示演出待ち.
				yield return null;
			}

			while ( this.IsDestroy == false )
			{
				if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha1 ) )
				{	// 忍者01をロードして追加.
					// Yielding on the started coroutine suspends Exec until the load ends, so no
					// key is read while loading. The else-if chain handles at most one key per
					// frame.
					yield return cGameManager.StartCoroutine( this.LoadKunoichi( eKunoichi.No001, 0 ) );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha2 ) )
				{	// 忍者02をロードして追加.
					yield return cGameManager.StartCoroutine( this.LoadKunoichi( eKunoichi.No002, 1 ) );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha3 ) )
				{	// 忍者03をロードして追加.
					yield return cGameManager.StartCoroutine( this.LoadKunoichi( eKunoichi.No003, 2 ) );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha4 ) )
				{	// 忍者04をロードして追加.
					yield return cGameManager.StartCoroutine( this.LoadKunoichi( eKunoichi.No004, 3 ) );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Q ) )
				{	// 忍者01を削除.
					this.DeleteKunoichiActor( 0 );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.W ) )
				{	// 忍者02を削除.
					this.DeleteKunoichiActor( 1 );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.E ) )
				{	// 忍者03を削除.
					this.DeleteKunoichiActor( 2 );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.R ) )
				{	// 忍者04を削除.
					this.DeleteKunoichiActor( 3 );
				}
				else if ( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.F ) )
				{	// アンロード可能なアセットを削除.
					this.UnloadUnusedMaterials();
				}

				yield return null;
			}

			while ( this.IsLastHideWait() == true )
			{	// 最終非表示演出待ち.
				yield return null;
			}

			// 次シーンで使用するシーン名を決める.
			SceneManager.NextScene( string.Empty );	// テスト用なので、エディタから起動したシーンに戻る.
		}

		/// <summary>
		/// 初回表示待ち.
		/// </summary>
		/// <returns></returns>
		protected override bool IsFirstShowWait()
		{
			return false;
		}
		/// <summary>
		/// 最終非表示待ち.
		/// </summary>
		/// <returns></returns>
		protected override bool IsLastHideWait()
		{
			return false;
		}

		/// <summary>
		/// 忍者を読み込んで追加.
		/// </summary>
		/// <returns></returns>
		public IEnumerator LoadKunoichi( eKunoichi kunoichi, int index )
		{
			// 削除しておく.
			this.DeleteKunoichiActor( index );

			// 忍者を読み込んで、アクター生成.
			string  name = string.Format( "kunoichi_{0:D3}", ( int )kunoichi );
			cAssetBundle	ab = null;
			// The bundle path repeats the name, which pads the enum's int value to three digits; a
			// value of 7 gives Actor/Kunoichi/kunoichi_007/kunoichi_007.
			ab = ResourceManager.Load( "Actor/Kunoichi/" + name + "/" + name, false );
			while ( ab.IsLoading == true )
			{
				yield return null;
			}

			float  scale = 1f;
			// Scale stays 1 when no parameter data exists for this kunoichi.
			cKunoichiData  data = ParamManager.getKunoichiData( kunoichi);
			if ( data != null )
			{
				scale = data.Scale;
			}
			
			// 影を読み込み.
			cAssetBundle	shadow_ab = null;
			string	shadow_name = "Actor/Public/shadow/shadow";
			shadow_ab = ResourceManager.Load( shadow_name, false );

			while ( shadow_ab.IsLoading == true )
			{
				yield return null;
			}

			// After creation the actor's x is set to -((index - 1) * 0.5 - 0.75), so slots 0, 1, 2
			// and 3 sit at 1.25, 0.75, 0.25 and -0.25.
			cMbActorControllerHomeKunoichi	actor =  ( cMbActorControllerHomeKunoichi )ResourceManager.InstantiatePrefabActor(
				ab.Object,
				cResourceManager.eActorScene.Home,
				null,
				"Home.cMbActorControllerHomeKunoichi",
				this,
				eLayer.Detail3D,
				"Kunoichi" + index,
				scale
			);

			// テスト用に忍者の間隔をすこし空ける.
			actor.transform.localPosition = new UnityEngine.Vector3( -( ( ( float )index - 1f ) * 0.5f - 0.75f ), 0f, 0f );
			actor.changeAlpha( 1f, 0f );

			actor.LoadRelatedResource( eActorCommonSetting.Home  );
			while ( actor.IsLoading == true )
			{
				yield return null;
			}

			// ab is released only after the actor has been created from ab.Object and has finished
			// loading its related resources.
			ab.Unload( false );

			// The shadow is built from shadow_ab before that bundle is released.
			actor.createShadow( shadow_ab );
			shadow_ab.Unload( false );
			
			// リムライト、アウトライン修正.
			actor.setRimLightParam( UnityEngine.Color.red, 1f );
			actor.setOutlineParam( UnityEngine.Color.green, 1f );

			// 忍者として保持.
			this.m_KunoichiActor[ index ] = actor;
		}
		/// <summary>
		/// アクターを削除.
		/// </summary>
		/// <param name="index"></param>
		private void	DeleteKunoichiActor( int index )
		{
			// Empty slots are skipped, so deleting an unused slot or deleting twice does nothing.
			// An index outside 0–3 throws because the array has four entries.
			if ( this.m_KunoichiActor[ index ] != null )
			{
				UnityEngine.Object.Destroy( this.m_KunoichiActor[ index ].gameObject );
				this.m_KunoichiActor[ index ] = null;
				
				this.UnloadUnusedMaterials();
			}
		}

		/// <summary>
		/// メモリを圧迫するデータの削除.
		/// </summary>
		private void	UnloadUnusedMaterials()
		{
			// Resources.UnloadUnusedAssets starts an asynchronous unload; the returned operation
			// is not waited on here.
			UnityEngine.Resources.UnloadUnusedAssets();
		}
	}
}
