/*
 * Plays a scripted 2D scene made of backgrounds, up to six character actors, two pictures, a
 * message window, a two-way choice and sound, all driven by commands read from cDemo2DData. Create
 * instantiates every child controller under this one, Load or Set supplies the command data, and
 * Execute then fetches one command at a time, advances the cursor and dispatches on the command
 * ID, yielding until that command's animation or wait is done. Update runs each frame, polls the
 * log, skip and tap buttons and sets flags (m_Tap, m_Skip, m_LogOpen) that Execute and the
 * ExecuteLog coroutine read; it also drives the background and foreground color fades. When
 * execution stops, Execute stops sounds, fades and hides the scene and releases per-scene assets,
 * while OnDestroy destroys the children and the cue sheet loaded in Create. The static Predownload
 * scans a script ahead of time to fetch the assets it names.
 */
using UnityEngine;
using System.Collections;
using Samurai.Sound;
using Samurai.UI;
using System.Collections.Generic;

namespace Samurai.App.Common
{

	public class cPrefabControllerCommonDemo2D : aPrefabController
	{
		/// <summary>
		/// Two-step arming of the skip button: Standby means the next skip press takes effect, None
		/// means a press only re-arms the button and restores its full color (see
		/// IsSkipButtonEnable).
		/// </summary>
		private enum eSkip
		{
			None = 0,
			Standby,
		}

		private eSkip SkipState = eSkip.None;

		/// <summary>
		/// Sizes of the actor, background and picture pools; Create instantiates every slot, and
		/// the index loops throughout run over exactly these counts.
		/// </summary>
		private const int ActorMax = 6;
		private const int BGMax = 2;
		private const int PictureMax = 2;
		private const int PrintWaitCount = 3;		// メッセージ表示スピードの遅さ(特に演出がなくても行変更で3フレ待っないとダメっぽい)
		/// <summary>
		/// Cue sheet loaded in Create and released only in OnDestroy, so it stays loaded across the
		/// whole life of this controller.
		/// </summary>
		private const string CueSheetName = "PermanentlySE";

		private cDemo2DData m_Data;

		private cPrefabControllerCommonDemo2DActor[] m_Actor;	// 女性キャラ
		private	cPrefabControllerCommonDemo2DBG[] m_BG;
		private cPrefabControllerCommonDemo2DPicture[] m_Picture;

		/// <summary>
		/// Front and back point at the two m_BG entries; FlipBG swaps them and keeps the front one
		/// at depth 1 above the back one at 0.
		/// </summary>
		private cPrefabControllerCommonDemo2DBG m_FrongBG;
		private cPrefabControllerCommonDemo2DBG m_BackBG;
		private cPrefabControllerCommonDemo2DSelect m_Select;
		private cPrefabControllerCommonDemo2DLog m_Log;
		private cPrefabControllerCommonDemo2DWindow m_Window;

		/// <summary>
		/// The main fade is driven by the fadeIn and fadeOut coroutines inside Execute, while the
		/// background and foreground fades are started by commands and advanced in Update, so they
		/// run alongside later commands.
		/// </summary>
		private cFadeParam m_MainFadeParam = new cFadeParam();
		private cFadeParam m_BgFadeParam = new cFadeParam();
		private cFadeParam m_FgFadeParam = new cFadeParam();

		private cMbUIControlButton m_TapButton;
		private cMbUIControlButton m_SkipButton;
		private cMbUIControlButton m_LogButton;
		private cMbUIControlButton m_CloseButton;

		/// <summary>
		/// m_Executing keeps both the Execute loop and ExecuteLog alive; m_LogLock is true while
		/// the log window is built or shown and blocks button input and the end of execution;
		/// m_LogOpen is the request that Update raises for ExecuteLog.
		/// </summary>
		private bool m_Executing;
		private bool m_LogLock;
		private bool m_LogOpen;

		private bool m_Tap = false;				// これより上のレイヤーへのタップ通知
		private bool m_Skip = false;			// スキップしている
		/// <summary>
		/// Reset to -1 by Execute, so the first actor placed through getActorDepth gets depth 0.
		/// </summary>
		private int m_ActorDepth = 0;

		private bool m_BgmLoadFlag = false;		// BGM読み込みスルーフラグ
		private bool m_FadeFlag = false;		// フェードしない

		private bool m_BgmPlaying = false;		// BGMが流れているか

		/// <summary>
		/// The effect settings are loaded lazily on the first EffectPlay and released by
		/// unloadEffectAsset at the end of Execute.
		/// </summary>
		private cSoResource m_EffectAsset = null;
		private cSoCommonSettings m_Effect = null;


		/// <summary>
		/// m_SoundDataList holds names of cue sheets loaded by SoundDataLoad so teardown can
		/// release any still loaded; m_SoundHandleList holds cSoundHandle entries for sounds that
		/// SoundStop commands may target.
		/// </summary>
		private ArrayList m_SoundDataList;
		private ArrayList m_SoundHandleList;

		public delegate void dCallback( int val );
		private dCallback m_AppCallback;
		/// <summary>
		/// m_AppWait is re-armed to true at the start of Execute and after each WaitApp; setting
		/// Response clears it and stores the label to jump to in m_AppResponse.
		/// </summary>
		private bool m_AppWait = false;
		private int m_AppResponse = 0;


		/// <summary>
		/// bgmflag makes Execute load and later release the Event cue sheet; fadeflag makes the
		/// scene start behind an opaque black cover and run the generic UI fade-out at the end.
		/// </summary>
		public cPrefabControllerCommonDemo2D( aSceneController parentScene, bool bgmflag = true, bool fadeflag = true ) : base( parentScene )
		{
			m_BgmLoadFlag = bgmflag;
			m_FadeFlag = fadeflag;

			m_Actor = new cPrefabControllerCommonDemo2DActor[ ActorMax ];	// 女性キャラ
			m_BG = new cPrefabControllerCommonDemo2DBG[ BGMax ];
			m_Picture = new cPrefabControllerCommonDemo2DPicture[ PictureMax ];
			
			m_SoundDataList = new ArrayList();
			m_SoundHandleList = new ArrayList();
		}


		#region リソース
		/// <summary>
		/// Must complete before Execute can show anything: it loads the six prefabs from the
		/// UI/Common bundle, instantiates every pooled child plus this controller's own Demo2D
		/// prefab, then unloads the bundle. Background 0 starts as the front layer at depth 1.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			// prefab
			cAssetBundle ab = rm.LoadDirectory( "UI/Common", false, false );
			while( ab.IsLoading ){ yield return null; }
			ab.LoadAssetAsync( "Demo2DBG", "Demo2DActor", "Demo2DPicture", "Demo2DWindow", "Demo2DSelect", "Demo2D" );
			while( ab.IsLoadingAssets ){ yield return null; }
			
			for( int a = 0; a < BGMax; a ++ )
			{
				m_BG[ a ] = new cPrefabControllerCommonDemo2DBG( ParentScene );
				rm.InstantiatePrefabUI( ab.GetObjectFromName( "Demo2DBG" ), m_BG[ a ], eLayer.UI );
			}
			m_FrongBG = m_BG[ 0 ];
			m_FrongBG.Depth = 1;
			m_BackBG = m_BG[ 1 ];


			for( int a = 0; a < ActorMax; a ++ )
			{
				m_Actor[ a ] = new cPrefabControllerCommonDemo2DActor( ParentScene );
				rm.InstantiatePrefabUI( ab.GetObjectFromName( "Demo2DActor" ), m_Actor[ a ], eLayer.UI );
			}

			for( int a = 0; a < PictureMax; a ++ )
			{
				m_Picture[ a ] = new cPrefabControllerCommonDemo2DPicture( ParentScene );
				rm.InstantiatePrefabUI( ab.GetObjectFromName( "Demo2DPicture" ), m_Picture[ a ], eLayer.UI );
			}
			m_Window = new cPrefabControllerCommonDemo2DWindow( ParentScene );
			rm.InstantiatePrefabUI( ab.GetObjectFromName( "Demo2DWindow" ), m_Window, eLayer.UI );

			// The permanent SE cue sheet is loaded here and released in OnDestroy.
			yield return cGameManager.StartCoroutine( ParentScene.SoundManager.LoadCueSheet( CueSheetName, false ) );

			m_Select = new cPrefabControllerCommonDemo2DSelect( ParentScene );
			rm.InstantiatePrefabUI( ab.GetObjectFromName( "Demo2DSelect" ), m_Select, eLayer.UI );

			rm.InstantiatePrefabUI( ab.GetObjectFromName( "Demo2D" ), this, eLayer.UI );

			ab.Unload( false );
			
			// 親子関係のセットと非表示
			for( int a = 0; a < BGMax; a ++ )
			{
				// Parenting runs only after this controller's own prefab has been instantiated,
				// since each child is attached under its Object.
				m_BG[ a ].setRootObject( Object, false, true );
			}
			for( int a = 0; a < ActorMax; a ++ )
			{
				m_Actor[ a ].setRootObject( Object, false, true );
			}
			for( int a = 0; a < PictureMax; a ++ )
			{
				m_Picture[ a ].setRootObject( Object, false, true );
			}
			m_Window.setRootObject( Object, false, true );
			m_Select.setRootObject( Object, false, true );
		}
			
		/// <summary>
		/// Static scratch lists that Predownload fetches through ClearAndGet; the two int lists are
		/// told apart by key.
		/// </summary>
		private static cTempList< int > g_Predownload_int = new cTempList< int >();
		private static cTempList< int[] > g_Predownload_intArr = new cTempList< int[] >();
		private static cTempList< string > g_Predownload_str = new cTempList< string >();

		// 事前ダウンロードは create前に
		public static IEnumerator Predownload( int id )
		{
			// Loads its own copy of the script, independent of any controller instance; an empty
			// script ends the download step with nothing fetched.
			cGameManager gm = cGameManager.GetInstance();

			// データ
			cDemo2DData data = new cDemo2DData();
			yield return cGameManager.StartCoroutine( data.load( id ) );
			if( data.Count == 0 )
			{
				data = null;
				yield break;
			}

			// 背景、キャラリストを作る
			List<int> bgList = g_Predownload_int.ClearAndGet( "bgList" );
			List<int> picList = g_Predownload_int.ClearAndGet( "picList" );
			List<int[]> actList = g_Predownload_intArr.ClearAndGet();
			List<string> cueSheetList = g_Predownload_str.ClearAndGet();
			// Scans commands in stored order until the first Exit or the end, without following
			// Goto, Select2 or WaitApp jumps, and records each background, picture, (character,
			// id) pair and cue sheet name once; the FindIndex checks keep the lists free of
			// duplicates.
			bool loop = true;
			int comnum0 = -1, comnum1 = -1;
			while( loop )
			{
				cDemo2DCommand com = data.Command;
				if( com == null ){ break; }
				data.gotoNext();
				switch( com.ID )
				{
					case eDemo2DCommand.BgSet:
					case eDemo2DCommand.BgWipe:
					case eDemo2DCommand.BgChange:
						comnum0 = com.getNumber( 0 );
						if(( bgList.FindIndex( x => x == comnum0 ) ) < 0 )
						{
							bgList.Add( comnum0 );
						}
						break;
					
					case eDemo2DCommand.PictureOn:
						comnum0 = com.getNumber( 0 );
						if(( picList.FindIndex( x => x == comnum0 ) ) < 0 )
						{
							picList.Add( comnum0 );
						}
						break;
					
					case eDemo2DCommand.CharaEntry:
					case eDemo2DCommand.CharaFace:
					case eDemo2DCommand.CharaEntryEx:
						comnum0 = com.getNumber( 0 );
						comnum1 = com.getNumber( 1 );
						if(( actList.FindIndex( x => ( x[ 0 ] == comnum0 && x[ 1 ] == comnum1 ) ) ) < 0 )
						{
							actList.Add( new int[]{ comnum0, comnum1 } );
						}
						break;
					
					case eDemo2DCommand.SoundDataLoad:
						string sheetname = com.getString( 0 );
						if(( cueSheetList.FindIndex( x => x == sheetname ) ) < 0 )
						{
							cueSheetList.Add( sheetname );
						}
						break;

					case eDemo2DCommand.Exit:
						loop = false;
						break;
				}
			}
			
			// ロード開始対象の総リスト数が必要なので先に取得しておく
			// 総数 / 読み込み済み数 
			int datacount = 0, datacountmax = bgList.Count + picList.Count + actList.Count + cueSheetList.Count;
			
			// Progress is reported as loads are issued: for 3 backgrounds, 1 picture, 2 actors and
			// 2 cue sheets the total is 8, so the first background reports 1 / 8 = 0.125. With
			// nothing to load the loops never run, so the division by a zero total is never
			// reached.
			Coroutine cor = null;
			ArrayList corList = new ArrayList();
			
			// 背景
			for( int a = 0; a < bgList.Count; a ++ )
			{
				int index = bgList[ a ];
				// Each load goes through cCoroutine.PoolOrStartByLimit with the shared corList and
				// a limit of 2; this waits only when a coroutine handle comes back, and the pooled
				// remainder is drained by the final loop.
				cor = cCoroutine.PoolOrStartByLimit( cPrefabControllerCommonDemo2DBG.Load( index ), corList , 2 );
				if( cor != null ){ yield return cor; }
				gm.GenericUI.SetDownloadTargetRateDirectRise( ( ++ datacount ) * 1.0f / datacountmax );
			}
			
			// ピクチャ
			for( int a = 0; a < picList.Count; a ++ )
			{
				int index = picList[ a ];
				cor = cCoroutine.PoolOrStartByLimit( cPrefabControllerCommonDemo2DPicture.Load( index ), corList , 2 );
				if( cor != null ){ yield return cor; }
				gm.GenericUI.SetDownloadTargetRateDirectRise( ( ++ datacount ) * 1.0f / datacountmax );
			}
			
			// ボイスキャラ
			for( int a = 0; a < actList.Count; a ++ )
			{
				int[] act = actList[ a ];
				// Actor assets are keyed by a base name built from the character enum and its
				// number rather than by the raw pair.
				string baseName = cPrefabControllerCommonDemo2DActor.getBaseCharaName( (eDemo2DCharacter)( act[ 0 ] ), act[ 1 ] );
				cor = cCoroutine.PoolOrStartByLimit( cPrefabControllerCommonDemo2DActor.Load( baseName ), corList , 2 );
				if( cor != null ){ yield return cor; }
				gm.GenericUI.SetDownloadTargetRateDirectRise( ( ++ datacount ) * 1.0f / datacountmax );
			}
			
			for( int a = 0; a < cueSheetList.Count; a ++ )
			{
				string basename = "ADX2/" + cueSheetList[ a ];
				// Cue sheets whose CPK is already in the path cache are skipped and do not advance
				// the progress rate, so the reported rate can stay below 1 before the final drain.
				if( gm.ResourceManager.IsExistsCPKFromPathCache( basename ) == false )
				{
					cAssetBundle cpk = gm.ResourceManager.LoadCPK( basename );
					cor = cCoroutine.PoolOrStartByLimit( cCoroutine.IsLoadingAndUnload( cpk ), corList , 2 );
					if( cor != null ){ yield return cor; }
					gm.GenericUI.SetDownloadTargetRateDirectRise( ( ++ datacount ) * 1.0f / datacountmax );
				}
			}
			
			// Keeps ticking the pooled coroutines until cCoroutine.Run reports that none remain.
			while( cCoroutine.Run( corList ) )
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// Loads the script for id into this instance; an empty result leaves m_Data null, which
		/// makes Execute return at once.
		/// </summary>
		public IEnumerator Load( int id )
		{
			m_Data = new cDemo2DData();
			yield return cGameManager.StartCoroutine( m_Data.load( id ) );
			if( m_Data.Count == 0 )
			{
				m_Data = null;
			}
		}

		/// <summary>
		/// Uses already-loaded data instead of Load; Execute reads commands from wherever the
		/// data's cursor currently stands.
		/// </summary>
		public void Set( cDemo2DData data )
		{
			m_Data = data;
		}
		#endregion

		#region 実行
		/// <summary>
		/// Runs the script until its end, an Exit or a skip, then tears the scene down; it first
		/// waits for Start to call InitializeEnd, so it can be started right after Create.
		/// </summary>
		public IEnumerator Execute()
		{
			// InitializeEnd待ち
			while( !IsInitialize )
			{
				yield return null;
			}

			if( m_Data == null ) yield break;
			
			if( m_BgmLoadFlag )
			{
				yield return cGameManager.StartCoroutine( ParentScene.SoundManager.LoadCueSheet( "Event", false ) );
			}

			// データをくっつける(くっつけ終り待ち)
			m_Window.Clear();

			// フェードクリア
			if( ParentScene.GenericUI.IsFadeShow() )
			{
				ParentScene.GenericUI.FadeClear();
			}

			// With a fade requested the cover starts opaque black, so the script must issue FadeIn
			// or WhiteIn to reveal the scene; otherwise the cover is transparent and inactive.
			if( m_FadeFlag || m_Data.FadeUsing ){
				m_MainFadeParam.Current = Color.black;
				CSTransform.SetSafeActive( m_MainFadeParam.Object, true );
			}else{
				m_MainFadeParam.Current = new Color( 0, 0, 0, 0 );
				CSTransform.SetSafeActive( m_MainFadeParam.Object, false );
			}

			// 画面出す
			Show( 0 );

			m_LogButton.Mode = eBtnInputMode.Enable;
			m_SkipButton.Mode = eBtnInputMode.Enable;
			m_TapButton.Mode = eBtnInputMode.Enable;

			// Per-run reset: skip is armed, the first actor will get depth 0, and WaitApp will
			// block until Response is set.
			SkipState = eSkip.Standby;
			m_ActorDepth = -1;
			m_Skip = false;
			m_BgmPlaying = false;

			m_AppWait = true;

			// 実行開始
			m_Executing = true;

			// SetSkipButtonDisable dims the skip button after three seconds and ExecuteLog watches
			// for log requests; both run beside this loop, and ExecuteLog ends once m_Executing is
			// false.
			cGameManager.StartCoroutine( SetSkipButtonDisable( m_SkipButton ) );
			cGameManager.StartCoroutine( ExecuteLog() );
			
			cPrefabControllerCommonDemo2DActor actor = null;

			while( m_Executing )
			{
				// コマンド取得
				cDemo2DCommand com = m_Data.Command;
				// A null command ends the run like Exit does, except that Exit first waits for an
				// open log.
				if( com == null )
				{
					m_Executing = false;
					break;
				}
				// The cursor moves before dispatch, so Goto and Select2 can overwrite it with
				// gotoLabel, and ExecuteLog's range up to Index already includes the command being
				// run.
				m_Data.gotoNext();
				// コマンドに応じた実行
				switch( com.ID )
				{
					// fadeIn takes the main cover to alpha 0 in the given color and fadeOut to
					// alpha 1; Execute waits for the whole fade.
					case eDemo2DCommand.FadeIn:
						yield return cGameManager.StartCoroutine( fadeIn( 0, 0, 0, com.getFloatNumber( 0 ) ) );
						break;

					case eDemo2DCommand.FadeOut:
						yield return cGameManager.StartCoroutine( fadeOut( 0, 0, 0, com.getFloatNumber( 0 ) ) );
						break;

					case eDemo2DCommand.WhiteIn:
						yield return cGameManager.StartCoroutine( fadeIn( 1, 1, 1, com.getFloatNumber( 0 ) ) );
						break;

					case eDemo2DCommand.WhiteOut:
						yield return cGameManager.StartCoroutine( fadeOut( 1, 1, 1, com.getFloatNumber( 0 ) ) );
						break;

					case eDemo2DCommand.BgSet:
						yield return cGameManager.StartCoroutine( m_FrongBG.Set( com.getNumber( 0 ) ) );
						break;
					
					// FlipBG makes the former back layer the new front at depth 1, the new image
					// transitions in over the old one, and the old layer, now at the back, is
					// released once the transition finishes.
					case eDemo2DCommand.BgChange:
					{
						FlipBG();
						yield return cGameManager.StartCoroutine( m_FrongBG.Change( com.getNumber( 0 ), com.getFloatNumber( 1 ) ) );
						m_BackBG.Release();
						break;
					}			
					
					case eDemo2DCommand.BgWipe:
					{
						FlipBG();
						// Parameter 2 picks the wipe side: nonzero starts at ConvertX(200) = 1136,
						// zero at ConvertX(-200) = -1136, and the image slides to 0.
						float from = ( com.getNumber( 2 ) != 0 ) ? ConvertX( 200 ) : ConvertX( -200 );
						float to = 0;
						yield return cGameManager.StartCoroutine( m_FrongBG.Wipe( com.getNumber( 0 ), com.getFloatNumber( 1 ), from, to ) );
						m_BackBG.Release();
						break;
					}

					// Background and foreground color fades only start here; Update advances them
					// and WaitCommandAll is what waits for them. Parameter 1 overrides the color's
					// alpha.
					case eDemo2DCommand.BgFadeColor:
					{
						Color target = GetColor( com.getColor( 0 ) );
						target.a = com.getFloatNumber( 1 );
						m_BgFadeParam.Start( target, com.getFloatNumber( 2 ) );
						break;
					}
					case eDemo2DCommand.FgFadeColor:
					{
						Color target = GetColor( com.getColor( 0 ) );
						target.a = com.getFloatNumber( 1 );
						m_FgFadeParam.Start( target, com.getFloatNumber( 2 ) );
						break;
					}
					
					// m_BgmPlaying lets teardown stop BGM only when the script left it playing.
					case eDemo2DCommand.BgmPlay:
					{
						string s = com.getString( 0 );
						ParentScene.SoundManager.PlayBGM( s );
						m_BgmPlaying = true;
						yield return null;
						break;
					}

					case eDemo2DCommand.BgmStop:
					{
						ParentScene.SoundManager.StopBGM();
						m_BgmPlaying = false;
						yield return null;
						break;
					}

					// Each SE, jingle or voice is kept in a cSoundHandle so SoundStop can find it
					// by label; the plain play commands store a null sheet name, while the Direct
					// ones store the sheet given in parameter 0.
					case eDemo2DCommand.SePlay:
					{
						string s = com.getString( 0 );
						{
							cMbCriAtomSource src = ParentScene.SoundManager.PlaySE( s );
							m_SoundHandleList.Add( new cSoundHandle( src, null, s ) );
						}
						yield return null;
						break;
					}

					case eDemo2DCommand.JinglePlay:
					{
						string s = com.getString( 0 );
						
						{
							cMbCriAtomSource src = ParentScene.SoundManager.PlaySE( s, true );
							m_SoundHandleList.Add( new cSoundHandle( src, null, s ) );
						}
						yield return null;
						break;
					}
					
					case eDemo2DCommand.VoicePlay:
					{
						string s = com.getString( 0 );
						{
							cMbCriAtomSource src = ParentScene.SoundManager.PlayVoice( s );
							m_SoundHandleList.Add( new cSoundHandle( src, null, s ) );
						}
						yield return null;
						break;
					}

					case eDemo2DCommand.SePlayDirect:
					case eDemo2DCommand.JinglePlayDirect:
					{
						string sheetname = com.getString( 0 );
						{
							string s = com.getString( 1 );
							{
								cMbCriAtomSource src = ParentScene.SoundManager.PlaySE( sheetname, s );
								m_SoundHandleList.Add( new cSoundHandle( src, sheetname, s ) );
							}
						}
						yield return null;
						break;
					}

					case eDemo2DCommand.BgmPlayDirect:
					{
						string sheetname = com.getString( 0 );	// キューシート名
						{
							string s = com.getString( 1 );
							ParentScene.SoundManager.PlayBGM( sheetname, s );
						}
						m_BgmPlaying = true;
						yield return null;
						break;
					}
					
					case eDemo2DCommand.VoicePlayDirect:
					{
						string sheetname = com.getString( 0 );
						{
							string s = com.getString( 1 );
							{
								cMbCriAtomSource src = ParentScene.SoundManager.PlayVoice( sheetname, s );
								m_SoundHandleList.Add( new cSoundHandle( src, sheetname, s ) );
							}
						}
						yield return null;
						break;
					}

					// Stops every tracked handle with that label, whichever sheet it came from.
					case eDemo2DCommand.SoundStop:
					{
						string label = com.getString( 0 );
						foreach( cSoundHandle s in m_SoundHandleList )
						{
							if( s.Check( label ) )
							{
								s.Stop();
							}
						}
						yield return null;
						break;
					}
					
					// Matches sheet and label together; a handle from a plain play command holds a
					// null sheet, so it matches only a null que.
					case eDemo2DCommand.SoundStopDirect:
					{
						string que = com.getString( 0 );
						string label = com.getString( 1 );
						foreach( cSoundHandle s in m_SoundHandleList )
						{
							if( s.Check( que, label ) )
							{
								s.Stop();
							}
						}
						yield return null;
						break;
					}

					// Recorded so teardown can release the sheet if the script does not; loading
					// the same sheet twice records it twice, and each release command removes one
					// entry.
					case eDemo2DCommand.SoundDataLoad:
					{
						string s = com.getString( 0 );
						yield return cGameManager.StartCoroutine( ParentScene.SoundManager.LoadCueSheet( s, false ) );
						m_SoundDataList.Add( s );
						break;
					}

					case eDemo2DCommand.SoundDataRelease:
					{
						string dataname = com.getString( 0 );
						ParentScene.SoundManager.ReleaseCueSheet( dataname );
						if( m_SoundDataList.Contains( dataname ) )
						{
							m_SoundDataList.Remove( dataname );
						}
						yield return null;
						break;
					}
					
					case eDemo2DCommand.SoundDataReleaseDirect:
					{
						string dataname = com.getString( 0 );
						ParentScene.SoundManager.ReleaseCueSheetImmediate( dataname );
						if( m_SoundDataList.Contains( dataname ) )
						{
							m_SoundDataList.Remove( dataname );
						}
						yield return null;
						break;
					}

					// The effect asset is loaded on first use and then reused; parameters 1 and 2
					// are positions in percent of the half-width from the screen center (see
					// runEffect).
					case eDemo2DCommand.EffectPlay:
						if( m_Effect == null )
						{
							yield return cGameManager.StartCoroutine( loadEffectAsset( "UI/Common/Demo2D001" ) );
						}
						string effname = com.getString( 0 );
						runEffect( effname, com.getNumber( 1 ), com.getNumber( 2 ) );
						yield return null;
						break;

					// Uses the first picture slot whose Enabled flag is set; X is assigned before
					// Entry so the picture appears in place. If no slot qualifies, the command
					// does nothing.
					case eDemo2DCommand.PictureOn:
						for( int a = 0; a < PictureMax; a ++ )
						{
							if( m_Picture[ a ].Enabled )
							{
								m_Picture[ a ].X = ConvertX( com.getNumber( 1 ) );
								yield return cGameManager.StartCoroutine( m_Picture[ a ].Entry( com.getNumber( 0 ) ) );
								break;
							}
						}
						break;
					
					// Removes only the first slot showing that picture id and waits for the
					// removal.
					case eDemo2DCommand.PictureOff:
						for( int a = 0; a < PictureMax; a ++ )
						{
							if( m_Picture[ a ].ID == com.getNumber( 0 ) )
							{
								yield return cGameManager.StartCoroutine( m_Picture[ a ].Remove() );
								break;
							}
						}
						break;

					// Position and stacking depth are applied after Entry completes; with no free
					// slot getEmptyActor logs and the command is skipped.
					case eDemo2DCommand.CharaEntry:
						actor = getEmptyActor();
						if( actor != null )
						{
							yield return cGameManager.StartCoroutine( actor.Entry( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ), eDemo2DFace.None, null ) );
							actor.X = ConvertX( com.getNumber( 2 ) );
							actor.Depth = getActorDepth();
						}
						break;
					
					case eDemo2DCommand.CharaEntryEx:
						actor = getEmptyActor();
						if( actor != null )
						{
							yield return cGameManager.StartCoroutine( actor.Entry( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ), (eDemo2DFace)com.getNumber( 2 ), null ) );
							actor.X = ConvertX( com.getNumber( 3 ) );
							actor.Depth = getActorDepth();
						}
						break;
						
					// Removal is started but not awaited, so the next command runs while it plays.
					case eDemo2DCommand.CharaRemove:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							cGameManager.StartCoroutine( actor.Remove() );
						}
						break;

					case eDemo2DCommand.CharaJump:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.Jump( com.getFloatNumber( 2 ) );
						}
						break;
						
					// When the actor is not on stage, it is entered with the requested face
					// instead of changing an existing one.
					case eDemo2DCommand.CharaFace:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.ChangeFace( (eDemo2DFace)com.getNumber( 2 ) );
						}else{
							// 見つけられなかったので新規で出してしまう
							cPrefabControllerCommonDemo2DActor newactor = getEmptyActor();
							if( newactor != null )
							{
								yield return cGameManager.StartCoroutine( newactor.Entry( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ), (eDemo2DFace)com.getNumber( 2 ), null ) );
							}
						}
						break;
						
					case eDemo2DCommand.CharaMove:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.Move( ConvertX( com.getNumber( 2 ) ), com.getFloatNumber( 3 ) );
						}
						break;

					case eDemo2DCommand.CharaEmotion:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.PlayEmotion( (eDemo2DEmotion)com.getNumber( 2 ), ConvertX( com.getNumber( 3 ) ), ConvertX( com.getNumber( 4 ) ) );
						}
						break;

					case eDemo2DCommand.CharaShade:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.Shade( com.getFloatNumber( 2 ), com.getFloatNumber( 3 ) );
						}
						break;

					case eDemo2DCommand.CharaScale:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.Scale( com.getFloatNumber( 2 ), com.getFloatNumber( 3 ) );
						}
						break;

					// The other actors are shaded while the named speaker's message prints, then
					// all talk shading is cleared and the window is hidden again.
					case eDemo2DCommand.CharaTalk:
						shadeTalkActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						m_Window.Name = com.getString( 2 );
						m_Window.Show( 0 );
						yield return cGameManager.StartCoroutine( m_Window.printMessage( com.getString( 3 ) ) );
						m_Window.Hide( 0 );
						resetTalkActor();
						break;
					
					case eDemo2DCommand.CharaShake:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.Shake( ConvertX( com.getNumber( 2 ) ), com.getFloatNumber( 3 ), com.getFloatNumber( 4 ) );
						}
						break;

					case eDemo2DCommand.CharaAdjust:
						actor = getActor( (eDemo2DCharacter)com.getNumber( 0 ), com.getNumber( 1 ) );
						if( actor != null )
						{
							actor.Adjust( com.getFloatNumber( 2 ), com.getFloatNumber( 3 ), com.getFloatNumber( 4 ) );
						}
						break;
					
					case eDemo2DCommand.TextColorReset:
						m_Window.setColor( Color.white );
						break;

					case eDemo2DCommand.TextColorSet:
						m_Window.setColor( GetColor( com.getColor( 0 ) ) );
						break;

					case eDemo2DCommand.TextPrintSpeed:
						m_Window.WaitCount = com.getNumber( 0 );
						break;

					case eDemo2DCommand.Print:
						m_Window.Name = string.Empty;
						m_Window.Show( 0 );
						yield return cGameManager.StartCoroutine( m_Window.printMessage( com.getString( 0 ) ) );
						m_Window.Hide( 0 );
						break;

					// Parameters 0 and 2 are the two choice texts, 1 and 3 their jump labels. The
					// loop waits until SelectNo becomes positive or a skip is requested; choice 1
					// jumps to label 1, any other value, including 0 after a skip, jumps to label
					// 3.
					case eDemo2DCommand.Select2:
						m_Select.Open( com.getString( 0 ), com.getString( 2 ) );
						while( true ){
							yield return null;
							if( m_Select.SelectNo > 0 ){
								break;
							}
							if( m_Skip ){
								m_Select.Hide( 0 );
								break;
							}
						}
						m_Data.gotoLabel( com.getNumber( ( m_Select.SelectNo == 1 ) ? 1 : 3 ) );
						break;
						
					case eDemo2DCommand.Label:
						break;

					case eDemo2DCommand.Goto:
						m_Data.gotoLabel( com.getNumber( 0 ) );
						break;

					// Does nothing while skipping; otherwise waits for both color fades, then for
					// every actor whose Animate flag is set.
					case eDemo2DCommand.WaitCommandAll:
						if( !m_Skip ){
							while( ( m_BgFadeParam.Enable || m_FgFadeParam.Enable ) )
							{
								yield return null;
							}
							while( waitActor() )
							{
								yield return null;
							}
						}
						break;

					// Counts down by frame time, and a skip does not cut it short; a zero or
					// negative time finishes at once.
					case eDemo2DCommand.Wait:
					{
						float t = com.getFloatNumber( 0 );
						while( t > 0 )
						{
							t -= Time.deltaTime;
							yield return null;
						}
						break;
					}
					
					// A positive time waits until it runs out or a tap arrives; zero or less waits
					// for a tap with no limit. A skip ends either wait.
					case eDemo2DCommand.WaitTap:
					{
						float t = com.getFloatNumber( 0 );
						if( t > 0 )
						{
							while( t > 0 && !m_Tap )
							{
								t -= Time.deltaTime;
								yield return null;
								if( m_Skip ){ break; }
							}
						}else{
							while( !m_Tap )
							{
								yield return null;
								if( m_Skip ){ break; }
							}
						}
						break;
					}
					
					// Without a registered callback the command is ignored.
					case eDemo2DCommand.CallApp:
						if( m_AppCallback != null )
						{
							m_AppCallback( com.getNumber( 0 ) );
							yield return null;
						}
						break;

					// Blocks until Response is set, jumps to the label it supplied and re-arms the
					// wait for the next WaitApp; if Response was set before this command is
					// reached, the jump happens at once.
					case eDemo2DCommand.WaitApp:
						while( m_AppWait )
						{
							yield return null;
						}
						m_Data.gotoLabel( m_AppResponse );
						m_AppWait = true;
						break;

					case eDemo2DCommand.Exit:
						// ログをまだ表示中
						while( m_LogLock ){ yield return null; }

						m_Executing = false;
						break;

				}

				// スキップ中はログが動いてたら待つ
				if( m_Skip )
				{
					// A skip ends the run after the current command, once any open log has closed.
					while( m_LogLock  )
					{
						yield return null;
					}
					m_Executing = false;
				}
				
				// Drops handles whose sounds have finished after each command.
				UpdateSound();
			}

			// Teardown begins by disabling the input buttons before the scene closes.
			m_LogButton.Mode = eBtnInputMode.Disable;
			m_SkipButton.Mode = eBtnInputMode.Disable;
			m_TapButton.Mode = eBtnInputMode.Disable;
			yield return null;

			SkipState = eSkip.None;

			while( m_LogLock )
			{
				yield return null;
			}

			// 正常終了でもちゃんと音をとめ切る
			StopSound();
			
			if( m_BgmPlaying )
			{
				ParentScene.SoundManager.StopBGM();
				m_BgmPlaying = false;
			}

			// With fadeflag the generic UI fade-out runs and completes before the scene is hidden.
			if( m_FadeFlag )
			{
				ParentScene.GenericUI.FadeOut( 0 );
				while( ParentScene.GenericUI.IsFadePlaying )
				{
					yield return null;
				}
			}

			while( waitActor() )
			{
				yield return null;
			}

			Hide( 0 );
			while( IsPlaying )
			{
				yield return null;
			}

			// Pooled children are released here and destroyed only in OnDestroy through Destroy;
			// picture slots with ID 0 are skipped.
			for( int a = 0; a < ActorMax; a ++ )
			{
				m_Actor[ a ].Release();
			}
			for( int a = 0; a < BGMax; a ++ )
			{
				m_BG[ a ].Release();
			}
			for( int a = 0; a < PictureMax; a ++ )
			{
				if( m_Picture[ a ].ID != 0 )
				{
					m_Picture[ a ].Release();
				}
			}

			if( m_BgmLoadFlag )
			{
				// Releases the Event sheet that was loaded at the start when bgmflag is set.
				SoundManager.ReleaseCueSheet( "Event" );
			}
			foreach( string dataname in m_SoundDataList )
			{
				ParentScene.SoundManager.ReleaseCueSheet( dataname );
			}
			m_SoundDataList.Clear();
			unloadEffectAsset();
		}
		#endregion

		#region 解放
		/// <summary>
		/// Destroys all child controllers, then releases the permanent cue sheet that Create
		/// loaded.
		/// </summary>
		override public void OnDestroy()
		{
			Destroy();
			ParentScene.SoundManager.ReleaseCueSheet( CueSheetName );
		}
		#endregion

		#region スキップボタン制御
		/// <summary>
		/// Three seconds after Execute starts, SkipState drops to None and the button is drawn at
		/// 40% alpha; from then on the first skip press only re-arms it.
		/// </summary>
		private IEnumerator SetSkipButtonDisable( cMbUIControlButton controlButton )
		{
			yield return new WaitForSeconds( 3.0f );
			
			SkipState = eSkip.None;
			
			if( controlButton == null ){ yield break; }
			UIButton button = controlButton.GetComponent< UIButton >();
			if( button == null ){	yield break; }
			button.defaultColor = new Color( 1, 1, 1, 0.4f );
			button.hover =  new Color( 1, 1, 1, 0.4f );
			button.pressed =  new Color( 1, 1, 1, 0.4f );
		}

		/// <summary>
		/// Returns true when armed (Standby). Otherwise it arms the button, restores full color and
		/// returns false, so a dimmed button needs two presses to skip; nothing dims it again
		/// during the same run.
		/// </summary>
		private bool IsSkipButtonEnable( cMbUIControlButton controlButton )
		{
			if( SkipState == eSkip.Standby )
			{
				return true;
			}
			
			SkipState = eSkip.Standby;
			
			UIButton button = controlButton.GetComponent< UIButton >();
			if( button == null ){ return false; }
			button.defaultColor = new Color( 1, 1, 1, 1 );
			button.hover =  new Color( 1, 1, 1, 1 );
			button.pressed =  new Color( 1, 1, 1, 1 );
			return false;
		}
		#endregion


		#region 演出
		private IEnumerator fadeIn( float r, float g, float b, float time )
		{
			m_MainFadeParam.Start( new Color( r, g, b, 0 ), time );
			while( m_MainFadeParam.Update() ){
				yield return null;
			}
		}

		private IEnumerator fadeOut( float r, float g, float b, float time )
		{
			m_MainFadeParam.Start( new Color( r, g, b, 1 ), time );
			while( m_MainFadeParam.Update() ){
				yield return null;
			}
		}

		/// <summary>
		/// Returns the first actor whose Enabled flag is set, which the command handlers treat as a
		/// free slot; null with a log line when all six are taken.
		/// </summary>
		private cPrefabControllerCommonDemo2DActor getEmptyActor()
		{
			for( int a = 0; a < ActorMax; a ++ )
			{
				if( m_Actor[ a ].Enabled ){
					return m_Actor[ a ];
				}
			}
			Debug.LogInfo( "Too many actors." );
			return null;
		}

		/// <summary>
		/// Finds the first actor that CheckMatch accepts for the character and id; null with a log
		/// line if none does.
		/// </summary>
		private cPrefabControllerCommonDemo2DActor getActor( eDemo2DCharacter ch, int id )
		{
			for( int a = 0; a < ActorMax; a ++ )
			{
				if( m_Actor[ a ].CheckMatch( ch, id ) ){
					return m_Actor[ a ];
				}
			}
			Debug.LogInfo( "Actor[" + id + "] is not found." );
			return null;
		}

		/// <summary>
		/// True while any actor has Animate set.
		/// </summary>
		private bool waitActor()
		{
			for( int a = 0; a < ActorMax; a ++ )
			{
				if( m_Actor[ a ].Animate )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starting from -1, hands out depths 0 to 5 for the first six placements and 6 for the
		/// seventh; every later call lowers each positive depth by one and returns 6, so the newest
		/// actor is on top. Example: the eighth call shifts the others down and returns 6 again.
		/// </summary>
		private int getActorDepth()
		{
			if( m_ActorDepth >= ActorMax )
			{
				for( int a = 0; a < ActorMax; a ++ )
				{
					if( m_Actor[ a ].Depth > 0 )
					{
						m_Actor[ a ].Depth --;
					}
				}
			}else{
				m_ActorDepth ++;
			}
			return m_ActorDepth;
		}



		/// <summary>
		/// An id of 0 leaves shading unchanged. Otherwise each actor whose Enabled flag is clear,
		/// which the handlers treat as on stage, is shaded unless it matches the speaker.
		/// </summary>
		private void shadeTalkActor( eDemo2DCharacter ch, int id )
		{
			if( id == 0 )
			{
				return;
			}
			for( int a = 0; a < ActorMax; a ++ )
			{
				if( !m_Actor[ a ].Enabled )
				{
					m_Actor[ a ].TalkShade( !m_Actor[ a ].CheckMatch( ch, id ) );
				}
			}
		}

		/// <summary>
		/// Clears talk shading on every actor whose Enabled flag is clear after a CharaTalk
		/// message.
		/// </summary>
		private void resetTalkActor()
		{
			for( int a = 0; a < ActorMax; a ++ )
			{
				if( !m_Actor[ a ].Enabled )
				{
					m_Actor[ a ].TalkShade( false );
				}
			}
		}
		#endregion

		#region 更新
		/// <summary>
		/// Looks up the buttons and fade objects through the prefab's indexer, with the tap button
		/// on the root object itself. Both color fade covers start inactive, while Execute decides
		/// the main cover's state.
		/// </summary>
		override public void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent< cMbUIControlIndexer >();

			m_TapButton = Object.GetComponent< cMbUIControlButton >();
			m_SkipButton = indexer.getGameObject( "SkipButton" ).GetComponent< cMbUIControlButton >();
			m_LogButton = indexer.getGameObject( "LogButton" ).GetComponent< cMbUIControlButton >();

			m_MainFadeParam.Object = indexer.getGameObject( "Fade" );
			m_MainFadeParam.Image = indexer.getGameObject( "Fade/Image" ).GetComponent< UISprite >();

			m_BgFadeParam.Object = indexer.getGameObject( "BackFade" );
			m_BgFadeParam.Image = indexer.getGameObject( "BackFade/Image" ).GetComponent< UISprite >();
			CSTransform.SetSafeActive( m_BgFadeParam.Object, false );

			m_FgFadeParam.Object = indexer.getGameObject( "FrontFade" );
			m_FgFadeParam.Image = indexer.getGameObject( "FrontFade/Image" ).GetComponent< UISprite >();
			CSTransform.SetSafeActive( m_FgFadeParam.Object, false );

			ShowInit();
		}
		
		override public void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Skips frames before initialization and while IsPlaying is set, and the color fades are
		/// not advanced on those frames either. Input is read only while the script runs and no log
		/// is open, and at most one button is handled per frame, in the order log, skip, tap.
		/// </summary>
		override public void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			
			if( IsPlaying )
			{
				return;
			}

			// m_Tap lasts one processed frame; WaitTap has to see it before the next Update clears
			// it.
			m_Tap = false;
			
			if( m_Executing && !m_LogLock ){

				if( m_LogButton.State == eBtnState.Release )
				{
					m_LogOpen = true;
				}else if( m_SkipButton.State == eBtnState.Release )
				{
					// ボタン可視性チェック
					bool skipFl = IsSkipButtonEnable( m_SkipButton );

					if( skipFl )
					{
						// スキップ
						m_Skip = true;
						if( m_Window != null && m_Window.IsShow )
						{
							m_Window.Skip( true );
						}
						
						if( m_Data != null )
						{
							// The skip is reported with the script ID and the cursor position at
							// the time of the press.
							cMetaps.TrackEventDemo2DSkip( "ID=" + m_Data.ID + ", Index=" + m_Data.Index );
						}
						
						Skip();
					}
				}else if( m_TapButton.State == eBtnState.Release )
				{
					// A tap goes to the message window when it is shown; otherwise it reaches
					// WaitTap through m_Tap.
					if( m_Window != null && m_Window.IsShow )
					{
						m_Window.Tap();
					}else{
						m_Tap = true;
					}
				}
			
			}
			
			m_BgFadeParam.Update();
			m_FgFadeParam.Update();
		}
		#endregion

		#region ヘルパー
		/// <summary>
		/// Maps script units to screen units, with 200 units equal to 1136: 100 becomes 568 and
		/// -200 becomes -1136.
		/// </summary>
		private float ConvertX( int x )
		{
			return x * 1136.0f / 200.0f;
		}

		/// <summary>
		/// Swaps which pooled background is in front; with BG[0] in front, BG[1] becomes the front
		/// at depth 1 and BG[0] drops to the back at depth 0.
		/// </summary>
		private void FlipBG()
		{
			if( m_FrongBG == m_BG[ 0 ] )
			{
				m_FrongBG = m_BG[ 1 ];
				m_BackBG = m_BG[ 0 ];
			}else{
				m_FrongBG = m_BG[ 0 ];
				m_BackBG = m_BG[ 1 ];
			}
			m_FrongBG.Depth = 1;
			m_BackBG.Depth = 0;
		}
		#endregion

		/// <summary>
		/// Polls each frame for a log request while the script runs. On a request it builds the log
		/// from the Print and CharaTalk commands before the data cursor, shows it and waits until
		/// it closes, then destroys it and clears both flags.
		/// </summary>
		private IEnumerator ExecuteLog(){
			while( true )
			{
				yield return null;
				if( !m_Executing ){
					break;
				}
				// ログ表示実行
				if( m_LogOpen )
				{
					// 自分の名前を取得
					string myname = ParamManager.Player.Name;
					
					// Set before loading, so Update ignores buttons and Execute holds Exit and
					// skip termination until the log is gone.
					m_LogLock = true;

					// ログウィンドウ
					cResourceManager rm = ParentScene.ResourceManager;
					cAssetBundle ab = rm.Load( "UI/Common/Demo2DLog" );
					while( ab.IsLoading ){ yield return null; }
					m_Log = new cPrefabControllerCommonDemo2DLog( ParentScene );
					rm.InstantiatePrefabUI( ab.Object, m_Log, eLayer.UI );
					ab.Unload( false );
					if( !m_Log.IsInitialize ){ yield return null; }
					
					ab = rm.Load( "UI/Common/Demo2DLogOne" );
					while( ab.IsLoading ){ yield return null; }
					// Print entries get no name; {0} in names and messages is filled with the
					// player's name through string.Format.
					for( int a = 0; a < m_Data.Index; a ++ )
					{
						cDemo2DCommand cmd = m_Data.getCommand( a );
						if( cmd == null ){
							break;
						}
						if( cmd.ID == eDemo2DCommand.Print ){
							cPrefabControllerCommonDemo2DLogOne one = new cPrefabControllerCommonDemo2DLogOne( ParentScene );
							rm.InstantiatePrefabUI( ab.Object, one, eLayer.UI );
							if( !one.IsInitialize ){ yield return null; }
							// 語り部分では名前なしで表示するので
							one.Name = string.Empty;
							one.Message = string.Format( cmd.getString( 0 ), myname );
							m_Log.Entry( one );
						}else if( cmd.ID == eDemo2DCommand.CharaTalk ){
							cPrefabControllerCommonDemo2DLogOne one = new cPrefabControllerCommonDemo2DLogOne( ParentScene );
							rm.InstantiatePrefabUI( ab.Object, one, eLayer.UI );
							if( !one.IsInitialize ){ yield return null; }
							one.Name = string.Format( cmd.getString( 2 ), myname );
							one.Message = string.Format( cmd.getString( 3 ), myname );
							m_Log.Entry( one );
						}
					}
					ab.Unload( false );
					m_Log.Reset();
					m_Log.Show( 0 );
					yield return null; // 次の行の関係
					m_Log.ResetScrollValue();
					while( m_Log.IsShow )
					{
						yield return null;
					}
					
					m_Log.Hide( 0 );
					while( m_Log.IsPlaying )
					{
						yield return null;
					}
					m_Log.Destroy( true );
					m_Log = null;
					
					m_LogLock = m_LogOpen = false;
				}
			}
		}

		#region エフェクト
		/// <summary>
		/// Replaces any current effect asset, waits for the async load and the settings'
		/// Initialize, then releases the loader; the resource stays held in m_EffectAsset until
		/// unloadEffectAsset.
		/// </summary>
		public IEnumerator loadEffectAsset( string filename )
		{
			unloadEffectAsset();
			cMbResourceAsyncLoader loader = ParentScene.ResourceManager.LoadSoAsync( filename, false );
			while( loader.IsLoading ){ yield return null; }
			m_EffectAsset = loader.SoResource;
			m_Effect = m_EffectAsset.So as cSoCommonSettings;
			yield return cGameManager.StartCoroutine( m_Effect.Initialize() );
			loader.Release();
		}

		/// <summary>
		/// Takes an asset loaded elsewhere; unloadEffectAsset will later call Release on it, so
		/// this controller takes over its release.
		/// </summary>
		public IEnumerator setEffectAsset( cSoResource asset )
		{
			unloadEffectAsset();
			m_EffectAsset = asset;
			m_Effect = m_EffectAsset.So as cSoCommonSettings;
			yield return cGameManager.StartCoroutine( m_Effect.Initialize() );
		}
		
		/// <summary>
		/// Uninitializes the settings before releasing the resource they came from; both fields end
		/// null, so a later EffectPlay loads again.
		/// </summary>
		public void unloadEffectAsset()
		{
			if( m_Effect != null )
			{
				m_Effect.Uninitialize();
				m_Effect = null;
			}
			if( m_EffectAsset != null )
			{
				m_EffectAsset.Release();
				m_EffectAsset = null;
			}
		}

		/// <summary>
		/// Converts percent coordinates to pixels around the screen center. On a 1136x640 screen x
		/// = 50 gives 568 * 50 / 100 + 568 = 852; y is scaled by the half-width too and offset by
		/// the half-height, so y = 50 gives 568 * 0.5 + 320 = 604. Screen.width / 2 is an integer
		/// division before conversion.
		/// </summary>
		private void runEffect( string effname, float x, float y )
		{
			if( m_Effect != null )
			{
				float screen_w_half = Screen.width / 2;
				float screen_h_half = Screen.height / 2;
				x = screen_w_half * x / 100.0f + screen_w_half;
				y = screen_w_half * y / 100.0f + screen_h_half;
				
				Camera cam = cUtility.GetRootCamera( eLayer.GenericUIEffect3D, true );
				m_Effect.InstantiateReservedParticleUI( effname, x, y, cam, false );
			}			
		}
		#endregion

		// アプリ連携
		public dCallback Callback
		{
			// Invoked by CallApp with the command's number parameter.
			set
			{
				m_AppCallback = value;
			}
		}

		public int Response
		{
			// Stores the label for the pending WaitApp and releases that wait.
			set
			{
				m_AppResponse = value;
				m_AppWait = false;
			}
		}
		
		/// <summary>
		/// Compares the command at the data's current position with WaitApp; false when no data is
		/// set.
		/// </summary>
		public bool checkWaitApp()
		{
			if( m_Data == null ){ return false; }
			return m_Data.Command.ID == eDemo2DCommand.WaitApp;
		}
		
		
		// サウンド関連
		private class cSoundHandle
		{
			/// <summary>
			/// Tracks one playing sound with its sheet (null for plain play commands) and its
			/// label, so the SoundStop commands can find it.
			/// </summary>
			public Samurai.Sound.cMbCriAtomSource Source;
			public string QueSheet;
			public string Label;
			
			/// <summary>
			/// AutoDestroy is switched off while tracked, so the source stays available for Stop
			/// and the IsPlayEnd check.
			/// </summary>
			public cSoundHandle( cMbCriAtomSource src, string que, string label )
			{
				if( src != null )
				{
					src.AutoDestroy = false;
				}
				Source = src;
				QueSheet = que;
				Label = label;
			}
			/// <summary>
			/// Re-enables AutoDestroy before stopping and drops the reference, so a second Stop
			/// does nothing.
			/// </summary>
			public void Stop()
			{
				if( Source != null )
				{
					Source.AutoDestroy = true;
					Source.StopImmediate();
					Source = null;
				}
			}
			/// <summary>
			/// Returns false once the sound has finished, handing the source back to AutoDestroy; a
			/// handle already stopped has a null Source and keeps returning true, so it stays
			/// listed until StopSound clears the list.
			/// </summary>
			public bool Update()
			{
				if( Source != null && Source.IsPlayEnd )
				{
					Source.AutoDestroy = true;
					Source = null;
					return false;
				}
				return true;
			}
			public bool Check( string que, string label )
			{
				return ( QueSheet == que && Label == label );
			}
			public bool Check( string label )
			{
				return ( Label == label );
			}
		}
		
		
		/// <summary>
		/// Stops every tracked sound and empties the list.
		/// </summary>
		private void StopSound()
		{
			foreach( cSoundHandle s in m_SoundHandleList )
			{
				s.Stop();
			}
			m_SoundHandleList.Clear();
		}
		
		/// <summary>
		/// Walks backwards so RemoveAt does not shift entries that are still to be checked.
		/// </summary>
		private void UpdateSound()
		{
			for( int a = m_SoundHandleList.Count - 1; a >= 0; a -- )
			{
				cSoundHandle s = (cSoundHandle)m_SoundHandleList[ a ];
				if( !s.Update() )
				{
					m_SoundHandleList.RemoveAt( a );
				}
			}
		}

		/// <summary>
		/// Requests a skip like the skip button does, without the arming check or event tracking;
		/// Execute ends after its current command.
		/// </summary>
		public void Skip()
		{
			m_Skip = true;
			if( m_Window != null && m_Window.IsShow )
			{
				m_Window.Skip( true );
			}
		}

		/// <summary>
		/// Any id not listed maps to white.
		/// </summary>
		private Color GetColor( eDemo2DColor id )
		{
			switch( id )
			{
				case eDemo2DColor.Black:	return Color.black;
				case eDemo2DColor.Red:	return Color.red;
				case eDemo2DColor.Green:	return Color.green;
				case eDemo2DColor.Yellow:	return Color.yellow;
				case eDemo2DColor.Blue:	return Color.blue;
				case eDemo2DColor.Magenta:	return Color.magenta;
				case eDemo2DColor.Cyan:	return Color.cyan;
			}
			return Color.white;
		}

		/// <summary>
		/// Null checks let it run when only some children were created, and each slot is cleared,
		/// so a second call does nothing.
		/// </summary>
		private void Destroy()
		{
			for( int a = 0; a < BGMax; a ++ )
			{
				if( m_BG[ a ] != null )
				{
					m_BG[ a ].Destroy( true );
					m_BG[ a ] = null;
				}
			}
			m_FrongBG = m_BackBG = null;

			for( int a = 0; a < ActorMax; a ++ )
			{
				if( m_Actor[ a ] != null )
				{
					m_Actor[ a ].Destroy( true );
					m_Actor[ a ] = null;
				}
			}

			for( int a = 0; a < PictureMax; a ++ )
			{
				if( m_Picture[ a ] != null )
				{
					m_Picture[ a ].Destroy( true );
					m_Picture[ a ] = null;
				}
			}
			
			if( m_Window != null )
			{
				m_Window.Destroy( true );
				m_Window = null;
			}

			if( m_Select != null )
			{
				m_Select.Destroy( true );
				m_Select = null;
			}
		}

		// ----------------------------------------------------------------------------------------

		private class cFadeParam
		{
			/// <summary>
			/// Enable is true while a fade is in progress; Current is the color the fade started
			/// from and is replaced only when a fade completes.
			/// </summary>
			public bool Enable;
			public UISprite Image;
			public GameObject Object;
			public Color Current;
			public Color Target;
			public float Count;
			public float Duration;
			/// <summary>
			/// The start color is transparent, so the first Start picks up the target's color.
			/// </summary>
			public cFadeParam()
			{
				Current.a = 0;
			}
			/// <summary>
			/// While the cover is invisible, its RGB is replaced by the target's, so the fade
			/// changes only alpha instead of blending through another color; from transparent to
			/// opaque white it goes straight from clear white to solid white. The cover object is
			/// activated before the fade begins.
			/// </summary>
			public void Start( Color col, float duration )
			{
				if( Current.a <= 0 )
				{
					Current.r = col.r; Current.g = col.g; Current.b = col.b;
				}
				Target = col;
				Count = 0;
				Duration = duration;
				Enable = true;
				Image.color = Current;
				CSTransform.SetSafeActive( Object, true );
			}
			/// <summary>
			/// Advances by frame time and lerps from Current to Target by Count / Duration; once
			/// Count passes Duration it snaps to Target, stores it as the new Current and hides the
			/// cover if it ended invisible. Returns true while still fading; with a duration of 0
			/// the first frame with a nonzero deltaTime completes it.
			/// </summary>
			public bool Update()
			{
				if( Enable )
				{
					Count += Time.deltaTime;
					if( Count > Duration )
					{
						Count = Duration;
						Current = Target;
						Image.color = Target;
						Enable = false;
						if( Target.a <= 0 )
						{
							CSTransform.SetSafeActive( Object, false );
						}
					}else{
						Image.color = Color.Lerp( Current, Target, Count / Duration );
					}
				}
				return Enable;
			}
		}
	}
} //end of namespace Samurai.App.Common
