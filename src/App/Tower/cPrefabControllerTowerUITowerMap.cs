/*
 * Builds and drives the scrollable tower floor map: floor items taken from a prefab, background
 * tiles long enough to cover them, a character marker, and a cursor that moves with the scroll.
 * Create fills both grids from the tower parameters, locks floors above the enterable one, and
 * hooks the centring callback that sets SelectIndex. Each frame, Update records whether the view
 * is dragging or springing and plays a sound whenever the centred floor changes. The other calls
 * swap the marker's atlas, fade the floor widgets, toggle touch input and centre the view on the
 * current floor.
 */
namespace Samurai.App.Tower
{
  using System.Collections.Generic;
  using UnityEngine;

  /// <summary>
  /// 忍！街用居城マップUI.
  /// </summary>
  public class cPrefabControllerTowerUITowerMap : aPrefabController
  {
    private UIGrid m_ItemGrid = null;
    private UIWidget m_Cursor = null;
    private UIScrollView m_ScrollView = null;
    private UIGrid m_BgGrid = null;
    private GameObject m_LoopBg = null;
    private UITexture m_KunoichiTexture = null;
    private UISprite m_Marker = null;
    private UIWidget m_MarkerWidget = null;
    private UIWidget m_FloorWidget = null;
    private UICenterOnChild m_CenterOnChild = null;
    private UISpriteAnimation m_MarkerAnimation = null;
    private BoxCollider m_ScrollCollider = null;
    /// <summary>
    /// Vertical offsets of the cursor and character texture from the scroll view, measured once in
    /// Awake and applied by UpdateCursorPosition.
    /// </summary>
    private float m_CursorSub = 0f;
    private float m_KunoichiSub = 0f;
    private int m_BackScrollY = 0;
    /// <summary>
    /// Centred-floor index from the previous Update; a different new index counts as a floor
    /// change.
    /// </summary>
    private int m_ScrollIndex = 0;
    private SpringPanel m_SpringPanel = null;
    /// <summary>床UI情報.</summary>
    private List<cMbTowerFloorInfo> m_FloorInfo = new List<cMbTowerFloorInfo>();
    private RenderTexture m_RenderTexture = null;
    private cUIAtlas m_Atlas = null;
    private Samurai.App.Common.eKunoichi m_KunoichiID;

    /// <summary>フェードの時間.</summary>
    private readonly float FadeTime = 0.15f;

    public cPrefabControllerTowerUITowerMap(aSceneController parentScene, RenderTexture rm) : base(parentScene)
    {
      m_RenderTexture = rm;
    }

    /// <summary>
    /// スクロール中フラグ.
    /// </summary>
    public bool IsMoveing
    {
      get;
      private set;
    }

    /// <summary>
    /// 中央要素のスクロールに合わせたインデックス.
    /// </summary>
    public int SelectIndex
    {
      get;
      private set;
    }

    /// <summary>移動中SE再生.</summary>
    public bool IsMoveSe { get; set; }

    public override void Awake()
    {
      // Find controllers.
      Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
      m_ItemGrid = indexer.getComponent<UIGrid>("ItemGrid");
      m_Cursor = indexer.getComponent<UIWidget>("Cursor");
      m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
      m_BgGrid = indexer.getComponent<UIGrid>("BgGrid");
      m_LoopBg = indexer.getGameObject("LoopBg");
      m_KunoichiTexture = indexer.getComponent<UITexture>("KunoichiTexture");
      m_Marker = indexer.getComponent<UISprite>("Marker");
      m_MarkerWidget = indexer.getComponent<UIWidget>("MarkerWidget");
      m_FloorWidget = indexer.getComponent<UIWidget>("FloorWidget");
      m_CenterOnChild = m_ItemGrid.GetComponent<UICenterOnChild>();
      m_MarkerAnimation = m_Marker.GetComponent<UISpriteAnimation>();

      m_CursorSub = m_Cursor.transform.localPosition.y - m_ScrollView.transform.localPosition.y;
      m_KunoichiSub = m_KunoichiTexture.transform.localPosition.y - m_ScrollView.transform.localPosition.y;

      m_ScrollView.AddAction(UpdateCursorPosition);

      // Floor 1 counts as selected until the centring callback reports another item.
      SelectIndex = 1;
      m_BackScrollY = (int)m_ScrollView.transform.localPosition.y;

      m_KunoichiTexture.mainTexture = m_RenderTexture;

      ShowInit();
    }


    public override void Start()
    {
      InitializeEnd();
    }

    public override void Update()
    {
      if(IsInitialize == false)
      {
        return;
      }

      if(IsPlaying)
      {
        return;
      }

      // A released view still counts as moving until its SpringPanel is disabled.
      IsMoveing = m_ScrollView.isDragging || IsMoveScrollSpring();

      m_BackScrollY = (int)m_ScrollView.transform.localPosition.y;
      // 中央にあるオブジェクトインデックスを算出.
      int itemHeight = (int)m_ItemGrid.cellHeight;
      // Integer maths with a half-cell bias: with cell height 100, a view y of 349 gives (349 +
      // 50) / 100 + 1 = 4, and 350 gives 5.
      int index = Mathf.Abs(m_BackScrollY + (itemHeight / 2))/itemHeight + 1;

      // The sound fires once per floor passed; SelectIndex changes only through the centre
      // callback.
      if(IsMoveSe && index != m_ScrollIndex)
      {
        SoundManager.PlaySE("se031");
      }
      // Stored every frame, even with the sound off, so turning IsMoveSe on does not replay it for
      // the floor already centred.
      m_ScrollIndex = index;
    }

    public void UpdateSelectIndex(GameObject target)
    {
      int hight = (int)m_ItemGrid.cellHeight;
      // The y position is truncated before dividing: with cell height 100, an item at y -300 gives
      // |-3| + 1 = 4.
      int index = Mathf.Abs((int)target.transform.localPosition.y / hight) + 1;
      SelectIndex = index;
    }

    public System.Collections.IEnumerator Create(Object mapItem)
    {
      // Items are made for i from 1 to FloorNum - 1, and those above EnterableFloor are locked.
      // Example: FloorNum 10 and EnterableFloor 3 give items 1 to 9, with 4 to 9 locked.
      int lockIndex = ParamManager.Tower.EnterableFloor + 1;

      for(int i = 1; i < ParamManager.TowerData.FloorNum; ++i)
      {
        GameObject item = GameObject.Instantiate(mapItem) as GameObject;
        m_ItemGrid.AddChild(item.transform);
        Vector3 localPos = item.transform.localPosition;
        item.transform.localPosition = localPos;
        Vector3 pos = localPos;
        pos.z = 0;
        item.transform.localPosition = pos;
        item.transform.localScale = Vector3.one;

        cMbTowerFloorInfo info = item.GetComponent<cMbTowerFloorInfo>();

        // Only items that carry cMbTowerFloorInfo are added to m_FloorInfo, which the marker and
        // centring code index into.
        if(info != null)
        {
          info.Initialize((i >= lockIndex), i, m_CenterOnChild);
          m_FloorInfo.Add(info);
        }
      }
      m_ItemGrid.Reposition();

      int maxFloor = ParamManager.TowerData.FloorNum - 1;
      int height = (int)(maxFloor * m_ItemGrid.cellHeight);
      // Two tiles beyond the truncated quotient. Example: 9 floors of height 100 span 900; with
      // 400-high tiles, 900 / 400 truncates to 2, so 4 tiles are made.
      int bgNum = (int)(height / m_BgGrid.cellHeight) + 2;

      for(int i = 0; i < bgNum; ++i)
      {
        GameObject item = GameObject.Instantiate(m_LoopBg) as GameObject;
        m_BgGrid.AddChild(item.transform);
        Vector3 localPos = item.transform.localPosition;
        item.transform.localPosition = localPos;
        Vector3 pos = localPos;
        pos.z = 0;
        item.transform.localPosition = pos;
        item.transform.localScale = Vector3.one;
      }
      m_BgGrid.Reposition();

      if(m_Marker != null)
      {
        Vector3 pos = m_Marker.transform.localPosition;
        // Moves the marker down one cell for each floor above the first, capped at the last
        // tracked floor; EnterableFloor 3 moves it two cells.
        pos.y -= Mathf.Min((ParamManager.Tower.EnterableFloor - 1), m_FloorInfo.Count - 1) * m_ItemGrid.cellHeight;
        m_Marker.transform.localPosition = pos;
      }

      // These widgets stay transparent until FadeFloor raises them.
      m_MarkerWidget.alpha = 0f;
      m_FloorWidget.alpha = 0f;
      m_Cursor.alpha = 0f;

      // Hooked once the items exist; from then on each centred item sets SelectIndex through
      // UpdateSelectIndex.
      m_CenterOnChild.onCenter = UpdateSelectIndex;

      yield break;
    }

    public void UpdateCursorPosition(UIScrollView view)
    {
      Vector3 pos = m_Cursor.transform.localPosition;
      // The stored offset minus the view's y: an offset of 100 with the view at y 240 puts the
      // cursor at -140.
      pos.y = m_CursorSub - view.transform.localPosition.y;
      m_Cursor.transform.localPosition = pos;

      pos = m_KunoichiTexture.transform.localPosition;
      pos.y = m_KunoichiSub - view.transform.localPosition.y;
      m_KunoichiTexture.transform.localPosition = pos;
    }

    /// <summary>
    /// ScrollViewがまだ動いているかを判定.
    /// </summary>
    /// <returns><c>true</c>, if move scroll spring was ised, <c>false</c> otherwise.</returns>
    private bool IsMoveScrollSpring()
    {
      // Looked up on first use and again on every call while absent; a missing or disabled
      // SpringPanel means no spring motion.
      if(m_SpringPanel == null)
      {
        m_SpringPanel = m_ScrollView.GetComponent<SpringPanel>();
      }

      return m_SpringPanel != null && m_SpringPanel.enabled;
    }

    /// <summary>
    /// くノ一（マーカー）を更新.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public System.Collections.IEnumerator UpdateMarkder(Common.eKunoichi id)
    {
      // Loads only when the character changes; repeat calls with the same id keep the current
      // atlas.
      if(id == m_KunoichiID)yield break;

      if(m_Atlas != null)
      {
        m_Atlas.Release();
      }
      m_KunoichiID = id;
      cResourceManager rm = ParentScene.ResourceManager;
      cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(
      cGameManager.GetInstance().ParamManager.getKunoichiData(id).MiniKunoichiPath);
      while(sync.IsLoading)
      {
        yield return null;
      }
      m_Atlas = sync.UIAtlas;
      // The loader is released once its atlas is taken; m_Atlas keeps the atlas until the next
      // change or OnDestroy.
      sync.Release();

      m_Marker.atlas = m_Atlas.UIAtlas;
      m_Marker.spriteName = "walk01";
      m_Marker.MakePixelPerfect();
      // Rebuilt after the atlas swap so the animation uses sprites from the new atlas.
      m_MarkerAnimation.RebuildSpriteList();
    }

    public override void OnDestroy()
    {
      if(m_Atlas != null)
      {
        m_Atlas.Release();
        m_Atlas = null;
      }
    }

    /// <summary>
    /// スクロールのタッチ入力を停止・開始.
    /// </summary>
    /// <param name="enable">If set to <c>true</c> enable.</param>
    public void SetScrollEnable(bool enable)
    {
      // Turns off both drag scrolling and each floor item's click handling.
      m_ScrollView.enabled = enable;
      foreach(var info in m_FloorInfo)
      {
        info.SetClickEnable(enable);
      }
    }

    /// <summary>
    /// くノ一の透明度を変える.
    /// </summary>
    /// <param name="alpha">Alpha.</param>
    public void SetKunoichiAlpha(float alpha)
    {
      m_Marker.alpha = alpha;
      m_KunoichiTexture.alpha = alpha;
    }


    public void ShowFloor()
    {
      // Started on the game manager and not awaited, so the fade keeps running after this returns.
      cGameManager.StartCoroutine(FadeFloor(1f));
    }

    public void HideFloor()
    {
      cGameManager.StartCoroutine(FadeFloor(0f));
    }

    public System.Collections.IEnumerator FadeFloor(float alpha)
    {
      float time = 0f;

      while(time < FadeTime)
      {
        time += Time.deltaTime;
        // Starts from the opposite end, not from the current alpha: for alpha 1 with FadeTime
        // 0.15, the widgets start near 0 and reach about 0.5 after 0.075 seconds.
        float val = Mathf.Lerp((1f-alpha), alpha, time / FadeTime);
        m_MarkerWidget.alpha = val;
        m_FloorWidget.alpha = val;
        m_Cursor.alpha = val;
        yield return null;
      }

      m_MarkerWidget.alpha = alpha;
      m_FloorWidget.alpha = alpha;
      m_Cursor.alpha = alpha;
    }

    /// <summary>
    /// マーカーの位置を更新.
    /// </summary>
    public void UpdateMarkerPosition()
    {
      // Same cap as in Create: EnterableFloor 3 centres index 2, the third floor item, and values
      // past the end centre the last item.
      int index = Mathf.Min((ParamManager.Tower.EnterableFloor - 1), m_FloorInfo.Count - 1);

      m_CenterOnChild.CenterOn(m_FloorInfo[index].transform);
    }
  }
}
