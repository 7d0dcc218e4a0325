/*
 * Base behaviour for an enemy standing on the field grid. It keeps the enemy's current and
 * previous cells, its facing, its movement type and a power grade, and maps them onto the Unity
 * transform, a separate shadow object and an Animator. setPosition(x, y) samples the terrain
 * height from the controller's FieldData and then moves the shadow to match. Facing is set at once
 * through look or setAngle, or smoothly through turn, which runs turnAnimation as a coroutine.
 * Start resolves the "Forward" animator bool once, and Update then writes m_ForwardValue to it
 * every frame; PlayIdle and PlayForward only change that value.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using System;

namespace Samurai.App.Field
{
	//**************************************************************
	//** フィールド上の敵
	//**************************************************************
	public abstract class aMbFieldActorEnemy : aMbActorController
	{
		// 影
		protected GameObject	m_Shadow;
		// 当たり判定用ボーン
		protected GameObject	m_Head;
		
		/// <summary>
		/// The controller supplies FieldData for terrain height and the Player for checkPass; it is
		/// used without a null check, so it must be set before either of those runs.
		/// </summary>
		protected aFieldController m_Controller;

		// 識別
		protected bool	m_Boss;
		protected int	m_Index;

		// 現在位置
		protected int	m_X;
		protected int	m_Y;
		protected int	m_PrevX;
		protected int	m_PrevY;
		// 向き
		protected eDir	m_Dir;

		/// <summary>
		/// Added to the sampled terrain height in setPosition(x, y), so a nonzero value lifts the
		/// model above the ground.
		/// </summary>
		protected	float	m_FloatOffset;

		// 移動タイプ
		protected	eEnemyMove	m_Move;
		// 強さ
		protected	eFieldEnemyPower	m_Power;
		// 素早さ
		protected	int	m_Agility;

		// 武器（カバーするかも知れないので保存しておく）
		protected		cMbFieldActorWeapon	m_Weapon;

		protected aMbFieldActorEnemy() {
			
		}

		public virtual aFieldController Controller
		{
			get { return m_Controller;     }
			set { m_Controller = value;    }
		}
		public bool Boss
		{
			get { return m_Boss;     }
			set { m_Boss = value;    }
		}
		public int Index
		{
			get { return m_Index;     }
			set { m_Index = value;    }
		}
		public int X
		{
			get { return m_X;     }
			set { m_X = value;    }
		}
		public int Y
		{
			get { return m_Y;     }
			set { m_Y = value;    }
		}
		public int PrevX
		{
			get { return m_PrevX;     }
			set { m_PrevX = value;    }
		}
		public int PrevY
		{
			get { return m_PrevY;     }
			set { m_PrevY = value;    }
		}
		public eDir Dir
		{
			get { return m_Dir;     }
			set { m_Dir = value;    }
		}
		public GameObject Shadow
		{
			get { return m_Shadow;     }
			set { m_Shadow = value;    }
		}


		public eEnemyMove Move
		{
			get { return m_Move;     }
			set { m_Move = value;    }
		}
		public float FloatOffset
		{
			get { return m_FloatOffset;     }
			set { m_FloatOffset = value;    }
		}



		public cMbFieldActorWeapon Weapon {
			get { return m_Weapon;                        }
			set { m_Weapon = value;                        }
		}

		/// <summary>
		/// Set to -1 when the Animator has no "Forward" parameter, and in that case Update never
		/// writes the bool.
		/// </summary>
		protected int m_ForwardID;    // ハッシュIDにしとく
		protected bool m_ForwardValue;
		public override void Start()
		{
			base.Start();

			Anim.applyRootMotion = false;
			m_ForwardID = -1;
			if (Anim.parameters != null)
			{
				// Inside this lambda X is the parameter being tested, not the grid X property.
				if (Anim.parameters.FindIndex(X => X.name == "Forward") >= 0)
				{
					m_ForwardID = UnityEngine.Animator.StringToHash("Forward");
				}
			}

			DisplayRendererWithPrefix("Hdn_", false); // リアルタイムプレビュー用オブジェクトだからです
		}

		public override void Update()
		{
			base.Update();
			if (m_ForwardID >= 0)
			{
				Anim.SetBool(m_ForwardID, m_ForwardValue);
			}
		}

		//**************************************************************
		//**	外部へのパブリック関数
		//**************************************************************
		/**
		*	表示状態の設定
		*/
		public virtual void	setDisplay( bool flag )
		{
			// For the Invisible move type the flag is ignored: the body and shadow can only be
			// switched off here, never on.
			if ( m_Move == eEnemyMove.Invisible ) {
				if ( isDisplay() ) {
					CSTransform.SetSafeActive(Object, false);
					if ( m_Shadow != null ) {
						CSTransform.SetSafeActive(m_Shadow,	false);
					}
				}
				return;
			}

			CSTransform.SetSafeActive(Object, flag);
			if ( m_Shadow != null ) {
				CSTransform.SetSafeActive(m_Shadow,	flag);
			}
		}

		/**
		*	表示状態のチェック
		*/
		public virtual bool	isDisplay()
		{
			return Object.activeSelf;
		}


		/**
		*	方向の設定
		*/
		public void	look( int x, int	y )
		{
			int		dx		= x - m_X;
			int		dy		= y - m_Y;

			if ( (dx != 0) || (dy	!= 0) ) {
				// The +90 turns the Atan2 angle into this model's yaw. Worked cases: dx=1,dy=0
				// gives ang 90 and dir (-135)/90=-1, and -1&3=3. dx=0,dy=1 gives 180 and dir 2.
				// dx=-1,dy=0 gives 270 and dir 1. dy=-1 gives 0 and dir 0. Integer division
				// truncates toward zero and &3 wraps negatives. This matches setAngle(eDir), where
				// yaw is -90*dir.
				float	ang	= Mathf.Atan2((float)dy, (float)dx)*180.0f/(float)Math.PI + 90.0f;

				setAngle( ang );
				gameObject.transform.localRotation	= Quaternion.Euler( 0.0f, ang, 0.0f );

				int		dir	= (-(int)ang-45)/90 & 3;
				m_Dir	= (eDir)dir;
			}
		}

		/**
		*	座標ごとの位置更新
		*/
		protected void setPosition(float x, float	y, float z)
		{
			gameObject.transform.localPosition	= new Vector3(x, y, z);
			updateShadow();
		}


		/**
		*	座標ごとの位置更新：高さは計算
		*/
		public void setPosition(float x, float	y)
		{
			float	h	= m_Controller.FieldData.getHeightAroundCoord(x, y);
			// Grid y runs along negative world z, and the height term includes the float offset.
			gameObject.transform.localPosition	= new Vector3(x, h + m_FloatOffset, -y);
			updateShadow();
		}

		/**
		*	影位置の更新
		*/
		public void updateShadow()
		{
			if ( m_Shadow != null ) {
				var	t	= gameObject.transform;
				// The shadow copies the whole local position, height included, so it must be
				// called after every move of the body.
				m_Shadow.transform.localPosition	= t.localPosition;
			}
		}

		/**
		*	向きの直接設定
		*/
		protected void	setAngle( float	ang )
		{
			gameObject.transform.localRotation	= Quaternion.Euler( 0.0f, ang, 0.0f );
		}

		public void	setAngle( eDir dir )
		{
			m_Dir	= dir;
			// Example: dir 3 gives -270°, which is the same yaw as the 90° that look computes for
			// a target in +x.
			setAngle(-90.0f*(int)dir);
		}

		/**
		*	向きの補正
		*/
		public void turn(eDir dir)
		{
			// The rotation finishes over later frames. Because turnAnimation sets m_Dir at its
			// first step, repeated calls do not queue; each one starts its own interpolation.
			cGameManager.StartCoroutine( turnAnimation(dir) );
		}

		/**
		*	プレイヤー同士のすれ違いチェック
		*/
		protected bool checkPass(int nx, int ny)
		{
			// True when the enemy stands on the player's current cell and is moving into the
			// player's previous cell. The two have swapped cells in one step, so they would pass
			// through each other without ever sharing a cell.
			return (m_X == m_Controller.Player.X) && (m_Y == m_Controller.Player.Y) &&
			(nx == m_Controller.Player.PrevX) && (ny == m_Controller.Player.PrevY);
		}

		/**
		*	プレイヤーとのエンカウントチェック
		*	派生先で engage 系の処理をしているのでそっちでもチェックしてほしい
		*/
		virtual public bool	checkEncount( cMbFieldActor	player )
		{
			// An encounter here means only sharing the same cell; derived classes may add their
			// own engage checks.
			return ( m_X == player.X ) && ( m_Y == player.Y );
		}


		protected eDir getReverseDir(eDir dir)
		{
			// Adds 2 modulo 4, for example 3 becomes 5&3=1. This assumes four directions numbered
			// 0 to 3.
			return (eDir)(((int)dir + 2) & 3);
		}

		/*
		 * 先制攻撃チェック
		 */
		public cEnemyParty.eAdvantage checkAdvantage(cMbFieldActor player, cEnemyParty party)
		{
			// チュートリアルで発生しないようにする
			if (cGameManager.GetInstance().ParamManager.TutorialTable.IsPlayingFirstTutorial) {
				// The checks run in priority order: tutorial and boss cases win even when the
				// player approaches from behind.
				return cEnemyParty.eAdvantage.None;
			}

			// ボスは先制なし
			if ( m_Boss ) return cEnemyParty.eAdvantage.None;

			// 背面突き
			if ( player.MoveDir == eDir.Back ) return cEnemyParty.eAdvantage.Enemy;

			// どっちも向き合っている
			if ( player.Dir == getReverseDir( m_Dir ) ) return cEnemyParty.eAdvantage.None;

			// 上記以外はランダム
			return cFieldUtility.checkAdvantage();
		}


		protected	IEnumerator turnAnimation( eDir ndir  )
		{
			// 既に目的方向にあれば処理不要
			if ( ndir == m_Dir ) yield break;
			m_Dir	= ndir;

			Transform		trans	= gameObject.transform;
			Quaternion	q0		= trans.localRotation;		// 初期姿勢
			Quaternion	q1		= Quaternion.Euler( 0.0f, -90.0f*(int)ndir, 0.0f );	// 最終姿勢
			float		t		= 0.0f;

			while ( t < 1.0f ) {
				// t grows by 4*deltaTime, so a turn takes about 0.25 s whatever the frame rate.
				// The assignment after the loop snaps to the exact final pose.
				t	+= Time.deltaTime*4.0f;
				trans.localRotation	= Quaternion.Lerp( q0, q1, t );
				yield return null;
			}
			trans.localRotation	= q1;						// 最終姿勢セット
		}

		//------------------------------
		//	アニメーション再生
		//------------------------------
		public void	PlayIdle()
		{
			m_ForwardValue		= false;
		}
		public void	PlayForward()
		{
			m_ForwardValue		= true;
		}
		public void	PlayEncount()
		{
		}


		// 頭部ボーンを外部参照するプロパティ
		public GameObject	Head {
			get {
				// The head bone is found by name under Object and cached. If it is not found the
				// value stays null, and the search runs again on the next access.
				if ( m_Head == null ) m_Head = cUtility.SearchObjectFromName("Bip001 Head", Object);
				return m_Head;
			}
		}

		public void	SetPower(int player, int enemy, int agility)
		{
			m_Agility	= agility;
			// A non-positive enemy strength would divide by zero, so it falls back to grade C.
			if ( enemy <= 0 ) {
				Debug.LogError("Bad Enemy Patry is.");
				m_Power	= eFieldEnemyPower.C;
				return;
			}
			// Integer ratio times ten. Example: player 50 against enemy 100 gives 5, grade B; 100
			// against 100 gives 10, grade C; 300 against 100 gives 30, grade E. Grade A means the
			// enemy is over about 3.3 times the player.
			int	power	= (10*player)/enemy;
			if ( power < 3 )		m_Power	= eFieldEnemyPower.A;
			else if ( power < 7 )	m_Power	= eFieldEnemyPower.B;
			else if ( power < 13 )	m_Power	= eFieldEnemyPower.C;
			else if ( power < 30 )	m_Power	= eFieldEnemyPower.D;
			else					m_Power	= eFieldEnemyPower.E;
		}
		public eFieldEnemyPower GetPower()
		{
			return m_Power;
		}
	}
}
