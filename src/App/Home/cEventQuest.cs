/*
 * Forms a tree of event-screen nodes. Each node is either a quest that wraps a cQuestInfomation or
 * a folder named by an eEventFolder and an id. AddChild builds the tree, SetIndex numbers the
 * nodes in preorder, and getName builds a sort-key string whose leading letter ranks the node.
 * getPlayableQuest returns the node's own quest or, for a key item folder, the first child quest
 * whose key quest data is in service.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cEventQuest
	{
		const string PrioA = "A";
		const string PrioB = "B";
		const string PrioC = "C";
		const string PrioD = "D";
		public int m_Index;
		public eEventFolder m_Folder;
		public int m_FolderID;
		public ArrayList m_Children;
		public cQuestInfomation m_Infomation;
		public int m_Priority;
		/// <summary>
		/// For a quest node the key item is stored in m_FolderID and read back through Key, while
		/// m_Folder keeps its default value.
		/// </summary>
		public cEventQuest(cQuestInfomation info, eKeyItem key = eKeyItem.None)
		{
			m_Infomation = info;
			m_FolderID = (int)key;
			m_Priority = info.Priority;
		}
		public cEventQuest(eEventFolder folder, int id, int priority = 0)
		{
			m_Folder = folder;
			m_FolderID = id;
			m_Priority = priority;
		}
		public int Index { get { return m_Index; } }
		public eEventFolder Folder { get { return m_Folder; } }
		public int FolderID { get { return m_FolderID; } }
		public ArrayList Children { get { return m_Children; } }
		public cQuestInfomation Infomation { get { return m_Infomation; } }
		/// <summary>
		/// Reads the first child. m_Children stays null until the first AddChild call, so this
		/// needs at least one child.
		/// </summary>
		public cEventQuest Child
		{
			get { return (cEventQuest)m_Children[0]; }
		}
		public eKeyItem Key
		{
			get { return (eKeyItem)m_FolderID; }
		}
		public void AddChild(cEventQuest obj)
		{
			if( m_Children == null ) m_Children = new ArrayList();
			m_Children.Add(obj);
		}
		/// <summary>
		/// Depth-first search: returns this node when both folder and id match, otherwise the first
		/// match among the children in insertion order, or null.
		/// </summary>
		public cEventQuest FindFolder(eEventFolder folder, int id=0)
		{
			if( m_Folder == folder && m_FolderID == id ){
				return this;
			}
			if( m_Children != null ){
				foreach(cEventQuest obj in m_Children){
					cEventQuest f = obj.FindFolder(folder,id);
					if( f != null ){
						return f;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Builds a new list of each child's quest information, so folder children add null
		/// entries. Needs m_Children to be set.
		/// </summary>
		public ArrayList List
		{
			get {
				ArrayList arr = new ArrayList();
				foreach(cEventQuest obj in m_Children){
					arr.Add(obj.Infomation);
				}
				return arr;
			}
		}

		/// <summary>
		/// Numbers this node and its subtree in preorder and returns the next free number. For
		/// example, SetIndex(0) on a root with two leaf children numbers them 0, 1 and 2 and
		/// returns 3.
		/// </summary>
		public int SetIndex(int no)
		{
			m_Index = no++;
			if( m_Children != null ){
				foreach(cEventQuest obj in m_Children){
					no = obj.SetIndex(no);
				}
			}
			return no;
		}

		string getName(string basename)
		{
			// Priority is padded to five digits and index to three: priority 12 and index 3 give
			// "B00012003".
			return basename + string.Format("{0:00000}{1:000}",m_Priority,Index);
		}

		public string getName()
		{
			// The leading letters rank A, B, C, D in ordinary string order. An open key folder
			// gets A and a closed one gets D. KeyItem and unknown folders take the name of their
			// first child.
			switch( m_Folder )
			{
				case eEventFolder.None:
				return getName("B");
				case eEventFolder.Kunoichi:
				return PrioC;
				case eEventFolder.Key:
				if( cGameManager.GetInstance().ParamManager.QuestTable.checkKeyQuestOpen(true) )
					return PrioA;
				return PrioD;
				case eEventFolder.Event:
				return getName("B");
				case eEventFolder.KeyItem:
				default:
				return Child.getName();
			}
		}
		public cQuestInfomation getPlayableQuest()
		{
			if( Infomation != null ) return Infomation;
			if( m_Folder == eEventFolder.KeyItem )
			{
				cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
				foreach( cEventQuest child in m_Children )
				{
					cQuestInfomation info = child.Infomation;
					if( info == null ) continue;
					cKeyQuestData key = qt.getKeyQuestData(info.Story);
					if( key == null ) continue;
					if( key.InService ) return info;
				}
			}
			return null;
		}
	}
}
