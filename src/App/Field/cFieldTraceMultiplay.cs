/*
 * Finds a route across the field grid between two cells and exposes only the first step of it. The
 * public Search resets three fixed pools of 64 nodes (bank, open, closed) and seeds the open list
 * with the start cell. It then expands cells in the four directions of m_Direct, asking the
 * controller's checkPlayerMove whether each neighbour can be entered. When the goal comes off the
 * open list, it follows parent links back to the start and stores the cell just after the start in
 * Next. The pools cap one search at 64 nodes, so a route that needs more ends with no result.
 */
using UnityEngine;

/// <summary>
/// マルチ用フィールド追跡
/// </summary>

namespace Samurai.App.Field
{
	public class cFieldTraceMultiplay
	{
		/// <summary>
		/// Upper bound on nodes per search; the bank, open and closed arrays all have this length.
		/// </summary>
		private const int NodeMax = 64;
		private const int DirMax = 4;
		
		private aFieldController m_Controller;
		
		private cNode[] m_BankBuf = new cNode[NodeMax];
		private int m_BankPtr;
		private cNode[] m_OpenBuf = new cNode[NodeMax];
		private int m_OpenPtr;
		private cNode[] m_CloseBuf = new cNode[NodeMax];
		private int m_ClosePtr;
		/// <summary>
		/// Neighbour offsets, tried in index order: 0 is y-1, 1 is x+1, 2 is y+1, 3 is x-1.
		/// </summary>
		private cPoint[] m_Direct = new cPoint[ DirMax ];
		
		/// <summary>
		/// Cell to step to after the last Search; null before any search, after a failed one, or
		/// when start equals goal.
		/// </summary>
		private cPoint m_Next;
		
		public cFieldTraceMultiplay(aFieldController Controller)
		{
			m_Controller = Controller;
			
			for( int i=0; i<NodeMax; i++ ) m_BankBuf[i] = new cNode();
			
			m_Direct[0] = new cPoint(0,-1);
			m_Direct[1] = new cPoint(1, 0);
			m_Direct[2] = new cPoint(0, 1);
			m_Direct[3] = new cPoint(-1,0);			
		}
		
		/// <summary>
		/// Returns false when no route was found; when true, Next holds the step. Example: start
		/// (0,0), goal (0,2), chain (0,2)-&gt;(0,1)-&gt;(0,0); the walk sets pre to (0,2), then
		/// (0,1), then meets the start, so Next becomes (0,1). If start equals goal, the returned
		/// node is the start, pre stays null and Next is null while the result is still true.
		/// </summary>
		public bool Search(int sx, int sy, int gx, int gy)
		{
			cPoint start = new cPoint(sx, sy);
			cPoint goal = new cPoint(gx, gy);
			
			// Cleared first so a failed search never leaves the previous step visible.
			m_Next = null;
			
			cNode node = Search(start, goal);
			
			if (node == null)
		  	{
		    	return false;
			}
		
			cNode pre = null;
			
			while(node != null)
			{
			    if (node.pos.x == sx && node.pos.y == sy)
			    {
			      m_Next = (pre != null) ? pre.pos : null;
			      break;
			    }
			
			    pre = node;
			    node = node.parent;
			}
		
			return true;
		}

		public cPoint Next{get{return m_Next;}}

		/// <summary>
		/// Resets only the bank pointer and the searched flags; pos and parent of pooled nodes are
		/// overwritten when a node is handed out again.
		/// </summary>
		private void	ClearNodeBank()
		{
		  m_BankPtr = 0;
		  for( int i=0; i<NodeMax; i++ ) m_BankBuf[i].searched = false;
		}
		
		/// <summary>
		/// Hands out the next pooled node, or null once all 64 are in use; callers treat null as a
		/// neighbour that cannot be added.
		/// </summary>
		private cNode GetNode()
		{
		  cNode p = null;
		
		  if (m_BankPtr < NodeMax)
		  {
		    p = m_BankBuf[m_BankPtr];
		    m_BankPtr++;
		  }
		
		  return(p);
		}

		private void ClearOpenNode()
		{
		  m_OpenPtr = 0;
		  for( int i=0; i<NodeMax; i++ ) m_OpenBuf[i] = null;
		}
		
		
		private bool PushOpenNode(cNode node)
		{
		  // A full open list drops the node without error; Search does not check the return value.
		  if (m_OpenPtr >= NodeMax) return(false);
		
		  m_OpenBuf[m_OpenPtr] = node;
		  m_OpenPtr++;
		
		  return true;
		}
		
		/// <summary>
		/// Removes the oldest entry by shifting the rest left, so nodes are expanded in the order
		/// they were pushed; the stored costs do not affect which one comes out.
		/// </summary>
		private cNode PopOpenNode()
		{
		  cNode ret;
		
		  if (m_OpenPtr <= 0) return(null);
		
		  ret = m_OpenBuf[0];
		  for(int i=1; i<m_OpenPtr; i++)
		    m_OpenBuf[i-1] = m_OpenBuf[i];
		
		  m_OpenPtr--;
		
		  return(ret);
		}

		private cNode SearchOpenNode(cPoint pos)
		{
		  for(int i=0; i<m_OpenPtr; i++)
		  {
		    cNode node = m_OpenBuf[i];
		    if (node.pos.x == pos.x && node.pos.y == pos.y) return(node);
		  }
		
		  return(null);
		}

		private void	ClearCloseNode()
		{
		  m_ClosePtr = 0;
		  for( int i=0; i<NodeMax; i++ ) m_CloseBuf[i] = null;
		}
		
		private bool AddCloseNode(cNode node)
		{
		  if (m_ClosePtr >= NodeMax) return(false);
		
		  m_CloseBuf[m_ClosePtr] = node;
		  m_ClosePtr++;
		
		  return(true);
		}
		
		/// <summary>
		/// Removes the first entry that is this same object and closes the gap; nothing changes if
		/// it is absent.
		/// </summary>
		private void DeleteCloseNode(cNode node)
		{
		  for(int i=0; i<m_ClosePtr; i++)
		  {
		    if (m_CloseBuf[i] != node) continue;
		
		    for(int j=i+1; j<m_ClosePtr; j++)
		      m_CloseBuf[j-1] = m_CloseBuf[j];
		
		    m_ClosePtr--;	
		    break;
		  }
		}
		
		private cNode SearchCloseNode(cPoint pos)
		{
		  for (int i=0; i<m_ClosePtr; i++)
		  {
		    cNode node = m_CloseBuf[i];
		    if (node.pos.x == pos.x && node.pos.y == pos.y) return(node);
		  }
		  return(null);
		}

		private bool IsOpenNodeEmpty()
		{
		  return (m_OpenPtr <= 0);
		}
		
		private bool IsGoal(cNode node, cPoint goal)
		{
		  return(node.pos.x == goal.x && node.pos.y == goal.y);
		}

		/// <summary>
		/// Manhattan distance; e.g. (1,2) to (4,0) gives 3 + 2 = 5.
		/// </summary>
		private float CalculateCost(cPoint start, cPoint goal)
		{
		  float dx = Mathf.Abs( goal.x - start.x );
		  float dy = Mathf.Abs( goal.y - start.y );
		
		  float len = dx + dy;
		  return (float)len;
		}
		
		/// <summary>
		/// Returns null when the cell is blocked or the bank is empty. Otherwise it reuses an open
		/// or closed node at that cell, or takes a fresh one, and reports which through from so
		/// Search can move it into the open list correctly.
		/// </summary>
		private cNode GetSuccessorNode(cNode node, int dir, ref eFrom from)
		{
		  int x = node.pos.x + m_Direct[dir].x;
		  int y = node.pos.y + m_Direct[dir].y;
		
		  if (!m_Controller.checkPlayerMove(x, y))
		  {
		  	return(null);
		  }

		  cPoint pos = new cPoint(x, y);
		
		
		  node = SearchOpenNode(pos);
		  if (node != null)
		  {
		    from = eFrom.open;
		    return(node);
		  }
		
		  node = SearchCloseNode(pos);
		  if (node != null)
		  {
		    from = eFrom.close;
		    return(node);
		  }
		
		  from = eFrom.bank;
		  node = GetNode();
		  if (node != null)
		  {
		    node.pos = pos;
		    node.parent = null;
		  }
		
		  return(node);
		}

		private cNode Search(cPoint start, cPoint goal)
		{
		  this.ClearNodeBank();
		  this.ClearOpenNode();
		  this.ClearCloseNode();
		
		  // The bank was just reset, so this first GetNode cannot return null.
		  cNode node = this.GetNode();
		  node.pos = new cPoint(start.x, start.y);
		  node.cost_start = 0f;
		  node.cost_goal = this.CalculateCost(start, goal);
		  node.parent = null;
		  this.PushOpenNode(node);
		
		  while(!this.IsOpenNodeEmpty())
		  {
		    cNode cur = this.PopOpenNode();
		    if (this.IsGoal(cur, goal)) return(cur);
		
		    for(int dir=0; dir<DirMax; dir++)
		    {
		    	eFrom from = eFrom.bank;
		    	cNode suc = this.GetSuccessorNode(cur, dir, ref from);
		    	if (suc == null) continue;
		
		    	// Each grid step costs 1.
		    	float cost = 1f;
		
		    	cost = cur.cost_start + cost;
		
		    	// A node reached once keeps its first parent; later neighbours skip it, so the
		    	// route uses the first link found to each cell.
		    	bool found = suc.searched;
		    	if (found) continue;
		
		    	suc.parent = cur;
		    	suc.cost_start = cost;
		    	suc.cost_goal = this.CalculateCost(suc.pos, goal);
		    	suc.cost_total = suc.cost_start + suc.cost_goal;
		
		    	// A closed node leaves the closed list before it is pushed back onto the open one,
		    	// so it never sits in both.
		    	switch(from)
		    	{
		    	case eFrom.open:
		      		this.PushOpenNode(suc);
		      		break;
		    	case eFrom.close:
		      		this.DeleteCloseNode(suc);
		      		this.PushOpenNode(suc);
		      		break;
		    	default:
		      		this.PushOpenNode(suc);
		      		break;
		    	}
		    	suc.searched = true;
		  	}
		  	// Added after all four neighbours were handled; if the closed list is full the node is
		  	// simply not recorded.
		  	this.AddCloseNode(cur);
		
		}
		  // The open list ran out before the goal, which also happens when the node cap cut the
		  // search short.
		  return(null);
		  
		}
		
		/// <summary>
		/// Where GetSuccessorNode found the node: already open, already closed, or freshly taken
		/// from the bank.
		/// </summary>
		private enum eFrom{
		  open,
		  close,
		  bank,
		}

		/// <summary>
		/// Pooled search node; parent links the route back toward the start, and searched marks a
		/// node that has already been given a parent in this search.
		/// </summary>
		private class cNode
		{
		  public cPoint pos;
		
		  public float cost_start;
		  public float cost_goal;
		  public float cost_total;
		
		  public cNode parent;
		  public bool searched;
		}
	}
}
