/*
 * Recycles a fixed pool of item objects over a longer list of parameters, so a scrolling grid only
 * binds the rows near its parent panel. CreateItems clones m_BaseItem into the pool. Each frame,
 * driven by Update or the CoroutineMode loop, updateGridItems works out which parameter indices
 * fall within the panel's vertical range. It clears items whose parameter has left that range,
 * hands free items to newly visible parameters through ChangeParam, and places each one by its
 * index. A ParamIndex of -1 marks an item as free.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CSTransform = Samurai.CSTransform;

/// <summary>
/// Virtual grid.
/// Coroutineバージョン
/// </summary>
[AddComponentMenu("Samurai/UI/VirtualGrid")]
public class cMbUIVirtualGrid : MonoBehaviour
{
	/// <summary>
	/// Measured in world units; it is added above and subtracted below the visible range so that
	/// rows just outside are bound before they scroll into view.
	/// </summary>
	private const float EnableBuffer = 0.1f;	// この分はみ出しても次のオブジェクトの準備をする

	[SerializeField] private int                  m_GridX = 136;       // X方向グリッドサイズ
	[SerializeField] private int                  m_GridY = 136;       // Y方向グリッドサイズ
	/// <summary>
	/// Items per row; values of zero or less are raised to 1 before anything is divided by it.
	/// </summary>
	[SerializeField] private int                  m_Column = 6;        // 一箇所で表示する個数
	/// <summary>
	/// This is the pool size, not the number of parameters; visible parameters beyond the free
	/// items stay unbound until an item frees up.
	/// </summary>
	[SerializeField] private int                  m_GridItemMax = 54;  // オブジェクトの個数
	[SerializeField] private cMbUIVirtualGridItem m_BaseItem;          // 表示オブジェクト
	[SerializeField] private UIPanel              m_ParentPanel;       // 親パネル

	private ArrayList                      m_Param = new ArrayList();                              // アイテムパラメータ
	private List<cMbUIVirtualGridItem>     m_GridItems = new List<cMbUIVirtualGridItem>();         // オブジェクトリスト
	/// <summary>
	/// For each parameter index, the pool index of the item showing it, or -1; rebuilt at the start
	/// of every updateGridItems pass.
	/// </summary>
	private List<int>                      m_UsingIndexList = new List<int>();                     // 外側から使うときに使用
	/// <summary>
	/// Pool indices of items that are free to take a new parameter in the current pass.
	/// </summary>
	private List<int>                      m_UsableGridItemIndexList = new List<int>();            // 外側から使うときに使用
	/// <summary>
	/// Parameter indices that should be visible but have no item yet, kept in ascending order.
	/// </summary>
	private List<int>                      m_ShowParamIndexList = new List<int>();                 // 外側から使うときに使用
	
	public int GridItemMax { get { return m_GridItemMax; } }
	public UIPanel ParentPanel { set { m_ParentPanel = value; } }

	//------------------------------------------------------------
	// ここからはグリッドサイズを変更したい時だけ使用
	//------------------------------------------------------------
	/// <summary>
	/// グリッドX座標
	/// </summary>
	public int cellWidth
	{
		get{ return m_GridX; }
		set{ m_GridX = value; }
	}
	
	/// <summary>
	/// グリッドY座標
	/// </summary>
	public int cellHeight
	{
		get{ return m_GridY; }
		set{ m_GridY = value; }
	}
	
	//------------------------------------------------------------
	// アイテム生成と破棄
	//------------------------------------------------------------
	/// <summary>
	/// アイテム生成。
	/// </summary>
	/// <returns>The items.</returns>
	/// <param name="num">Number.</param>
	public int CreateItems(int num = 0)
	{
		// The pool can be built only while it is empty; on a non-empty pool 0 is returned, so
		// DestroyItems must run before a rebuild.
		if(this.GridItemCount > 0){
		// アイテムが一つでもあったら使用不可
			return 0;
		}
		
		// A positive num replaces m_GridItemMax, so later calls without an argument create that
		// many items.
		if(num > 0){
		// アイテムの個数は再度修正する可能性あり
			m_GridItemMax = num;
		}
		int count = 0;
		for(int i = 0; i < m_GridItemMax; i++){
			// Clones are activated explicitly, because the base item itself is deactivated once
			// the pool has been built.
			cMbUIVirtualGridItem instance = MonoBehaviour.Instantiate(m_BaseItem) as cMbUIVirtualGridItem;
			if(instance != null){
				CSTransform.SetSafeActive(instance.gameObject, true);
				this.AddItem(instance);
				count++;
			}
		}
		
		// 非表示にしておく
		CSTransform.SetSafeActive(m_BaseItem.gameObject, false);
		
		return count;
	}
	
	
	/// <summary>
	/// アイテム破棄。
	/// </summary>
	public void DestroyItems()
	{
		for(int i = 0; i < m_GridItems.Count; i++){
			MonoBehaviour.Destroy(m_GridItems[i].gameObject);
		}
		m_GridItems.Clear();
	}
	
	
	/// <summary>
	/// アイテム数を取得.
	/// </summary>
	public int GridItemCount
	{
		get{ return m_GridItems.Count; }
	}

	
	/// <summary>
	/// アイテムを取得.
	/// </summary>
	/// <returns>The grid item.</returns>
	/// <param name="index">Index.</param>
	public GameObject GetGridItem(int index)
	{
		if(0 <= index && index < m_GridItems.Count){
			return m_GridItems[index].gameObject;
		}else{
			return null;
		}
	}
	
	
	/// <summary>
	/// 全アイテムを取得.
	/// </summary>
	public List<cMbUIVirtualGridItem> GetGridItems()
	{
		return m_GridItems;
	}
	
	/// <summary>
	/// パラメータの番号からアイテムを取得
	/// </summary>
	public cMbUIVirtualGridItem FindGridItemFrom(int paramIndex)
	{
		// Passing -1 returns the first unassigned item, since free items carry that index.
		int findIndex = m_GridItems.FindIndex(x => x.ParamIndex == paramIndex);
		return findIndex >= 0 ? m_GridItems[findIndex] : null;
	}
	
	//------------------------------------------------------------
	// パラメータ用
	//------------------------------------------------------------
	/// <summary>
	/// パラメータ（arrayList）をセットする
	/// </summary>
	public void SetParam(ArrayList param) 
	{
		// The list is kept by reference; Refresh then reruns each item's callbacks at once instead
		// of waiting for the next frame.
		m_Param = param;
		Refresh ();
	}
	
	public ArrayList Param { get { return m_Param; } }
	public int ParamCount { get { return m_Param == null ? 0 : m_Param.Count; } }
	
	//------------------------------------------------------------
	// 追加＆削除
	//------------------------------------------------------------
	/// <summary>
	/// アイテム追加(GameObject)
	/// </summary>
	public void AddItem(GameObject item) 
	{
		AddItem(item.GetComponent<cMbUIVirtualGridItem>());
	}
	
	/// <summary>
	/// アイテム追加
	/// </summary>
	public void AddItem(cMbUIVirtualGridItem item) 
	{
		if( item != null ) {
			m_GridItems.Add (item);
			var go = item.gameObject;
			var tfm = go.transform;
			// Reparenting keeps the world position, after which local position and scale are
			// reset, and Clear marks the item free for the next binding pass.
			CSTransform.SetParent(go, this.gameObject, true);
			tfm.localPosition = Vector3.zero;	// Prefabを生成した側で設定して下さい。
			tfm.localScale = Vector3.one;
			item.Clear();
		}
	}
	
	/// <summary>
	/// アイテム削除(GameObject)
	/// </summary>
	public void RemoveItem(GameObject item)
	{
		RemoveItem (item.GetComponent<cMbUIVirtualGridItem>());
	}
	
	/// <summary>
	/// アイテム削除
	/// </summary>
	public void RemoveItem(cMbUIVirtualGridItem item)
	{
		if( item != null ) {
			m_GridItems.Remove (item);
			var go = item.gameObject;
			// Removed items are hidden and detached but not destroyed.
			CSTransform.SetSafeActive(go, false);
			go.transform.parent = null;
		}
	}

	//------------------------------------------------------------
	// コルーチンで動かす場合はこっち
	//------------------------------------------------------------
	private bool m_RqEndCoroutine = false;
	private bool m_CoroutineMode = false;

	/// <summary>
	/// 通常処理
	/// </summary>
	public void Update()
	{
		// While CoroutineMode is running it does the per-frame work, so Update skips here to avoid
		// a second pass in the same frame.
		if(m_CoroutineMode){
			return;
		}
		this.updateGridItems();
		if(m_RqRefresh){
			this.Refresh();
		}
	}
	
	/// <summary>
	/// コルーチン対応.
	/// </summary>
	public IEnumerator CoroutineMode()
	{
		m_CoroutineMode = true;
		// Runs once per frame until CoroutineModeEnd sets the request flag; both flags are reset
		// on exit so the mode can be started again.
		while (!m_RqEndCoroutine) {
			this.updateGridItems();
			if(m_RqRefresh){
				this.Refresh();
			}
			yield return null; // 1フレーム待ってからやり直し
		}
		m_CoroutineMode = false;
		m_RqEndCoroutine = false;
	}
	
	
	/// <summary>
	/// コルーチン止める。
	/// </summary>
	public void CoroutineModeEnd()
	{
		m_RqEndCoroutine = true;
	}
	
	/// <summary>
	/// Window Grid Updateです。    
	/// </summary>
	private void updateGridItems()
	{	
		int itemCount = m_GridItems.Count;
		int paramCount = m_Param.Count;
		// With an empty pool or an empty parameter list, nothing is moved or cleared.
		if(itemCount <= 0 || paramCount <= 0){
			return;
		}
		
		// 表示範囲を計算
		Transform parTransform = this.transform;
		float parPosY = parTransform.position.y;
		float parScaleY = parTransform.lossyScale.y;
		float itemCornerLocalY_top = 0f;
		float itemCornerLocalY_bottom = 0f;
		UIWidget widget = null;
		// Row bounds come from the template item's widget if one is set, otherwise from the first
		// pooled item; they are corner offsets taken from the widget's own position and scaled by
		// its lossy Y scale.
		if(m_BaseItem != null){
			widget = m_BaseItem.Widget;
		}else{
			widget = m_GridItems[0].Widget;
		}
		
		if(widget != null){
			float posY = widget.transform.position.y;
			Transform itemTrasform = widget.transform;
			float itempPosY = itemTrasform.position.y - posY;
			float itemScaleY = itemTrasform.lossyScale.y;
			itemCornerLocalY_top    = (itempPosY + widget.localCorners[2].y * itemScaleY);
			itemCornerLocalY_bottom = (itempPosY + widget.localCorners[0].y * itemScaleY);
		}
		
		// Without a parent panel the range is the fixed band from -1 to 1 in world Y; with a panel
		// it spans the panel's bottom and top corners in world space.
		float activeRangeMax = 1f,activeRangeMin = -1f;
		if(m_ParentPanel != null){
			Transform transPanel = m_ParentPanel.transform;
			float scaleY = transPanel.lossyScale.y;
			float posYPanel = transPanel.position.y ;
			activeRangeMax = posYPanel + (m_ParentPanel.localCorners[2].y) * scaleY;
			activeRangeMin = posYPanel + (m_ParentPanel.localCorners[0].y) * scaleY;
		}
		activeRangeMax += EnableBuffer;
		activeRangeMin -= EnableBuffer;

		// 1行辺り何個表示するか
		if(m_Column <= 0){
			m_Column = 1;
		}
		// 今利用しているやつは無反応
		m_UsingIndexList.Clear();
		m_UsableGridItemIndexList.Clear();
		for(int i = 0; i < m_Param.Count; i++){
			m_UsingIndexList.Add(-1);
		}
		// Sorts the pool: an item with an in-range index claims that parameter, and a second item
		// with the same index is cleared and becomes free on the next pass; items whose index is
		// past the end of a shrunken list, or -1, are freed now.
		for(int i = 0; i < m_GridItems.Count; i++){
			int itemIndex = m_GridItems[i].ParamIndex;
			if (0 <= itemIndex && itemIndex < m_UsingIndexList.Count) {
				if (m_UsingIndexList[itemIndex] >= 0) {
					Debug.Log ("warning: cMbUIVirtualGrid.");
					m_GridItems [i].Clear ();
				} else {
					m_UsingIndexList [itemIndex] = i;
				}
			} else if (itemIndex >= m_UsingIndexList.Count) {
				m_GridItems [i].Clear ();
				m_UsableGridItemIndexList.Add (i);
			} else {
				m_UsableGridItemIndexList.Add (i);
			}
		}

		// もう一度全部見て、落とすか確定するか
		m_ShowParamIndexList.Clear();
		for(int i = 0; i < m_Param.Count; i++){
			// The row offset uses integer division: with 6 columns and a cell height of 136, index
			// 13 falls in row 2, giving -272 before scaling by the grid's lossy Y scale.
			float height = -(i / m_Column) * m_GridY;
			bool isShow;
			// 最初と最後は全表示
			if (i == 0 || i == m_Param.Count - 1) {
				isShow = true;
			} else {
				float checkPosY_top = parPosY + itemCornerLocalY_top    + height * parScaleY;
				float checkPosY_bottom = parPosY + itemCornerLocalY_bottom + height * parScaleY;
				// Overlap test: the item's top must be above the bottom of the range and its
				// bottom below the top of the range, so a partly visible row counts as shown.
				isShow = (activeRangeMin <= checkPosY_top && checkPosY_bottom <= activeRangeMax);
			}
			
			int usingIndex = m_UsingIndexList[i];

			// Visible parameters that already have an item are left alone; only unbound ones are
			// queued, and bound ones that have left the range give up their item.
			if (isShow && usingIndex < 0) {
				m_ShowParamIndexList.Add (i);
			} else if (!isShow && 0 <= usingIndex && usingIndex < m_GridItems.Count) {
				m_GridItems [usingIndex].Clear ();
				m_UsableGridItemIndexList.Add (usingIndex);
			}
		}
		
		// オブジェクトに割り当てていく
		for(int i = 0; i < m_UsableGridItemIndexList.Count; i++){
			if(m_ShowParamIndexList.Count <= 0){
				break;
			}
			int showParamNum = m_ShowParamIndexList[0];
			m_ShowParamIndexList.RemoveAt(0);
			int itemIndex = m_UsableGridItemIndexList[i];
			m_GridItems[itemIndex].ChangeParam(m_Param, showParamNum);
			this.resetPositionOne(itemIndex);
		}
	}
	
	/// <summary>
	/// 強制アップデート.
	/// </summary>
	public void ForceUpdate()
	{
		// Runs the same binding pass outside the frame loop; it does not serve a pending refresh
		// request.
		this.updateGridItems();
	}
	
	//------------------------------------------------------------
	// 更新ないなら手動で
	//------------------------------------------------------------
	/// <summary>
	/// 更新
	/// </summary>
	private bool m_RqRefresh = false;
	public void Refresh()
	{
		// Reruns each item's callbacks for its current parameter; items whose index is outside
		// their list's range clear themselves.
		for(int i = 0; i < m_GridItems.Count; i++){
			m_GridItems[i].Refresh();
		}
		m_RqRefresh = false;
	}
	
	//------------------------------------------------------------
	// 全破棄
	//------------------------------------------------------------
	/// <summary>
	/// アイテムクリア
	/// </summary>
	public void Clear()
	{
		// Frees every item without hiding it, so the next binding pass assigns parameters again.
		for(int i = 0; i < m_GridItems.Count; i++){
			m_GridItems[i].Clear();
		}
	}
	
	//------------------------------------------------------------
	// ポジション調整
	//------------------------------------------------------------
	/// <summary>
	/// リセットポジション
	/// </summary>
	public void ResetPosition()
	{
		for(int i = 0; i < m_GridItems.Count; i++){
			this.resetPositionOne(i);
		}
	}

	/// <summary>
	/// アイテム一つのリセットポジション。
	/// </summary>
	/// <param name="itemIndex">Item index.</param>
	private void resetPositionOne(int itemIndex)
	{
		if(itemIndex < 0 || m_GridItems.Count <= itemIndex){
			return;
		}

		cMbUIVirtualGridItem gridItem = m_GridItems[itemIndex];
		int paramIndex = gridItem.ParamIndex;
		// The position comes from the parameter index, not the pool slot: index 8 with 6 columns
		// and 136-unit cells lands at (272, -136).
		float x = (float)(paramIndex % m_Column) * m_GridX;
		float y = -(float)(paramIndex / m_Column) * m_GridY;
		gridItem.transform.localPosition = (Vector2)new Vector2(x, y);
	}
	
	
	// テスト用
	[ContextMenu("Gridテスト")]
	public void RepositionTest()
	{
		if(m_Column <= 0){
			m_Column = 1;
		}
		Transform t = this.transform;
		int n = 0;
		// Only active children take a slot, so inactive ones leave no gap in the layout.
		for(int i = 0; i < t.childCount; i++) {
			float x = (float)(n % m_Column) * m_GridX;
			float y = -(float)(n / m_Column) * m_GridY;

			Transform child = t.GetChild (i);
			if(child.gameObject.activeSelf){
				child.localPosition = (Vector2)new Vector2(x, y);
				n++;
			}
		}
	}

}
