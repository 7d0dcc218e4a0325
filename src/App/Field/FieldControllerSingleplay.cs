/*
 * Runs the single-player field. create loads effects first, then the field, enemies and player
 * character in parallel, and links the player's display callbacks to the symbol layer. Each player
 * movement method moves the player, then every enemy, then pre-checks symbol encounters.
 * checkEncount turns a symbol or random encounter into an enemy party and keeps its index so
 * reload can release that enemy. findBoss keeps m_Boss pointing at the nearest boss enemy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	// １プレイヤー画面用のフィールドコントローラです
	public class cFieldControllerSingleplay : aFieldController
	{
		/// <summary>
		/// checkEncount sets this and m_EncountIndex together, and clearEncount resets both; an
		/// index of -1 means there is no encounter.
		/// </summary>
		private cEnemyParty	m_Encount		= null;
		private int			m_EncountIndex	= -1;
		/// <summary>
		/// checkRandomEncount sets this when a random roll fires, and isRandomEncount reads it and
		/// clears it.
		/// </summary>
		private bool		m_RandomEncount	= false;
		private aMbFieldActorEnemy m_Boss	= null;

		/// <summary>
		/// This path tracer over the field is used only by searchMovePointForEnemy.
		/// </summary>
		private cFieldTrace m_Trace			= null;

		public cFieldControllerSingleplay( aSceneController scene, cFieldData data ) : base( scene, data )
		{
			m_Trace = new cFieldTrace( this );
		}

		public override aMbFieldActorEnemy Boss
		{
			get
			{
				return m_Boss;
			}
		}

		public override cEnemyParty Encount
		{
			get
			{
				return m_Encount;
			}
		}

		// 初期化コルーチン
		public override IEnumerator create( cQuestResumptionHandler resumptionHandler )
		{
			cKunoichi kunoichi = m_ParamManager.Player.Kunoichi;

			ArrayList corList = new ArrayList();

			// エフェクトの生成が先
			yield return cGameManager.StartCoroutine( m_resourceController.createEffect() );

			// 並列
			cCoroutine.Pool (m_resourceController.createField(),															corList,false);
			cCoroutine.Pool (m_resourceController.createEnemy(false),	corList,false);
			cCoroutine.Pool (m_resourceController.createKunoichi(kunoichi.ID, 0),											corList,false);

			// Steps the pooled coroutines once per frame until Run returns false.
			while( cCoroutine.Run (corList,50) )
			{
				yield return null;
			}

			m_resourceController.releaseAsset(false);

			// プレイヤーを初期化
			m_Player = new cFieldPlayerController( m_Data, m_resourceController );

			m_Player.OnUpdateFieldObjectDisplayCallback = (flag, x, y) =>
			{
				m_symbol.updateGateDisplay( flag, x, y );
			};
			m_Player.OnUpdateDisplayCallback	= () => 
			{
				m_symbol.updateEnemyDisplay();	
			};

			m_symbol.initGate();
		}

		public override void reload(bool eraseEncountEnemy = true)
		{
			if (eraseEncountEnemy)
			{
				// 敵を一体削除する
				int index = m_resourceController.Enemy.FindIndex(x => x.Index == this.m_EncountIndex);
				if ( index >= 0 )
				{
					m_resourceController.releaseEnemy( index );
				}
			}

			clearEncount();

			m_resourceController.reset();
			m_symbol.initGate();
			m_Player.init();	// プレイヤーのポジションを取得しなおし　
			// The boss is searched for again because the enemy list may have lost the released
			// enemy.
			findBoss();
		}

		public override void init()
		{
			m_symbol.updateEnemyDisplay();
			findBoss();
		}

		public override IEnumerator createForMemoryCheck()
		{
			// エフェクトの生成が先
			yield return cGameManager.StartCoroutine( m_resourceController.createEffect() );

			yield return cGameManager.StartCoroutine( m_resourceController.createField() );
		}

		public override void destroy()
		{
			base.destroy();
			m_isDestroy = true;
		}

		public override void setCallback( FieldControllerCallback func )
		{
			m_Player.setCallback( func, null, this );
		}

		/// <summary>敵に待機モーションを再生させます</summary>
		public override void step()
		{
			foreach( cMbFieldActorEnemy enemy in m_resourceController.Enemy )
			{
				enemy.PlayIdle();
			}
		}

		private void moveEnemy()
		{
			foreach( cMbFieldActorEnemy enemy in m_resourceController.Enemy )
			{
				enemy.move();
			}
		}

		public override void playerMove()
		{
			m_Player.move();
			// Only this overload refreshes the boss before the enemies move.
			findBoss();
			moveEnemy();
			m_Player.precheckSymbolEncount();
		}

		public override void playerMove(eDir next)
		{
			m_Player.move(next);
			moveEnemy();
			m_Player.precheckSymbolEncount();
		}

		public override void playerBack()
		{
			m_Player.back();
			moveEnemy();
			m_Player.precheckSymbolEncount();
		}

		public override void playerSideStep( bool left )
		{
			m_Player.sideStep( left );
			moveEnemy();
			m_Player.precheckSymbolEncount();
		}

		public override void playerSlip( eDir dir )
		{
			m_Player.slip( dir );
			moveEnemy();
			m_Player.precheckSymbolEncount();
		}

		public override void playerTurn( eDir dir )
		{
			m_Player.turn( dir );
		}

		public override void playerStop()
		{
			m_Player.stop();
		}

		public override void playerWarp( int x, int y )
		{
			m_Player.warp( x, y );
		}

		public override void update()
		{
			if (m_Player == null)
			{
				return;
			}

			m_Player.update();

			m_resourceController.SetCameraLookAt();
		}

		// エンカウントしているかどうか調べます
		public override bool checkEncount()
		{
			// A symbol encounter takes priority; the random roll runs only when this result is
			// negative.
			int encount = m_Player.checkSymbolEncount();
			if( encount < 0 )
			{
				// ランダムエンカウントのチェック
				encount = checkRandomEncount();
			}

			if( encount >= 0 )
			{
				// エンカウントしているならパーティを探す
				m_EncountIndex = encount;
				cEnemyParty party = m_Data.getEnemyParty( encount );
				if( party != null )
				{
					// エンカウント成立
					m_Encount = party;
					m_Data.setEncount( encount );
					return true;
				}
			}
			else
			{
				clearEncount();
			}

			return false;
		}

		private void clearEncount()
		{
			m_EncountIndex		= -1;
			m_Encount			= null;
			m_RandomEncount		= false;
		}

		/// <summary>敵AIのために、現在地から１マス移動する為のポイントを探す</summary>
		/// <param name="sx">現在地X</param>
		/// <param name="sy">現在地Y</param>
		/// <param name="gx">目的地X</param>
		/// <param name="gy">目的地Y</param>
		/// <returns>１歩進む為のポイント。移動不可の場合 eDir.None が返ります</returns>
		public override eDir searchMovePointForEnemy( int sx, int sy, int gx, int gy )
		{
			if( m_Trace.Search( sx, sy, gx, gy ) )
			{
				// 次の１歩のポイントを取得
				cPoint PointInfo = m_Trace.Next;
				if( PointInfo == null )
				{
					return eDir.None;
				}

				// 現在地と比較して方向判定
				if( PointInfo.x < sx ) return eDir.Left;
				else if( PointInfo.x > sx ) return eDir.Right;
				else if( PointInfo.y < sy ) return eDir.Forward;

				return eDir.Back;
			}

			// 経路が見つからなかったのでその場に停止
			return eDir.None;
		}

		// ランダムエンカウントをチェックします
		private int checkRandomEncount()
		{
			// ランダムエンカウントをチェックするポイントかどうか
			if( m_Data.CheckRandomEncount() )
			{
				// エンカウントパーティの重み付けランダム
				m_RandomEncount = true;
				int party = m_Data.GetRandomEnemyIndex();
				var enemyParty = m_Data.getEnemyParty(party);
				if (enemyParty == null)
					return -1;

				// チュートリアルだったら有利不利無し
				if (cGameManager.GetInstance().ParamManager.TutorialTable.IsPlayingFirstTutorial)
				{
					// During the first tutorial, random encounters never give either side an
					// advantage.
					enemyParty.Advantage = cEnemyParty.eAdvantage.None;
				}
				else
				{
					// チュートリアルじゃない
					enemyParty.Advantage = cFieldUtility.checkAdvantage();
				}

				return party;
			}

			return -1;
		}

		public override void setResultMode()
		{
			m_Player.setDirFront();
			m_Player.setResultMode();
			m_resourceController.releaseEnemyAll();
		}

		public override bool isRandomEncount()
		{
			// Returns the flag once and resets it, so a second call returns false.
			bool randomEncount = m_RandomEncount;
			m_RandomEncount = false;
			return randomEncount;
		}

		// 隠密具を使う
		public override IEnumerator useItem( cItem item )
		{
			m_Data.UseMobileItem( item );
			yield break;
		}

		// いずれかのボスを探す
		private void findBoss()
		{
			// The m_Boss == null test takes the first boss whatever its distance. Distances are
			// squared. For example, with the player at (2,2), a boss at (5,2) scores 9 and one at
			// (2,4) scores 4, so the second is chosen. On a tie the earlier boss stays.
			int minDist = 0xffff;
			m_Boss = null;

			foreach( aMbFieldActorEnemy enemy in m_resourceController.Enemy )
			{
				if( enemy.Boss )
				{
					int vx = m_Player.X - enemy.X;
					int vy = m_Player.Y - enemy.Y;
					int dist = vx * vx + vy * vy;
					if( m_Boss == null || dist < minDist )
					{
						m_Boss = enemy;
						minDist = dist;
					}
				}
			}
		}
	}

	// 現在座標
	public struct sPoint2
	{
		/// <summary>
		/// Each coordinate is a byte, so only 0 to 255 can be stored.
		/// </summary>
		public byte x;
		public byte y;

		public sPoint2( byte _x , byte _y )
		{
			x = _x;
			y = _y;
		}
	}
}
