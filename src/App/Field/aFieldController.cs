/*
 * Abstract base for a grid field. The constructor builds the resource, minimap and symbol
 * controllers from the field data and records landmark squares from the minimap. Subclasses create
 * the player and implement movement, encounters and updates. Grid helpers decide where the player
 * and enemies may step and map directions to unit offsets. setEscapedPlayer moves the player by
 * searching squares stamped Seek and restamping them as Step.
 */
using Samurai.App.Common;
using Samurai.App.Generic;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドコントローラ抽象クラス
	/// 
	/// 時間経過で動作する処理を作成する場合はupdate内に記述すること
	/// </summary>
	public abstract class aFieldController
	{		 
		/// <summary>
		/// Integer grid offset, separate from UnityEngine.Vector2.
		/// </summary>
		public struct sVector2
		{
			public int X;
			public int Y;
			public sVector2(int ix, int iy){
				X = ix;
				Y = iy;
			}
		}
 
		protected aSceneController m_sceneController;
		protected cGameParamManager m_ParamManager;
		protected cFieldData m_Data;
		protected cFieldResourceController m_resourceController;
		protected cFieldPlayerController m_Player;
		protected cFieldMinimap m_minimap;
		protected cFieldSymbolController m_symbol;
		protected ArrayList m_LandMark;
		/// <summary>
		/// Never set in this class; it is only reported through isDestroy.
		/// </summary>
		protected bool m_isDestroy;
		
		public abstract aMbFieldActorEnemy Boss { get; }
		public abstract cEnemyParty Encount { get; }

		public abstract IEnumerator create(cQuestResumptionHandler resumptionHandler);
		public abstract void init();

		public abstract void setCallback(FieldControllerCallback func);
		public abstract void playerMove();
		public abstract void playerMove(eDir next);
		public abstract void playerBack();
		public abstract void playerSideStep( bool left );
		public abstract void playerSlip(eDir dir);
		public abstract void playerTurn(eDir dir);
		public abstract void playerStop();
		public abstract void playerWarp(int x, int y);

		public abstract void update();
		public abstract bool checkEncount();
		public abstract eDir searchMovePointForEnemy(int sx, int sy, int gx, int gy);
		public abstract void setResultMode();
		public abstract bool isRandomEncount();
		public abstract IEnumerator useItem(cItem item);

		public aFieldController(aSceneController scene, cFieldData data) {
			m_sceneController = scene;
			m_ParamManager = cGameManager.GetInstance().ParamManager;
			m_Data = data;

			m_resourceController = new cFieldResourceController(data, scene, this);
			m_minimap = new cFieldMinimap(data, m_resourceController);
			m_symbol = new cFieldSymbolController(data, m_resourceController, this);
            
            // Runs last because it reads Minimap, which is built just above.
            createLandMarks();
		}
		
		// はじめから
		public virtual void reload( bool eraseEncountEnemy = true ){}
		
		/// <summary>
		/// メモリチェック用に作る
		/// </summary>
		public virtual IEnumerator createForMemoryCheck() {yield break;}
		
		public virtual void destroy() {
			m_symbol = null;
			m_minimap = null;

			m_resourceController.destroy();
			m_resourceController = null;

			// m_Player is assigned only by subclasses, so it must be set before destroy runs.
			m_Player.destroy();
			m_Player = null;
		}

		public cFieldData FieldData { get { return m_Data; } }

		public cFieldPlayerController Player { get { return m_Player; } }
		
		public cFieldSymbolController Symbol { get { return m_symbol; } }

		public cFieldMinimap Minimap { get { return m_minimap; } }

		public cMbFieldActor getKunoichi(int index) {
			// An out-of-range index returns null instead of throwing.
			if(0<=index && index<m_resourceController.Kunoichi.Length) {
				return m_resourceController.Kunoichi[index];
			} else {
				return null;
			}
		}
		public aMbFieldActorEnemy getEnemy(int index) {
			if(0<=index && index<m_resourceController.Enemy.Count) {
				return m_resourceController.Enemy[index];
			} else {
				return null;
			}
		}
		public List<aMbFieldActorEnemy> enemies {
			get { return m_resourceController.Enemy; }
		}

		public virtual bool updateIgnoreMinimapSymbol(eFieldSymbol symbol, int x, int y) { return false;	}

		public UnityEngine.Camera Camera {
			get { return m_resourceController.Camera; }
		}
		
		public virtual bool isDestroy { get { return m_isDestroy; } }
		public virtual bool Lose { get { return false;	} }

		public bool checkPlayerMove(int x, int y) {
			eFieldObject id = m_Data.getFloor(x, y);

				// A square is walkable when its floor ID lies above None and at or below
				// Item_Attack_UP, which relies on the enum's numeric order.
				if(eFieldObject.None<id && id<=eFieldObject.Item_Attack_UP){
				return true;
				}

				return false;
		}

		public bool checkEnemyMove(int x, int y) {
			eFieldObject id = m_Data.getFloor(x, y);

			// Enemies use a range that ends at Zako_5, and they also may not enter a square
			// another enemy already holds.
			if(eFieldObject.None<id && id<=eFieldObject.Zako_5){
				foreach(aMbFieldActorEnemy i in m_resourceController.Enemy){
					if(i!=null && i.X==x && i.Y==y){
						 return false;
					}
				}

                return true;
			}
			return false;
		}

        public virtual void escape() {

        }
		/// <summary>
		/// Forward is -Y, so reversing Forward gives (0, 1) and reversing Left gives (1, 0).
		/// Unknown directions fall back to (0, 1).
		/// </summary>
		public static sVector2 getReverseVector(eDir dir) {
			switch(dir) {
				case eDir.Forward: return new sVector2(0, 1);
				case eDir.Left: return new sVector2(1, 0);
				case eDir.Back: return new sVector2(0, -1);
				case eDir.Right: return new sVector2(-1, 0);
			}
			return new sVector2(0, 1);
		}
		
		/// <summary>
		/// Forward gives y - 1 and Right gives x + 1, while an unknown direction gives (0, 0),
		/// meaning no move.
		/// </summary>
		public static sVector2 getVector(eDir dir) {
			switch(dir) {
				case eDir.Forward: return new sVector2(0, -1);
				case eDir.Right: return new sVector2(1, 0);
				case eDir.Back: return new sVector2(0, 1);
				case eDir.Left: return new sVector2(-1, 0);
			}
			return new sVector2(0, 0);
		}
		
		public void setEscapedPlayer() {
			
			int x = m_Player.X;
			int y = m_Player.Y;
			// The search starts on the player's own square. Leftover Seek stamps are cleared
			// afterwards.
			seekEscape(x, y);
			m_Data.clearStampSeek();

			// The first seeking enemy on the player's original square turns toward the new
			// position, and other enemies are left unchanged.
			foreach(var enemy in m_resourceController.Enemy) {
				if(enemy.Move==eEnemyMove.Seek && enemy.X==x && enemy.Y==y) {
					enemy.look(m_Player.X, m_Player.Y);
					break;
				}
			}
		}
		/// <summary>
		/// Depth-first search over squares stamped Seek. Each visited square is restamped Step, so
		/// no square is revisited and the recursion ends. The first square without an enemy becomes
		/// the player's position, with neighbours tried in the order y + 1, x - 1, y - 1, x + 1. It
		/// returns false and leaves the player in place when the start square does not pass.
		/// </summary>
		bool seekEscape(int x, int y) {
			if(checkStampedFloor(x, y)) {
				if(checkEnemyFloor(x, y)) {
					m_Player.X = x;
					m_Player.Y = y;
					return true;
				}
				if(seekEscape(x, y+1)) return true;
				if(seekEscape(x-1, y)) return true;
				if(seekEscape(x, y-1)) return true;
				if(seekEscape(x+1, y)) return true;
			}
			return false;
		}
		bool checkStampedFloor(int x, int y) {
			// Only the Step and Seek bits are kept, and the check passes just for Seek alone. For
			// example, Step|Seek fails.
			byte stamp = (byte)(m_Data.getStamp(x, y)&(byte)(eStamp.Step|eStamp.Seek));
			if(stamp==(byte)eStamp.Seek && m_resourceController.checkFloor(x, y)) {
				// Stamping Step marks the square as visited, so the search does not return to it.
				m_Data.putStamp(x, y, (byte)eStamp.Step);
				return true;
			}
			return false;
		}
		bool checkEnemyFloor(int x, int y) {
			foreach(var enemy in m_resourceController.Enemy) {
				if(enemy.X==x && enemy.Y==y) {
					return false;
				}
			}
			return true;
		}
		public virtual void step(){}

		public System.Collections.ArrayList LandMark { get{return m_LandMark;} }
		private void createLandMarks() {
			m_LandMark = new System.Collections.ArrayList();
            // The minimap is scanned as a fixed FieldSize x FieldSize grid in row order, which sets the order of
            // the landmarks.
            for(int y=0; y<cFieldData.FieldSize; ++y) {
                for(int x=0; x<cFieldData.FieldSize; ++x) {
					eFieldSymbol symbol = this.Minimap.getSymbol(x, y);
					
					// Only these six symbols become landmarks; every other symbol is ignored.
					switch(symbol) {
					case eFieldSymbol.Enemy:
					case eFieldSymbol.Boss:
					case eFieldSymbol.Goal:
					case eFieldSymbol.Up:
					case eFieldSymbol.Down:
					case eFieldSymbol.Portal:
						m_LandMark.Add(new cLandMark( symbol, x, y ));
						break;
					}
                }
            }
		}
	}
}
