/*
 * Loads the casino facility screen and exposes its wall in/out tween: PlayWall runs it forward or
 * back, and IsPlayWall lets callers poll until it finishes. Awake finds the tween, so both need
 * Create to have completed.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using System;
namespace Samurai.App.Home
{
  /// <summary>
  /// 施設>カジノ画面.
  /// </summary>
  public class cPrefabControllerHomeUIFacilityCasino : aPrefabController
  {
    cMbUIControlIndexer m_Indexer;
    cMbUIInOutAnimationTween m_WallAnim; /// <see cref="壁在席状態・名札変化アニメーション"/>


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public cPrefabControllerHomeUIFacilityCasino( aSceneController parentScene )
      : base( parentScene )
    {
    }


    /// <summary>
    /// 初期処理.
    /// </summary>
    public IEnumerator Create()
    {
      cResourceManager rm = ParentScene.ResourceManager;
      cAssetBundle ab_ui = rm.Load( "UI/Home/UIFacilityCasino", false );

      while( ab_ui.IsLoading )
      {
        yield return null;
      }

      rm.InstantiatePrefabUI( ab_ui.Object, this, eLayer.UI );
      ab_ui.Unload( false );
    }




    /// <summary>
    /// 壁の再生.
    /// </summary>
    public void PlayWall( bool forward )
    {
      if( forward )
      {
        // Forward plays clip 0, otherwise clip 1; the other arguments are the same for both.
        m_WallAnim.Play( 0, null, false, true );
      }
      else
      {
        m_WallAnim.Play( 1, null, false, true );
      }
    }

    /// <summary>
    /// 名札の再生中判定.
    /// </summary>
    public bool IsPlayWall
    {
      get
      {
        return m_WallAnim.IsPlaying;
      }
    }

    public override void Awake()
    {
      m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
      // The tween must be registered as Wall in the prefab's indexer.
      m_WallAnim = m_Indexer.getComponent<cMbUIInOutAnimationTween>( "Wall" );

      ShowInit();
    }

    public override void Start()
    {
      InitializeEnd();
    }

    public override void Update()
    {
      if( !IsInitialize ) { return; }
      if( IsPlaying ) { return; }

    }
  }
}
