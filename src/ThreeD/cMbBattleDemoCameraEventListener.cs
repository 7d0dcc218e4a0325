/*
 * Set-up code fills the owner and target node lists and the scene references before Play. Play
 * registers this demo as aMbDemo.currentDemo, points each bound node's actor at it, runs the
 * registered per-node process with the demo label, and starts the Animation found in Awake. Update
 * then stops the demo once it is skipped, has no Animation, or its Animation has ended. Stop
 * clears currentDemo only while it still points here. The serialized settings are read-only from
 * outside and are copied from a prefab original by ReattachFromBaseComponent.
 */
namespace Samurai
{
	namespace ThreeD
	{
		using System;
		using System.Collections.Generic;
		using UnityEngine;
		using Samurai.App;
		using Samurai.App.ActorSettings;
		using Samurai.App.Battle;
		using Samurai.App.Generic;

		/// <summary>
		/// バトルデモ１本分：行動者・対象ノードへ演出を掛け、再生の終わりを知らせる
		/// </summary>
		public class cMbBattleDemoCameraEventListener : aMbBattleDemoCameraAnimationListener
		{
			[SerializeField] private string m_CommonActorSettingName = string.Empty;	// 共通アクター設定名
			/// <summary>
			/// ReattachFromBaseComponent copies this by reference, so a copy and its origin share
			/// one list object.
			/// </summary>
			[SerializeField] private List<cReservedParticle> m_ReservedParticleList = new List<cReservedParticle>();
			[SerializeField] private bool m_withKunoichi = false;						// クノイチを参加させるか
			[SerializeField] private bool m_EnableHitEffect = true;					// 被ダメージエフェクトを出すか
			[SerializeField] private eBattleDemoCamType m_FirstType = eBattleDemoCamType.Entire;	// 開始時のカメラ

			/// <summary>
			/// Holds every owner node, the first included, which is also m_OwnerNode; on Play,
			/// bindActors walks the whole list.
			/// </summary>
			private List<cMbBattlePointNode> m_OwnerNodeList = new List<cMbBattlePointNode>();
			private List<cMbBattlePointNode> m_TargetNodeList = new List<cMbBattlePointNode>();
			private cMbBattlePointNode m_OwnerTeamNode = null;
			private cMbBattlePointNode m_TargetTeamNode = null;

			private cMbBattlePoint m_BattlePoint = null;
			private cBattleCamera m_BattleCamera = null;
			private cSceneControllerGenericMain m_GenericUI = null;
			private cMbFieldSettings m_Field = null;
			private cMbBattleEnvironment m_Environment = null;
			private aBattleCalcBase m_BattleCalc = null;
			private bool m_FF = false;
			private bool m_Skip = false;
			private string m_DebugInfoString = string.Empty;
			private string[] m_AddtiveString = null;
			private string m_DemoLabel = string.Empty;
			private string m_ReservedParticleLabel = string.Empty;
			private Light m_ActiveLight = null;
			private int m_CameraShakeCount = 0;
			/// <summary>
			/// Called once per Play with m_DemoLabel and this demo, after the actors are bound; a
			/// later SetChildDemoNodeProcess replaces it rather than adding a second one.
			/// </summary>
			private Action<string, aMbBattleDemoCameraAnimationListener> m_ChildDemoNodeProcess = null;
			/// <summary>
			/// Looked up once in Awake; when it is null, Update ends the demo on the first frame it
			/// is playing.
			/// </summary>
			private Animation m_Animation = null;

			public cMbBattlePointNode OwnerTeamNode { get { return m_OwnerTeamNode; } set { m_OwnerTeamNode = value; } }
			public cMbBattlePointNode TargetTeamNode { get { return m_TargetTeamNode; } set { m_TargetTeamNode = value; } }
			public cMbBattlePoint BattlePoint { set { m_BattlePoint = value; } }
			public cBattleCamera BattleCamera { set { m_BattleCamera = value; } }
			public cSceneControllerGenericMain GenericUI { get { return m_GenericUI; } set { m_GenericUI = value; } }
			public cMbFieldSettings Field { set { m_Field = value; } }
			public cMbBattleEnvironment Environment { set { m_Environment = value; } }
			public aBattleCalcBase BattleCalc { get { return m_BattleCalc; } set { m_BattleCalc = value; } }
			public bool FF { set { m_FF = value; } }
			public bool Skip { get { return m_Skip; } set { m_Skip = value; } }
			public string DebugInfoString { get { return m_DebugInfoString; } set { m_DebugInfoString = value; } }
			public string[] AddtiveString { set { m_AddtiveString = value; } }
			public string DemoLabel { set { m_DemoLabel = value; } }
			public string ReservedParticleLabel { set { m_ReservedParticleLabel = value; } }
			public string CommonActorSettingName { get { return m_CommonActorSettingName; } }
			public List<cReservedParticle> ReservedParticleList { get { return m_ReservedParticleList; } }
			public bool withKunoichi { get { return m_withKunoichi; } }
			public bool EnableHitEffect { get { return m_EnableHitEffect; } }
			public eBattleDemoCamType FirstType { get { return m_FirstType; } }

			/// <summary>
			/// 行動者ノードを足す。最初に足したものが OwnerNode になる
			/// </summary>
			public void AddOwnerNode( cMbBattlePointNode node )
			{
				m_OwnerNodeList.Add( node );
				// A null node is still listed but leaves OwnerNode unset, so the next node added
				// takes it; if the OwnerNode setter already gave a node, no added node replaces
				// it.
				if( m_OwnerNode == null )
				{
					m_OwnerNode = node;
				}
			}

			/// <summary>
			/// 対象ノードを足す。最初に足したものが TargetNode になる
			/// </summary>
			public void AddTargetNode( cMbBattlePointNode node )
			{
				// Same rule as for owners: the first non-null node added becomes TargetNode unless
				// one was already set.
				m_TargetNodeList.Add( node );
				if( m_TargetNode == null )
				{
					m_TargetNode = node;
				}
			}

			/// <summary>
			/// ノードごとの処理（全体攻撃で対象を一人ずつ選ぶなど）を登録する
			/// </summary>
			public void SetChildDemoNodeProcess( Action<string, aMbBattleDemoCameraAnimationListener> process )
			{
				m_ChildDemoNodeProcess = process;
			}

			/// <summary>
			/// プレハブ側のコンポーネントの設定を複製先へ写す
			/// </summary>
			public void ReattachFromBaseComponent( cMbBattleDemoCameraEventListener origin )
			{
				// With no origin, the current settings are kept unchanged.
				if( origin == null )
				{
					return;
				}
				m_CommonActorSettingName	= origin.m_CommonActorSettingName;
				m_ReservedParticleList		= origin.m_ReservedParticleList;
				m_withKunoichi				= origin.m_withKunoichi;
				m_EnableHitEffect			= origin.m_EnableHitEffect;
				m_FirstType					= origin.m_FirstType;
			}

			public void createLightOnActiveCamera( Light light )
			{
				m_ActiveLight = light;
			}

			public void OnApplyCameraShakePublic()
			{
				m_CameraShakeCount++;
			}

			public override void Awake()
			{
				base.Awake();
				// Looked up once here, so an Animation added later is not seen.
				m_Animation = GetComponent<Animation>();
			}

			public override void Play()
			{
				base.Play();
				aMbDemo.currentDemo = this;
				// The main node is bound as well as the list; when it is also the list's first
				// entry, its actor is simply set twice to the same demo.
				bindActors( m_OwnerNodeList, m_OwnerNode );
				bindActors( m_TargetNodeList, m_TargetNode );
				if( m_ChildDemoNodeProcess != null )
				{
					m_ChildDemoNodeProcess( m_DemoLabel, this );
				}
				if( m_Animation != null )
				{
					// Plays the component's default clip; Update watches isPlaying to detect the
					// end.
					m_Animation.Play();
				}
			}

			public override void Stop( bool reset )
			{
				base.Stop( reset );
				// Cleared only while still pointing here, so a newer demo's registration survives
				// this one stopping.
				if( aMbDemo.currentDemo == this )
				{
					aMbDemo.currentDemo = null;
				}
			}

			public void Update()
			{
				// 再生するアニメーションが無いか終わっていれば、デモは終わり
				if( m_IsPlaying && ( m_Skip || m_Animation == null || !m_Animation.isPlaying ) )
				{
					// Stops without reset; with Skip set the demo ends on the next Update even
					// while its Animation is still running.
					Stop( false );
				}
			}

			private void bindActors( List<cMbBattlePointNode> nodes, cMbBattlePointNode main )
			{
				// Null nodes and nodes without an actor are skipped, so partly filled lists are
				// allowed.
				if( main != null && main.Actor != null )
				{
					main.Actor.Demo = this;
				}
				foreach( cMbBattlePointNode node in nodes )
				{
					if( node != null && node.Actor != null )
					{
						node.Actor.Demo = this;
					}
				}
			}
		}
	}
}
