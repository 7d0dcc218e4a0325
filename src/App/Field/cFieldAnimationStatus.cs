/*
 * Pairs an Animator state name with a parameter name and a bool, all set in the constructor. The
 * properties are read-only, but the fields are public and can still be written directly.
 */
using UnityEngine;

namespace Samurai.App.Field
{
	//===============================
	//	アニメーションステータス
	//===============================
	internal class	cFieldAnimationStatus
	{
		public	string	m_StateName;	// ステート名
		public	string	m_FlagName;	// パラメータ名
		public	bool		m_Flag;

		//------------------------------
		//	パブリック
		//------------------------------
		public cFieldAnimationStatus( string state, string flagname, bool flag )
		{
			m_StateName	= state;
			m_FlagName	= flagname;
			m_Flag		= flag;
		}


		public string StateName
		{
			get { return m_StateName; }
		}
		public string FlagName
		{
			get { return m_FlagName; }
		}
		public bool Flag
		{
			get { return m_Flag; }
		}
	}
}
