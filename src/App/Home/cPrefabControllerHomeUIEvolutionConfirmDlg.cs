/*
 * Drives the confirmation dialog shown before a samurai evolves. Create loads the prefab and five
 * material thumbnail slots, then checks level, owned materials and money, and puts the Yes button
 * in TapBuzzer mode with a warning when any check fails. Awake runs when the prefab is
 * instantiated and fills m_MaterialInfo, so Create waits a frame before using it. Execute shows
 * the dialog and polls the flags that Update sets from button and thumbnail presses. Tapping a
 * material opens a quest list, and picking a quest there also ends the dialog. Execute then hides
 * the dialog and releases the thumbnail atlases.
 */
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Home
{
  /// <summary>
  /// 進化確認ダイアログ.
  /// </summary>
  public class cPrefabControllerHomeUIEvolutionConfirmDlg : aPrefabController
  {
    cMbUIControlButton m_YesButton; /// <see cref="Yesボタン"/>
    cMbUIControlButton m_CancelButton; /// <see cref="Cancelボタン"/>
    /// <summary>
    /// Repositioned in Execute after Create has hidden the unused slots.
    /// </summary>
    private UIGrid m_Grid;
    UILabel m_NowMoney; /// <see cref="現在の所持金"/>
    UILabel m_UseMoney; /// <see cref="使用金"/>

    /// <summary>
    /// Filled with new entries in Awake; entry i ties prefab slot i to its thumbnail and required
    /// material id, with eSamurai.None marking an unused slot.
    /// </summary>
    private MaterialInfo[] m_MaterialInfo = new MaterialInfo[MaterialMax]; /// <see cref="素材情報"/>

    public bool IsEvolution { get; private set; } /// <see cref="進化するか"/>
    /// <summary>
    /// Stays 0 unless a quest is picked in the quest list; Execute treats a nonzero value as a
    /// selection and closes the dialog.
    /// </summary>
    public int QuestID { get; private set; } /// <see cref="クエストの固有ID"/>
    public int QuestStageID { get; private set; } /// <see cref="クエストの階層ID"/>
    public eQuestDifficulty Difficulty { get; private set; }  /// <see cref="難易度"/>

    UILabel m_Warning;
    UIWidget m_ButtonItem1;
    UIWidget m_ButtonItem2;

    bool IsYesButton; /// <see cref="Yesボタンが押されているか"/>
    bool IsCancelButton; /// <see cref="Cancelボタンが押されているか"/>
    eSamurai m_MaterialDetail; /// <see cref="素材の詳細情報画面がどれか"/>
    static readonly int MaterialMax = 5;
    /// <summary>
    /// Built the first time a material is tapped and kept for later taps in the same dialog;
    /// GetMaterialPlaces reads it.
    /// </summary>
    List<cFieldData> m_FieldData;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public cPrefabControllerHomeUIEvolutionConfirmDlg( aSceneController parentScene )
      : base( parentScene )
    {
    }

    /// <summary>
    /// 生成.
    /// </summary>
    public IEnumerator Create( cSamurai samurai, Action<cSamurai, cSamurai> applyStatus )
    {
      cPrefabControllerCommonSamuraiThumb[] thumbs = new cPrefabControllerCommonSamuraiThumb[MaterialMax];
      // All five thumbnails are created up front, whether or not every slot has a material, so
      // each slot has one to attach.
      yield return cGameManager.StartCoroutine( cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, thumbs, eLayer.UI_Over, .8f, true ) );

      m_MaterialDetail = eSamurai.None;

      cResourceManager rm = ParentScene.ResourceManager;
      cAssetBundle ab_ui = rm.Load( "UI/Home/UIEvolutionConfirmDlg", false );

      while( ab_ui.IsLoading )
      {
        yield return null;
      }

      rm.InstantiatePrefabUI( ab_ui.Object, this, eLayer.UI_Over );
      // 読み込み部分
      ab_ui.Unload( false );

      // Waits one frame so the prefab's Awake has run and the m_MaterialInfo entries exist before
      // the loop below fills them.
      yield return null; //awake-start

      for( int i = 0; i < MaterialMax; i++ )
      {
        MaterialInfo info = m_MaterialInfo[i];
        // Slot i takes the i-th rarity-up material id from the samurai's data; its thumbnail is
        // reparented under the slot root and centred there.
        info.id = samurai.Data.RarityUpFeedId[i];
        info.thumb = thumbs[i];
        info.thumb.setRootObject( info.thumbRoot );
        info.thumb.Object.transform.localPosition = Vector3.zero;
        AddChildPrefabController( info.thumb );
      }

      // Only a samurai at or above PrivateRearLevelMax gets an evolved preview passed to
      // applyStatus; a lower level skips it and gets the level warning below.
      if( samurai.Level >= samurai.PrivateRearLevelMax )
      {
        applyStatus( samurai, samurai.createEvolution() );
      }

      cPlayer player = ParamManager.Player;
      int money = player.Money;
      cSynthUtil util = new cSynthUtil( ParamManager );
      int use_money = util.getRareUpCost( samurai );
      // Money shows red when it is below the rarity-up cost and white otherwise; the trailing [-]
      // closes the colour tag.
      bool isNoMoney = money < use_money;
      m_NowMoney.text = string.Format( "{0}{1}[-]", isNoMoney ? "[FF0000]" : "[FFFFFF]", money );
      m_UseMoney.text = use_money.ToString();

      ArrayList corList = new ArrayList();//thumb読み込み叩き込み
      foreach( MaterialInfo info in m_MaterialInfo )
      {
        if( info.id == eSamurai.None )
        {
          continue;
        }
        cSamuraiData data = ParamManager.getSamuraiData( info.id );
        cSamurai material = new cSamurai( data, 0 );
        info.thumb.setSamurai( material, eSamuraiThumbType.Simple );
        // Atlas loads for all filled slots are pooled and run together, so the wait lasts as long
        // as the slowest load, not the sum of all.
        cCoroutine.Pool( info.thumb.loadAtlas(), corList );
      }

      while( cCoroutine.Run( corList ) )
      {
        yield return null;
      }

      //確認を何度もできるようにディクショナリで保持
      Dictionary<eSamurai, int> samurai_count = new Dictionary<eSamurai, int>();
      // The owned count is read once per distinct id, so slots needing the same id share one
      // budget in the next pass.
      foreach( MaterialInfo info in m_MaterialInfo )
      {
        if( info.id == eSamurai.None )
        {
          continue;
        }
        if( samurai_count.ContainsKey( info.id ) )
        {
          continue;
        }
        int count = player.getSamuraiCount( info.id );
        samurai_count.Add( info.id, count );
      }

      bool isNoMaterial = false;
      foreach( MaterialInfo info in m_MaterialInfo )
      {
        if( info.id == eSamurai.None )
        {
          CSTransform.SetSafeActive( info.thumbRoot.transform.parent.gameObject, false );
          continue;
        }
        // Each slot consumes one from its id's count. Example: two slots need one id and one is
        // owned; the first goes 1→0 and stays enabled, the second goes 0→-1, is grayed out and
        // sets isNoMaterial.
        if( --samurai_count[info.id] < 0 )
        {
          isNoMaterial = true;
          info.thumb.setButtonMode( eBtnInputMode.Grayout );
        }
        else
        {
          info.thumb.setButtonMode( eBtnInputMode.Enable );
        }
      }

      foreach( MaterialInfo info in m_MaterialInfo )
      {
        if( info.id == eSamurai.None ) { continue; }
        int count = player.getSamuraiCount( info.id );
        // Colour comes from the count left after every slot has consumed, so all slots of a short
        // id show red even where one was enabled; the number shown is the raw owned count.
        info.label.text = string.Format( Text.Get( "UnitGrowthDetailEvolutionMaterialValue" ), samurai_count[info.id] >= 0 ? "000000" : "FF0000", count );
      }

      // Only one warning shows, in this order: level too low, then material short, then money
      // short; with none of these the label is hidden.
      if( samurai.Level < samurai.PrivateRearLevelMax )
      {
        m_Warning.text = string.Format( Text.Get( "UnitGrowthDetailEvolutionWarning" ), samurai.PrivateRearLevelMax );
      }
      else if( isNoMaterial )
      {
        m_Warning.text = Text.Get( "UnitGrowthDetailEvolutionWarning2" );
      }
      else if( isNoMoney )
      {
        m_Warning.text = Text.Get( "UnitGrowthDetailEvolutionWarning3" );
      }
      else
      {
        CSTransform.SetSafeActive( m_Warning.gameObject, false );
      }

      // While any warning stays visible, Yes gets TapBuzzer mode and both button items turn gray;
      // otherwise Yes is enabled.
      if( m_Warning.gameObject.activeSelf )
      {
        m_YesButton.Mode = eBtnInputMode.TapBuzzer;
        m_ButtonItem1.color = Color.gray;
        m_ButtonItem2.color = Color.gray;
      }
      else
      {
        m_YesButton.Mode = eBtnInputMode.Enable;
      }
    }

    /// <summary>
    /// 実行.
    /// </summary>
    public IEnumerator Execute()
    {
      // The grid is repositioned after Show so the slots hidden in Create leave no gaps.
      Show();
      m_Grid.Reposition();

      // Update returns early while IsPlaying, so presses are not read until the show animation
      // ends.
      while( IsPlaying )
      {
        yield return null;
      }

      SoundManager.PlaySE( "se009", false );

      //ボタン待ち受け
      while( true )
      {
        if( IsYesButton )
        {
          IsEvolution = true;
          break;
        }

        if( IsCancelButton )
        {
          IsEvolution = false;
          break;
        }

        // Week quests' field data is loaded only on the first material tap and reused afterwards.
        if( m_MaterialDetail != eSamurai.None )
        {
          if( m_FieldData == null )
          {
            m_FieldData = new List<cFieldData>();
            ArrayList corList = new ArrayList();
            cQuestInfomation[] quests = ParamManager.QuestTable.getWeekQuest();
            foreach( cQuestInfomation quest in quests )
            {
              cFieldData data = new cFieldData();
              cCoroutine.Pool( cGameManager.GetInstance().ParamManager.loadFieldData( data, quest.ID ), corList );
              m_FieldData.Add( data );
            }

            // The pooled loads are run, passing 50, once per frame until all finish.
            while( cCoroutine.Run( corList, 50 ) )
            {
              yield return null;
            }

          }
          cPrefabControllerHomeUIPartsQuestListDialog dialog = new cPrefabControllerHomeUIPartsQuestListDialog( ParentScene );
          yield return dialog.Create( new cItem( eItemCategory.Samurai, (uint)m_MaterialDetail ) );
          yield return dialog.Execute();
          QuestID = dialog.QuestID;
          QuestStageID = dialog.QuestStageID;
          Difficulty = dialog.Difficulty;
          dialog.Destroy( true );
          m_MaterialDetail = eSamurai.None;
          // A quest choice ends the dialog without changing IsEvolution; a zero QuestID means the
          // list closed with no choice, so waiting resumes.
          if( QuestID != 0 )
          {
            break;
          }
        }

        yield return null;
      }
      Hide();

      while( IsPlaying )
      {
        yield return null;
      }

      // Atlases are released only after the hide animation ends.
      yield return cGameManager.StartCoroutine( releaseAtlas() );
    }

    /// <summary>
    /// パラメータ表示.
    /// </summary>
    /// <param name="label">表示ラベル</param>
    /// <param name="diff">差分</param>
    private void setupParamLabel( UILabel label, int diff, bool reverse = false )
    {
      // reverse flips only the sign used to pick visibility and up/down styling, while the format
      // and printed value follow diff. Example: diff 3 with reverse true gives d -3, so down
      // styling with the StatusUp format showing 3.
      int d = reverse ? diff * -1 : diff;
      string format = diff <= 0 ? Text.Get( "RankUpConfirmDlgStatusDown" ) : Text.Get( "RankUpConfirmDlgStatusUp" );//下がったら"-○"
      if( d > 0 )//増加
      {
        CSTransform.SetSafeActive( label.gameObject, true );
        Utility.setupLabel_ParamUp( label );
        label.text = string.Format( format, diff );
      }
      else if( d < 0 )//現象
      {
        CSTransform.SetSafeActive( label.gameObject, true );
        Utility.setupLabel_ParamDown( label );
        label.text = string.Format( format, diff );
      }
      else//変化なし
      {
        // A zero change hides the label instead of showing 0.
        CSTransform.SetSafeActive( label.gameObject, false );
      }
    }

    /// <summary>
    /// アトラスを解放.
    /// </summary>
    public IEnumerator releaseAtlas()
    {
      ArrayList corList = new ArrayList();
      foreach( MaterialInfo info in m_MaterialInfo )
      {
        // Nulling thumb makes a repeat call skip the slot, and Update then ignores it too.
        if( info.thumb != null )
        {
          cCoroutine.Pool( info.thumb.releaseAtlas(), corList );
          info.thumb = null;
        }
      }

      while( cCoroutine.Run( corList ) )
      {
        yield return null;
      }
    }

    public override void Awake()
    {
      // Every lookup depends on names in the prefab's indexer; slot i uses ThumbRoot plus i and
      // LabelMaterial plus i.
      cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
      m_YesButton = indexer.getComponent<cMbUIControlButton>( "YesButton" );
      m_CancelButton = indexer.getComponent<cMbUIControlButton>( "CancelButton" );
      m_Grid = indexer.getComponent<UIGrid>( "Grid" );

      for( int i = 0; i < MaterialMax; i++ )
      {
        m_MaterialInfo[i] = new MaterialInfo();
        MaterialInfo info = m_MaterialInfo[i];
        info.thumbRoot = indexer.getGameObject( "ThumbRoot" + i );
        info.label = indexer.getComponent<UILabel>( "LabelMaterial" + i );
      }
      m_NowMoney = indexer.getComponent<UILabel>( "NowMoney" );
      m_UseMoney = indexer.getComponent<UILabel>( "UseMoney" );
      m_Warning = indexer.getComponent<UILabel>( "Warning" );
      m_ButtonItem1 = indexer.getComponent<UIWidget>( "ButtonItem1" );
      m_ButtonItem2 = indexer.getComponent<UIWidget>( "ButtonItem2" );

      ShowInit();
    }

    public override void Start()
    {
      InitializeEnd();
    }

    public override void Update()
    {
      // During init or an animation the flags are not refreshed and keep their last values.
      if( !IsInitialize ) { return; }
      if( IsPlaying ) { return; }

      IsYesButton = m_YesButton.State == eBtnState.Release; ;
      // The back button counts as Cancel.
      IsCancelButton = m_CancelButton.State == eBtnState.Release || BackButton; ;

      // The first pressed thumbnail in slot order wins; m_MaterialDetail is not cleared here, only
      // by Execute after its quest list closes.
      foreach( MaterialInfo info in m_MaterialInfo )
      {
        if( info.thumb != null && info.thumb.Press )
        {
          m_MaterialDetail = info.id;
          break;
        }
      }
    }

    private string[] GetMaterialPlaces()
    {
      // Needs m_FieldData loaded and m_MaterialDetail set; it keeps each field whose treasure list
      // holds the selected material and formats its quest as story title then title.
      return m_FieldData.Where( v => v.TreasureList.GetIndex( new cItem( eItemCategory.Samurai, (uint)m_MaterialDetail ) ) >= 0 )
        .Select( v => 
        {
          var quest = ParamManager.QuestTable.get( v.ID );
          return string.Format( "{0} {1}", quest.StoryTitle, quest.Title );
        } ).ToArray();
    }

    /// <summary>
    /// Being a class, the local copies taken in Create's loops write straight through to the array
    /// entries.
    /// </summary>
    private class MaterialInfo
    {
      public GameObject thumbRoot;
      public cPrefabControllerCommonSamuraiThumb thumb;
      public UILabel label;
      public eSamurai id;
    }
  }
}
