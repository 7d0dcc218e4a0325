/*
 * Holds the actor node and target node a battle demo acts on; derived demos fill them, and other
 * code reads or replaces them through plain properties.
 */
namespace Samurai
{
	namespace ThreeD
	{
		/// <summary>
		/// バトルデモの基底：演出の行動者ノードと対象ノード
		/// </summary>
		public abstract class aMbBattleDemoCameraAnimationListener : aMbDemo
		{
			protected cMbBattlePointNode m_OwnerNode = null;
			protected cMbBattlePointNode m_TargetNode = null;

			public cMbBattlePointNode OwnerNode
			{
				get { return m_OwnerNode; }
				set { m_OwnerNode = value; }
			}

			public cMbBattlePointNode TargetNode
			{
				get { return m_TargetNode; }
				set { m_TargetNode = value; }
			}
		}
	}
}
