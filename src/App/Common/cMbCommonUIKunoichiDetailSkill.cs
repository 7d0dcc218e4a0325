/*
 * Holds four Inspector-assigned lists of parent GameObjects for the command, battle, base and
 * field skill groups and exposes them through read-only properties.
 */
namespace Samurai.App.Common
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// くノ一詳細：スキルの親の参照用クラス
	/// </summary>
	public class cMbCommonUIKunoichiDetailSkill : aMb
	{
		/// <summary>戦闘コマンド親Prefab</summary>
		[SerializeField]
		private List<GameObject> m_CommandParents;

		/// <summary>戦闘中技リスト親Prefab</summary>
		[SerializeField]
		private List<GameObject> m_BattleParents;
		
		/// <summary>基本技＆奥義リスト親Prefab</summary>
		[SerializeField]
		private List<GameObject> m_BaseParents;
		
		/// <summary>フィールド技リスト親Prefab</summary>
		[SerializeField]
		private List<GameObject> m_FieldParents;

		/// <summary>
		/// Each getter returns the serialized list itself, not a copy, so changes made through it
		/// alter this component's list.
		/// </summary>
		public List<GameObject> CommandParents
		{
			get { return m_CommandParents;}	
		}
		public List<GameObject> BattleParents
		{
			get { return m_BattleParents;}	
		}
		public List<GameObject> BaseParents
		{
			get { return m_BaseParents;}	
		}
		public List<GameObject> FieldParents
		{
			get { return m_FieldParents;}	
		}
	}
};
