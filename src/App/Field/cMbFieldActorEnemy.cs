/*
 * Steps a field enemy one grid cell per call according to its movement pattern, then animates that
 * step. move picks a pattern, and each pattern offers directions to moveTo. moveTo either stops on
 * checkPass, starts moveAnimation when the controller allows the cell, or returns false so the
 * pattern can try another direction. moveAnimation commits the new cell and facing at once, then
 * tweens the transform over about half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.ActorSettings;

// フィールドご本体
namespace Samurai.App.Field
{
	/** エネミー */
	public class cMbFieldActorEnemy : aMbFieldActorEnemy, iMbFieldActorEnemySingleplay
	{
		public cMbFieldActorEnemy()
		{
		}


		public void move()
		{
			// Patterns without a case of their own never move; the enemy only turns to face the
			// player.
			switch (m_Move)
			{
			case eEnemyMove.Chase:
				moveChase();
				break;
			case eEnemyMove.Random:
				moveRandom();
				break;
			case eEnemyMove.RoundR:
				moveRoundR();
				break;
			case eEnemyMove.RoundL:
				moveRoundL();
				break;
			case eEnemyMove.Recipro:
				moveRecipro();
				break;
			default:
				look(m_Controller.Player.X, m_Controller.Player.Y);
				break;
			}
		}
		

		private void moveChase()
		{
			int dx = m_X - m_Controller.Player.X;
			int dy = m_Y - m_Controller.Player.Y;
			// Chasing starts only when the player lies inside the 7 by 7 square centred on the
			// enemy: dx = 3, dy = -2 chases, but dx = 4 does not. A search result of eDir.None
			// leaves the enemy in place.
			if (dx >= -3 && dx <= 3 && dy >= -3 && dy <= 3)
			{
				eDir dir = m_Controller.searchMovePointForEnemy(
						m_X,
						m_Y,
						m_Controller.Player.X,
						m_Controller.Player.Y);
				if (dir != eDir.None)
				{
					moveTo(dir);
				}
			}
		}


		private void moveRandom()
		{
			// Masking with 3 wraps the four directions, which are treated as 0 to 3. Facing 3 plus
			// a roll of 2 gives 5 & 3 = 1, and the loop then tries 1, 2, 3 and 0 in turn.
			int dir = ((int)m_Dir + UnityEngine.Random.Range(0, 4))&3;
			for (int i = 0; i < 4; ++i)
			{
				if (moveTo((eDir)dir))
				{
					break;
				}
				dir = (dir+1)&3;
			}
		}


		private void moveRoundR()
		{
			int dirBase = (int)m_Dir;
			for (int i = 0; i < 4; ++i)
			{
				if (moveTo((eDir)dirBase))
				{
					break;
				}
				// (0 - 1) & 3 is 3, so each failed try turns one step down and wraps from 0 back
				// to 3.
				dirBase = (dirBase-1)&3;
			}
		}


		private void moveRoundL()
		{
			int dirBase = (int)m_Dir;
			for (int i = 0; i < 4; ++i)
			{
				if (moveTo((eDir)dirBase))
				{
					break;
				}
				dirBase = (dirBase+1)&3;
			}
		}


		private void moveRecipro()
		{
			// When the forward cell is refused, one attempt is made in the opposite direction. If
			// that also fails, the enemy stays where it is.
			if (!moveTo(m_Dir))
			{
				int dir = ((int)m_Dir+2)&3;	// 逆に折り返し
				moveTo((eDir)dir);
			}
		}


		private bool moveTo(eDir dir)
		{
			aFieldController.sVector2 vt = aFieldController.getVector(dir);
			int x = m_X + vt.X;
			int y = m_Y + vt.Y;
			// A true checkPass also counts as success, so the callers' direction loops stop, but
			// no step is animated.
			if (checkPass(x, y))
			{
				return true;
			}
			if (m_Controller.checkEnemyMove(x, y))
			{
				cGameManager.StartCoroutine(moveAnimation(x, y, dir));
				return true;
			}
			return false;
		}


		private IEnumerator moveAnimation(int nx, int ny, eDir ndir)
		{
			PlayForward();
			// Grid position and facing are updated before the tween runs, so other code sees the
			// new cell at once. m_PrevX and m_PrevY keep the cell that was left.
			m_PrevX = m_X;
			m_PrevY = m_Y;
			m_X = nx;
			m_Y = ny;
			m_Dir = ndir;

			Transform trans = gameObject.transform;
			Vector3 p0 = trans.localPosition;
			Vector3 p1 = new Vector3(
					(float)nx,
					m_Controller.FieldData.getHeightAroundCoord(nx, ny) + m_FloatOffset,
					(float)(-ny)
					);
			Quaternion q0 = trans.localRotation;
			Quaternion q1 = Quaternion.Euler(0, -90*(int)ndir, 0);
			float t = 0.0f;
			while (t < 1.0f)
			{
				// t grows by twice the frame time, so a step lasts about 0.5 seconds. t can pass 1
				// on the last frame, hence the final snap below.
				t = t + Time.deltaTime*2.0f;
				float et = Samurai.App.Common.Utility.easeInOut(t);
				trans.localPosition = Vector3.Lerp(p0, p1, et);
				trans.localRotation = Quaternion.Lerp(q0, q1, et);
				updateShadow();
				yield return null;
			}
			trans.localPosition = p1;
			trans.localRotation = q1;
			updateShadow();
		}
	}
}
