/*
 * Test scene that spawns samurai with weapons, kunoichi or enemies on battle point nodes and logs
 * how much memory each load adds. Load builds the selection UI and the BattlePoint0 instance, then
 * starts the first samurai load. Exec polls the UI each frame. When the character or weapon
 * changes, it destroys every slot, clears sound cue sheets, collects garbage and starts LoadActor
 * or LoadActorCommon by the chosen actor name. Both loaders store a memory dump in m_memLog, which
 * Update prints each frame, and number keys 0–9 set every samurai's demo state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.Sound;

namespace Samurai.App.Test
{
	public class cSceneControllerTestWeaponTest : aSceneController
	{
		/// <summary>
		/// Lines from cMemoryUsedChecker.Dump for the last completed load. Update prints them every
		/// frame, and Exec sets this to null when it destroys actors.
		/// </summary>
		protected ArrayList  m_memLog = null;
		/// <summary>
		/// Every spawned actor, by slot. Exec destroys actors through this array, so each loader
		/// must store its actors here.
		/// </summary>
		protected aMbActorController[] m_ActorController = new aMbActorController[ 5 ];
		
		/// <summary>
		/// Only samurai actors, which receive weapons and number-key demo states. LoadActorCommon
		/// leaves this array empty.
		/// </summary>
		private cMbActorControllerCommonSamurai[] m_ActorControllerSamurai = new cMbActorControllerCommonSamurai[ 5 ];
		/// <summary>
		/// How many actors each load spawns, filling slots from 0 upward. Exec overwrites it every
		/// frame from the UI's character count.
		/// </summary>
		protected int m_dispCount = 1;

		// バトルポイントインスタンス.
		protected Samurai.ThreeD.cMbBattlePoint m_BattlePointInstance = null;

		/// <summary>
		/// Raised when LoadActor or LoadWeaponActor starts loading and lowered when that loader
		/// reaches its end.
		/// </summary>
		private int  m_load_counter = 0;

		///////////////////
		// メンバ関数.
		///////////////////

		// UI制御
		cPrefabControllerTestTestWeaponSelect m_SelectUI = null;

		// 関数
		public cSceneControllerTestWeaponTest() : base()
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

			// Printing every frame keeps the last dump visible on the debug screen until the next
			// reload clears it.
			if( m_memLog != null )
			{
				foreach( string  msg in m_memLog )
				{
					GameManager.AddDebugScreenText( msg );	
				}	
			}

			base.Update();
		}

		// アクターをロードして類別
		public IEnumerator	LoadActor( cPrefabControllerTestTestWeaponSelect.cCharacterItem item, cPrefabControllerTestTestWeaponSelect.cWeaponItem weapon, string node_label, bool random_scale )
		{  
			// Garbage is collected and ten frames pass before the baseline is read, so the
			// baseline is taken after that collection.
			cGameManager.GCCollect( true );
		 
			int count = 0;
			while( count < 10 )
			{
				yield return null;
				count++;   
			}
			uint  preTotalMemSize = Debug.getUsedMemorySize();

			// アクターとアニメーターのロードと生成
			m_load_counter ++;
			string controller_name = "Battle.cMbActorControllerCommonSamurai";

			for( int i = 0; i < m_dispCount; i++ )
			{
				cAssetBundle   ab = ResourceManager.Load( "Actor/" + item.m_actor, false );
				while ( ab.IsLoading == true )
				{
					yield return null;
				}

				// A missing actor object stops the whole coroutine, so slots filled earlier stay
				// and no memory dump is written.
				if ( ab.Object == null )
				{
					ab.Unload( false );
					yield break;
				}

				string action;
				// An empty m_action picks a test animator by weapon type, with Sword and any
				// unlisted type sharing SwordPlayerTest. A null m_action is not equal to the empty
				// string, so action becomes null.
				if( item.m_action == string.Empty )
				{
					switch( weapon.m_type )
					{
						case eWeaponType.Sword:
						default:
							action = "Test/SwordPlayerTest";
							break;

						case eWeaponType.Spear:
							action = "Test/SpearPlayerTest";
							break;

						case eWeaponType.Bow:
							action = "Test/BowPlayerTest";
							break;
					}
				}
				else
				{
					action = item.m_action;
				}

				cAssetBundle   abAnimator = null;
				// With a null action no animator bundle is loaded, and the actor is instantiated
				// with a null animator.
				if( action != null )
				{
					abAnimator = ResourceManager.Load( "AnimatorController/" + action, false );
					while ( abAnimator.IsLoading == true )
					{
						yield return null;
					}
				}

				if ( abAnimator != null && abAnimator.Object == null )
				{
					abAnimator.Unload( false );
					yield break;
				}

				m_ActorControllerSamurai[i] =  ( cMbActorControllerCommonSamurai )ResourceManager.InstantiatePrefabActor(
				ab.Object,
				cResourceManager.eActorScene.Battle,
					abAnimator == null ? null : abAnimator.Object,
					controller_name,
					this,
					eLayer.Action3D,
					string.Empty,
					1f
				);

				m_ActorControllerSamurai[i].LoadRelatedResource( eActorCommonSetting.Battle );
				while ( m_ActorControllerSamurai[i].IsLoading == true )
				{
					yield return null;
				}

				// ロードしたら、ノードに追加する
				Samurai.ThreeD.cMbBattlePointNode	node = m_BattlePointInstance.GetTargetNode( node_label+i );
				node.AttachActor( m_ActorControllerSamurai[i] );

				// With random_scale the node gets a scale between 1 and 2; otherwise it gets 1.
				node.SetScale( !random_scale ? 1f : UnityEngine.Random.Range( 1f, 2f ) );
				m_ActorController[i] =  m_ActorControllerSamurai[i];

				// The weapon must finish loading and attach to this samurai before its bundles are
				// released and the next slot starts.
				yield return GameManager.Mb.StartCoroutine( LoadWeaponActor( weapon, i ) );
			
				if( abAnimator != null )
				{
					abAnimator.Unload( false );
				}
				ab.Unload( false );
				abAnimator = null;
				ab = null;
			}
			m_load_counter --;
			cGameManager.GCCollect( true );

			count = 0;
			while( count < 10 )
			{
				yield return null;
				count++;   
			}

			Debug.Log( string.Format( "now, before, sabun = {0}, {1}, {2}", Debug.getUsedMemorySize(), preTotalMemSize, Debug.getUsedMemorySize() - preTotalMemSize ) );
			// The difference is checked in long so a drop in memory does not wrap as uint. For
			// example, 100 before and 130 after gives 30, while 100 before and 90 after gives 0.
			uint size = ( ( long )Debug.getUsedMemorySize() - ( long )preTotalMemSize ) <= 0 ? 0 : Debug.getUsedMemorySize() - preTotalMemSize;
			// The second argument casts the unsigned difference to int, which under default
			// unchecked arithmetic turns a drop of 10 back into -10.
			m_memLog = Samurai.SDebug.cMemoryUsedChecker.Dump( size,
				( int )( Debug.getUsedMemorySize() - preTotalMemSize ) );
		}

		// 武器アクターをロードして生成
		public IEnumerator	LoadWeaponActor( cPrefabControllerTestTestWeaponSelect.cWeaponItem item, int i )
		{
			// A weapon is only added to a slot that already holds a samurai.
			if ( m_ActorControllerSamurai[i] == null )
			{
				yield break;
			}

			m_load_counter ++;

			// 種類によってワークを変える
			string	controller_name = "Battle.cMbActorControllerCommonWeaponLeft";
			bool	is_attachable_left = false;
			bool	is_attachable_right = false;
			// Sword, Spear and unlisted types all use the left-weapon controller, while Bow uses
			// the bow controller. Each controller's static checks decide which hands may receive
			// the weapon.
			switch( item.m_type )
			{
				case eWeaponType.Sword:
				default:
					controller_name = "Battle.cMbActorControllerCommonWeaponLeft";
					is_attachable_left  = cMbActorControllerCommonWeaponLeft.isAttachableToLeft();
					is_attachable_right = cMbActorControllerCommonWeaponLeft.isAttachableToRight();
					break;

				case eWeaponType.Spear:
					controller_name = "Battle.cMbActorControllerCommonWeaponLeft";
					is_attachable_left  = cMbActorControllerCommonWeaponLeft.isAttachableToLeft();
					is_attachable_right = cMbActorControllerCommonWeaponLeft.isAttachableToRight();
					break;

				case eWeaponType.Bow:
					controller_name = "Battle.cMbActorControllerCommonWeaponBow";
					is_attachable_left  = cMbActorControllerCommonWeaponBow.isAttachableToLeft();
					is_attachable_right = cMbActorControllerCommonWeaponBow.isAttachableToRight();
					break;
			}

			// アクターとアニメーターをロード
			cAssetBundle   ab = ResourceManager.Load( "Actor/" + item.m_actor, false );
			while ( ab.IsLoading == true )
			{
				yield return null;
			}

			cAssetBundle   abAnimator = null;
			if ( item.m_action != null )
			{
				abAnimator = ResourceManager.Load( "AnimatorController/" + item.m_action, false );
				while ( abAnimator.IsLoading == true )
				{
					yield return null;
				}
			}

			// ロードしたら、相対座標で生成する
			if( is_attachable_left )
			{
				// When both hands are allowed, two instances are created from the same bundle, one
				// attached to each side of the samurai.
				aMbActorControllerCommonWeapon actor_controller =  ( aMbActorControllerCommonWeapon )ResourceManager.InstantiatePrefabActor(
					ab.Object,
					cResourceManager.eActorScene.Battle,
					abAnimator == null ? null : abAnimator.Object,
					controller_name,
					this,
					eLayer.Action3D,
					string.Empty,
					1f
				);

				actor_controller.LoadRelatedResource( eActorCommonSetting.Battle );
				while ( actor_controller.IsLoading == true )
				{
					yield return null;
				}

				actor_controller.AttachToLeft( m_ActorControllerSamurai[i] );
			}
			if( is_attachable_right )
			{
				aMbActorControllerCommonWeapon actor_controller =  ( aMbActorControllerCommonWeapon )ResourceManager.InstantiatePrefabActor(
					ab.Object,
					cResourceManager.eActorScene.Battle,
					abAnimator == null ? null : abAnimator.Object,
					controller_name,
					this,
					eLayer.Action3D,
					string.Empty,
					1f
				);

				actor_controller.AttachToRight( m_ActorControllerSamurai[i] );
			}
			if( abAnimator != null )
			{
				abAnimator.Unload( false );
			}
			// Bundles are released only after every instance has been created from them.
			ab.Unload( false );

			m_load_counter --;

			yield break;
		}
		
		/// <summary>
		/// ロード.
		/// </summary>
		/// <returns></returns>
		public override IEnumerator Load()
		{
			while ( this.LoadWait == false )
			{	// 初期化終了待ち.
				yield return null;
			}

			// UI生成
			m_SelectUI = new cPrefabControllerTestTestWeaponSelect( this );
			// The UI must exist before LoadCharacterAndWeapon, which reads the current selection
			// from it.
			ResourceManager.AttachPrefabUI( "TestWeaponSelect", m_SelectUI, eLayer.UI );

			// バトルポイント情報を取得
			cAssetBundle	ab = ResourceManager.Load( "BattlePoint/BattlePoint0", false );
			while ( ab.IsLoading == true )
			{
				yield return null;
			}

			// The battle point must be instantiated before any loader looks up nodes on it.
			m_BattlePointInstance = ResourceManager.InstantiateBattlePoint( ab.Object, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, eLayer.Action3D, string.Empty );
			ab.Unload( false );

			Samurai.SDebug.cMemoryUsedChecker.MemoryCheckerEnabled = true;

			// The load is started but not awaited, so LoadEnd can run while the first samurai is
			// still loading.
			LoadCharacterAndWeapon();

			// ロード終了.
			this.LoadEnd();
		}

		/// <summary>
		/// Loads a non-samurai actor into each of m_dispCount slots and logs the memory change,
		/// measured as in LoadActor. The bundle path comes from string.Format(fmt, param); for
		/// example, the kunoichi format with id 5 gives Actor/Kunoichi/kunoichi_005/kunoichi_005.
		/// </summary>
		public IEnumerator LoadActorCommon( string controller_name, cResourceManager.eActorScene actorScene, string fmt, params object[] param )
		{
			cGameManager.GCCollect( true );

			int count = 0;
			while( count < 10 )
			{
				yield return null;
				count++;   
			}
			uint  preTotalMemSize = Debug.getUsedMemorySize();

			for( int i = 0; i < m_dispCount; i++ )
			{
				cAssetBundle   ab = ResourceManager.Load( string.Format( fmt, param ), false );
				while ( ab.IsLoading == true )
				{
					yield return null;
				}

				if ( ab.Object == null )
				{
					ab.Unload( false );
					yield break;
				}


				m_ActorController[i] = ResourceManager.InstantiatePrefabActor(
					ab.Object,
					actorScene,
					null,
					controller_name,
					this,
					eLayer.Action3D,
					string.Empty,
					1f
				);

				// Field actors load Field settings, and every other scene loads Battle settings.
				m_ActorController[i].LoadRelatedResource( ( actorScene == cResourceManager.eActorScene.Field ) ? eActorCommonSetting.Field : eActorCommonSetting.Battle );
				while ( m_ActorController[i].IsLoading == true )
				{
					yield return null;
				}

				// ロードしたら、ノードに追加する
				Samurai.ThreeD.cMbBattlePointNode	node = m_BattlePointInstance.GetTargetNode( "Player/Samurai" + i );
				// Every actor type reuses the Player/Samurai nodes, one per slot.
				node.AttachActor( m_ActorController[i] );
			
				ab.Unload( false );
				ab = null;
			}
			cGameManager.GCCollect( true );

			count = 0;
			while( count < 10 )
			{
				yield return null;
				count++;   
			}

			Debug.Log( string.Format( "now, before, sabun = {0}, {1}, {2}", Debug.getUsedMemorySize(), preTotalMemSize, Debug.getUsedMemorySize() - preTotalMemSize ) );
			uint size = ( ( long )Debug.getUsedMemorySize() - ( long )preTotalMemSize ) <= 0 ? 0 : Debug.getUsedMemorySize() - preTotalMemSize;
			m_memLog = Samurai.SDebug.cMemoryUsedChecker.Dump( size,
				( int )( Debug.getUsedMemorySize() - preTotalMemSize ) );
		}

		public void		LoadCharacterAndWeapon()
		{
			// Reads the current selection from the UI and starts LoadActor on the Player/Samurai
			// nodes at fixed scale.
			cPrefabControllerTestTestWeaponSelect.cCharacterItem item = m_SelectUI.getCharacterItem();
			cPrefabControllerTestTestWeaponSelect.cWeaponItem    weapon = m_SelectUI.getWeaponItem();
			GameManager.Mb.StartCoroutine( LoadActor( item, weapon, "Player/Samurai", false ) );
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

			// The UI is shown only after its own initialization reports done.
			while( m_SelectUI.IsInitialize == false )
			{
				yield return null;
			}
			m_SelectUI.Show( 0f );

			while ( this.IsFirstShowWait() == true )
			{	// 初回表示演出待ち.
				yield return null;
			}

			// フェードイン
			GenericUI.FadeIn( 0.0f );

			while ( this.IsDestroy == false )
			{
				m_SelectUI.modeChoice();
				// Read every frame, so the next reload spawns however many characters the UI
				// currently selects.
				m_dispCount = m_SelectUI.getCharacterCount();
				if( ( m_SelectUI.isChangedCharacter() == true ) || ( m_SelectUI.isChangedWeapon() == true ) )
				{	// プレイヤーの見た目が変わった場合には、ロードしなおす
					for( int i = 0; i < 5; i++ )
					{	// 存在したアクターを削除
						if ( m_ActorController[i] != null )
						{
							// DestroyImmediate removes the actors at once, before cue sheets are
							// cleared, garbage is collected and new actors load into the same
							// slots.
							UnityEngine.Object.DestroyImmediate( m_ActorController[i].gameObject );
							m_memLog = null;
							m_ActorControllerSamurai[i] = null;
							m_ActorController[i] = null;
						}
					}
					cSoundManager.GetInstance().ClearCueSheetNowait();
					cGameManager.GCCollect( true );

					// たまに成功しない場合があるので.
					int	count = 0;
					while ( count < 10 )
					{
						yield return null;
						count++;
					}

					string name = m_SelectUI.getActorName();
					if( name != null )
					{
						// The name chooses the loader and controller. A null name or an unlisted
						// name destroys the actors but loads nothing.
						switch( name )
						{
							case "Samurai":
								LoadCharacterAndWeapon();
								break;

							case "Kunoichi":
								cGameManager.StartCoroutine( LoadActorCommon( "Field.cMbFieldActor", cResourceManager.eActorScene.Field, "Actor/Kunoichi/kunoichi_{0:000}/kunoichi_{0:000}", m_SelectUI.getCharacterId() ) );
								break;

							case "KunoichiBattle":
								cGameManager.StartCoroutine( LoadActorCommon(
									"Battle.cMbActorControllerCommonKunoichi",
									cResourceManager.eActorScene.Battle,
									"Actor/Kunoichi/kunoichi_{0:000}/kunoichi_{0:000}",
									m_SelectUI.getCharacterId()
								) );
								break;

							case "Enemy":
								cGameManager.StartCoroutine( LoadActorCommon(
									"Field.cMbFieldActorEnemy",
									cResourceManager.eActorScene.Field,
									"Actor/Enemy/enemy_{0:0000}_{1}_{2}/enemy_{0:0000}_{1}_{2}",
									m_SelectUI.getCharacterId(),
									m_SelectUI.getEnemyType(),
									m_SelectUI.getEnemySize()
								) );
								break;

							case "EnemyBattle":
								// The controller name pads the id to four digits, so id 12 gives
								// Battle.cMbActorControllerEnemy0012.
								string controller = string.Format( "Battle.cMbActorControllerEnemy{0:0000}", m_SelectUI.getCharacterId() );
								cGameManager.StartCoroutine( LoadActorCommon(
									controller,
									cResourceManager.eActorScene.Battle,
									"Actor/Enemy/enemy_{0:0000}_{1}_{2}/enemy_{0:0000}_{1}_{2}",
									m_SelectUI.getCharacterId(),
									m_SelectUI.getEnemyType(),
									m_SelectUI.getEnemySize()
								) );
								break;
						}
					}
					// Clearing both flags makes each change trigger a single reload. The loads
					// above run on their own while this loop continues.
					m_SelectUI.resetChangedFlagCharacter();
					m_SelectUI.resetChangedFlagWeapon();
				}

				// キーを押したら、アニメーション変更
				for( int i = 0; i < 5; i++ )
				{
					// GetKeyDown reads the same input for every slot within one frame, so all
					// samurai jump to the same state together.
					if( m_ActorControllerSamurai[i] != null )
					{
						if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha0 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 0 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha1 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 1 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha2 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 2 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha3 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 3 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha4 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 4 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha5 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 5 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha6 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 6 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha7 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 7 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha8 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 8 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
						else if( UnityEngine.Input.GetKeyDown( UnityEngine.KeyCode.Alpha9 ) )
						{
							m_ActorControllerSamurai[i].DemoInitFromStateId( 9 );
							m_ActorControllerSamurai[i].OnDemoMechanimReset();
						}
					}
				}

				yield return null;
			}

			// Memory checking, enabled in Load, is switched off when the scene ends.
			Samurai.SDebug.cMemoryUsedChecker.MemoryCheckerEnabled = false;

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
	}
}
