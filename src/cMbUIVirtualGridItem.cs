/*
 * Holds one pooled grid cell's binding to an entry in a shared parameter list and forwards binding
 * changes to callbacks set by the caller. ChangeParam binds a new index, Refresh redraws the
 * current one, and Clear unbinds it. The grid reads ParamIndex to tell bound cells from free ones.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Virtual grid item.
/// アイテムに割り振られるやつ
/// </summary>
[AddComponentMenu("Samurai/UI/VirtualGridItem")]
public class cMbUIVirtualGridItem : MonoBehaviour
{
	public delegate void CallBackOnChange(ArrayList param, int index);
	public delegate void CallBackOnClear();
	public delegate void CallBackOnRefresh(ArrayList param, int index);

	/// <summary>
	/// Its corners give the row height used by the grid's visibility test.
	/// </summary>
	[SerializeField] private UIWidget m_ScrollControlWidget;
	
	private cMbUIVirtualGrid           m_ParentGrid;			// 親Grid
	private ArrayList                  m_Param;					// 表示用パラメータ
	/// <summary>
	/// Unbinding always writes -1 here; the grid treats any negative value as free.
	/// </summary>
	private int                        m_ParamIndex = -1;	// 負はエラーだから表示外
	private CallBackOnChange		   m_OnChangeParam;			// パラメータ変更コールバック
	private CallBackOnClear			   m_OnClear;				// クリアコールバック
	private CallBackOnRefresh		   m_OnRefresh;				// 更新コールバック（拡張された場合に使う、パラメータ変更で代用できない場合）

	public UIWidget Widget {get{return m_ScrollControlWidget;} set{m_ScrollControlWidget = value;}}
	public cMbUIVirtualGrid ParentGrid { get { return m_ParentGrid; } set { m_ParentGrid = value; } }
	public ArrayList Param { get { return m_Param; } }
	public int ParamIndex { get { return m_ParamIndex; } }
	public CallBackOnChange OnChangeParam { get { return m_OnChangeParam; } set { m_OnChangeParam = value; } }
	public CallBackOnClear OnClear { get { return m_OnClear; } set { m_OnClear = value; } }
	public CallBackOnRefresh OnRefresh { get { return m_OnRefresh; } set { m_OnRefresh = value; } }
	
	
	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// パラメータを変更する。
	/// </summary>
	public void ChangeParam(ArrayList param, int index)
	{
		m_Param = param;
		m_ParamIndex = index;
		// Without an OnChangeParam callback, or with an index outside the list, the item is
		// cleared instead, so its ParamIndex returns to -1 and the grid sees it as free.
		if(m_OnChangeParam != null && 0 <= index && index < param.Count ) {
			m_OnChangeParam(m_Param, m_ParamIndex);
		}else{
			this.Clear();
		}
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	public void Refresh()
	{
		if( m_Param == null ) {
			return;
		}
		if( 0 <= m_ParamIndex && m_ParamIndex < m_Param.Count ) {
			// OnRefresh takes priority; when only OnChangeParam is set, it is called again with
			// the same arguments.
			if( m_OnRefresh != null ) {
				m_OnRefresh(m_Param, m_ParamIndex);
			}else if( m_OnChangeParam != null ) {
				m_OnChangeParam(m_Param, m_ParamIndex);
			}
		}else{
			this.Clear();
		}
	}
	
	/// <summary>
	/// クリア。
	/// </summary>
	public void Clear()
	{
		// The index is reset before OnClear runs, so the callback already sees the item as free.
		m_ParamIndex = -1;
		if(m_OnClear != null){
			m_OnClear();
		}
	}
}
