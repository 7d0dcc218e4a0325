/*
 * Names a chat stamp image from its number and loads the atlas that holds it. A reference count
 * lets repeated loads share one atlas until every load is released.
 */
using System;
using System.Collections;

using UnityEngine;
using Samurai;
using Samurai.App;

public class cChatStamp
{
	// アトラス名
	const string ATLAS_NAME = "ChatStamp_";
	
	// スタンプ名
	const string NAME_FORMAT = "mp_st{0:0000}";
	
	// アトラスに含まれる数
	const int ATLAS_IN_STAMP = 81;

	cUIAtlas	m_Atlas;

	// スタンプ番号
	int			m_ID;
	
	// スタンプイメージ名
	string		m_Name;

	public cChatStamp(int id)
	{
		m_ID = id;
		// ID 7 gives "mp_st0007".
		m_Name = string.Format(NAME_FORMAT, m_ID);
	}

	public cChatStamp(string id)
	{
		// Int32.Parse throws on a non-numeric string.
		int idd = Int32.Parse(id);
		m_ID = idd;
		m_Name = string.Format(NAME_FORMAT, m_ID);
	}

	public int ID
	{
		get{return m_ID;}
       set { m_ID = value; }
	}
	public string Name
	{
		get{return m_Name;}
        set { m_Name = value; }
	}

	public UIAtlas getAtlas()
	{
		return m_Atlas == null ? (UIAtlas)null : m_Atlas.UIAtlas;
	}

	public IEnumerator loadAtlas()
	{
		if (m_Atlas == null)
		{
			// resources
			cResourceManager rm = cGameManager.GetInstance().ResourceManager;

			// Each atlas holds 81 stamps: IDs 1 to 81 use atlas 1, and ID 82 starts atlas 2, named
			// "ChatStamp_002".
			int	atlasNum = (m_ID - 1) / ATLAS_IN_STAMP + 1;
			string	atlasName = ATLAS_NAME + string.Format("{0:000}", atlasNum);
			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync("Actor2D/ChatStamp/" + atlasName + "/" + atlasName, false);
			while (sync.IsLoading) yield return null;
			m_Atlas = sync.UIAtlas;
			sync.Release();
		}
		else
		{
			// Later loads add a reference instead of loading again, and each should be paired with
			// releaseAtlas.
			m_Atlas.AddReference();
		}
	}

	public void releaseAtlas()
	{
		if (m_Atlas != null)
		{
			int refCount = m_Atlas.Release();
			// The atlas is dropped only when the count reaches zero, so a later loadAtlas loads it
			// afresh.
			if (refCount == 0)
			{
				m_Atlas = null;
			}
		}
	}
}
