using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// The player on the field grid. A step changes the cell at once, so enemies and checks see
	/// the new cell while the kunoichi walks there over the following frames; when she arrives
	/// the field controller's callback is raised. X, Y and Dir are absolute: Forward is -Y.
	/// Directions given to checkMove, checkDirection and turn are relative to the facing.
	/// </summary>
	public class cFieldPlayerController
	{
		private const float StepSpeed		= 2.0f;
		private const float SlipSpeed		= 4.0f;
		private const float TurnSpeed		= 4.0f;
		private const float BoringTime		= 10.0f;

		private cFieldData					m_Data;
		private cFieldResourceController	m_resourceController;
		private cFieldObjectClip			m_Clip = new cFieldObjectClip();

		private int			m_X;
		private int			m_Y;
		private int			m_PrevX;
		private int			m_PrevY;
		private eDir		m_Dir;
		private ePlayerMove	m_Move;

		private float		m_Time;
		private Vector3		m_FromPosition;
		private Quaternion	m_FromRotation;
		private float		m_IdleTime;
		private bool		m_Boring;
		private bool		m_ResultMode;
		private bool		m_Destroyed;
		private int			m_Encount = -1;

		private FieldControllerCallback	m_Callback;
		private FieldControllerCallback	m_StopCallback;
		private aFieldController		m_Controller;

		public System.Action					OnUpdateDisplayCallback;
		public System.Action<bool, int, int>	OnUpdateFieldObjectDisplayCallback;

		public cFieldPlayerController( cFieldData data, cFieldResourceController resourceController )
		{
			m_Data = data;
			m_resourceController = resourceController;
			init();
		}

		/// <summary>
		/// Setting X or Y puts the player there in the field data as well.
		/// </summary>
		public int X {
			get { return m_X; }
			set { m_X = value; m_Data.setPlayerInfo( m_X, m_Y, m_Dir ); }
		}

		public int Y {
			get { return m_Y; }
			set { m_Y = value; m_Data.setPlayerInfo( m_X, m_Y, m_Dir ); }
		}

		public int PrevX {
			get { return m_PrevX; }
		}

		public int PrevY {
			get { return m_PrevY; }
		}

		public eDir Dir {
			get { return m_Dir; }
		}

		public ePlayerMove Move {
			get { return m_Move; }
		}

		public bool isPlayerActive {
			get { return !m_Destroyed && !m_ResultMode; }
		}

		public GameObject CenterObject {
			get {
				cMbFieldActor actor = Actor;
				return ( actor != null ) ? actor.CenterObject : null;
			}
		}

		private cMbFieldActor Actor {
			get { return m_resourceController.Kunoichi[0]; }
		}

		/// <summary>
		/// Takes the position from the field data and stands there.
		/// </summary>
		public void init()
		{
			cFieldCharaInfo info = m_Data.getPlayerInfo();
			m_X = m_PrevX = info.X;
			m_Y = m_PrevY = info.Y;
			m_Dir = info.Dir;
			m_Move = ePlayerMove.None;
			m_Encount = -1;
			arrive();
			placeActor();
		}

		public void setCallback( FieldControllerCallback func, FieldControllerCallback stopFunc, aFieldController controller )
		{
			m_Callback = func;
			m_StopCallback = stopFunc;
			m_Controller = controller;
		}

		public void procCallback()
		{
			if( m_Callback != null ) {
				m_Callback( m_Controller );
			}
		}

		public eFieldObject getCurrentFloor()
		{
			return m_Data.getFloor( m_X, m_Y );
		}

		public eFieldObject getFrontFloor()
		{
			aFieldController.sVector2 v = aFieldController.getVector( m_Dir );
			return m_Data.getFloor( m_X + v.X, m_Y + v.Y );
		}

		public bool checkStay()
		{
			return m_Move == ePlayerMove.None;
		}

		public bool checkTurn()
		{
			return m_Move == ePlayerMove.None && !m_ResultMode;
		}

		public bool checkMove()
		{
			return checkMove( eDir.Forward );
		}

		public bool checkMove( eDir dir )
		{
			return checkTurn() && checkDirection( dir );
		}

		/// <summary>
		/// Whether the cell on that side of the player may be entered: its object is one a player
		/// walks on and its gate, if any, is open.
		/// </summary>
		public bool checkDirection( eDir dir )
		{
			aFieldController.sVector2 v = aFieldController.getVector( toAbsolute( dir ) );
			return canEnter( m_X + v.X, m_Y + v.Y );
		}

		private bool canEnter( int x, int y )
		{
			return m_resourceController.FieldController.checkPlayerMove( x, y ) && m_resourceController.FieldObjects[x, y].Permission;
		}

		private eDir toAbsolute( eDir dir )
		{
			return (eDir)( ( (int)m_Dir + (int)dir ) & 3 );
		}

		public void move()
		{
			if( checkMove() ) {
				step( m_Dir, eDir.Forward, ePlayerMove.Forward );
			}
		}

		/// <summary>
		/// Turns to the absolute direction and steps that way.
		/// </summary>
		public void move( eDir next )
		{
			if( !checkTurn() || next == eDir.None ) return;
			m_Dir = next;
			if( checkDirection( eDir.Forward ) ) {
				step( m_Dir, eDir.Forward, ePlayerMove.Forward );
			}
			else {
				startTurn();
			}
		}

		public void back()
		{
			if( checkMove( eDir.Back ) ) {
				step( toAbsolute( eDir.Back ), eDir.Back, ePlayerMove.Back );
			}
		}

		public void sideStep( bool left )
		{
			eDir dir = left ? eDir.Left : eDir.Right;
			if( checkMove( dir ) ) {
				step( toAbsolute( dir ), dir, ePlayerMove.SideStep );
			}
		}

		/// <summary>
		/// Slides one cell in the absolute direction, keeping the facing; stops where the slide is
		/// blocked.
		/// </summary>
		public void slip( eDir dir )
		{
			if( m_Move != ePlayerMove.None ) return;
			aFieldController.sVector2 v = aFieldController.getVector( dir );
			if( canEnter( m_X + v.X, m_Y + v.Y ) ) {
				step( dir, eDir.Forward, ePlayerMove.Slip );
			}
		}

		/// <summary>
		/// Turns by the relative direction: Left, Right or Back.
		/// </summary>
		public void turn( eDir dir )
		{
			if( m_Move != ePlayerMove.None ) return;
			m_Dir = toAbsolute( dir );
			startTurn();
		}

		/// <summary>
		/// Ends what the player is doing at once, standing where the step was going, without the
		/// arrival callback.
		/// </summary>
		public void stop()
		{
			m_Move = ePlayerMove.None;
			placeActor();
		}

		public void warp( int x, int y )
		{
			m_X = m_PrevX = x;
			m_Y = m_PrevY = y;
			m_Move = ePlayerMove.None;
			m_Encount = -1;
			arrive();
			placeActor();
		}

		public void setDirFront()
		{
			cMbFieldActor actor = Actor;
			if( actor != null ) {
				actor.transform.localRotation = Quaternion.Euler( 0.0f, 180.0f - 90.0f * (int)m_Dir, 0.0f );
			}
		}

		public void setResultMode()
		{
			m_ResultMode = true;
			m_Boring = false;
		}

		public void setBoringFlag( bool flag )
		{
			m_Boring = flag;
			m_IdleTime = 0.0f;
		}

		/// <summary>
		/// Notes the enemy that stands on the player's cell once enemies have made their step, so
		/// the encounter holds even if it walks on before the player arrives.
		/// </summary>
		public void precheckSymbolEncount()
		{
			if( m_Encount < 0 ) {
				m_Encount = findEncount();
			}
		}

		/// <summary>
		/// Index of the enemy met on this step, or -1.
		/// </summary>
		public int checkSymbolEncount()
		{
			return ( m_Encount >= 0 ) ? m_Encount : findEncount();
		}

		private int findEncount()
		{
			foreach( aMbFieldActorEnemy enemy in m_resourceController.Enemy ) {
				if( enemy != null && enemy.X == m_X && enemy.Y == m_Y ) {
					return enemy.Index;
				}
			}
			return -1;
		}

		public void update()
		{
			if( m_Move == ePlayerMove.None ) {
				updateIdle();
				return;
			}

			float speed = ( m_Move == ePlayerMove.Turn ) ? TurnSpeed : ( m_Move == ePlayerMove.Slip ) ? SlipSpeed : StepSpeed;
			m_Time += Time.deltaTime * speed;

			cMbFieldActor actor = Actor;
			if( m_Time < 1.0f ) {
				if( actor != null ) {
					float t = Common.Utility.easeInOut( m_Time );
					actor.transform.localPosition = Vector3.Lerp( m_FromPosition, cellPosition(), t );
					actor.transform.localRotation = Quaternion.Lerp( m_FromRotation, cellRotation(), t );
				}
				return;
			}

			bool stepped = ( m_Move != ePlayerMove.Turn );
			m_Move = ePlayerMove.None;
			placeActor();
			if( stepped ) {
				procCallback();
				if( m_StopCallback != null ) {
					m_StopCallback( m_Controller );
				}
			}
		}

		private void updateIdle()
		{
			cMbFieldActor actor = Actor;
			if( !m_Boring || actor == null ) return;

			m_IdleTime += Time.deltaTime;
			if( m_IdleTime >= BoringTime ) {
				m_IdleTime = 0.0f;
				actor.BoringValue = true;
			}
		}

		private void step( eDir dir, eDir moveDir, ePlayerMove move )
		{
			aFieldController.sVector2 v = aFieldController.getVector( dir );
			m_PrevX = m_X;
			m_PrevY = m_Y;
			m_X += v.X;
			m_Y += v.Y;
			m_Move = move;
			m_Encount = -1;
			beginAnimation();
			arrive();

			cMbFieldActor actor = Actor;
			if( actor != null ) {
				actor.MoveDir = moveDir;
				actor.ForwardValue = ( move == ePlayerMove.Forward || move == ePlayerMove.Slip );
				actor.BackValue = ( move == ePlayerMove.Back );
				actor.SideStepLValue = ( move == ePlayerMove.SideStep && moveDir == eDir.Left );
				actor.SideStepRValue = ( move == ePlayerMove.SideStep && moveDir == eDir.Right );
			}
		}

		private void startTurn()
		{
			m_Move = ePlayerMove.Turn;
			beginAnimation();
			m_Data.setPlayerInfo( m_X, m_Y, m_Dir );
			updateDisplay();
		}

		private void beginAnimation()
		{
			m_Time = 0.0f;
			m_IdleTime = 0.0f;
			cMbFieldActor actor = Actor;
			if( actor != null ) {
				m_FromPosition = actor.transform.localPosition;
				m_FromRotation = actor.transform.localRotation;
			}
		}

		/// <summary>
		/// The player is on a new cell: it is stamped as walked and seen round about, and the
		/// cells in view are shown.
		/// </summary>
		private void arrive()
		{
			m_Data.setPlayerInfo( m_X, m_Y, m_Dir );
			m_Data.putStamp( m_X, m_Y );
			m_Data.putStamp( m_X, m_Y, (byte)eStamp.Seek );
			updateDisplay();
		}

		/// <summary>
		/// Shows the cells inside the clip in front of, beside and behind the player, hides the
		/// others, and tells the listeners.
		/// </summary>
		private void updateDisplay()
		{
			cFieldObjectController[,] objects = m_resourceController.FieldObjects;
			for( int y = 0; y < cFieldData.FieldSize; y++ ) {
				for( int x = 0; x < cFieldData.FieldSize; x++ ) {
					bool isInClip = inClip( x - m_X, y - m_Y );
					if( objects[x, y].getDisplay() != isInClip ) {
						objects[x, y].setDisplay( isInClip );
						if( OnUpdateFieldObjectDisplayCallback != null ) {
							OnUpdateFieldObjectDisplayCallback( isInClip, x, y );
						}
					}
				}
			}
			if( OnUpdateDisplayCallback != null ) {
				OnUpdateDisplayCallback();
			}
		}

		private bool inClip( int dx, int dy )
		{
			int front, side;
			switch( m_Dir ) {
				case eDir.Forward:	front = -dy;	side = dx;		break;
				case eDir.Back:		front = dy;		side = -dx;		break;
				case eDir.Right:	front = dx;		side = dy;		break;
				default:			front = -dx;	side = -dy;		break;
			}
			return front >= -m_Clip.Back && front <= m_Clip.Front && Mathf.Abs( side ) <= m_Clip.Side;
		}

		private Vector3 cellPosition()
		{
			return new Vector3( m_X, m_Data.getHeightAroundCoord( m_X, m_Y ), -m_Y );
		}

		private Quaternion cellRotation()
		{
			return Quaternion.Euler( 0.0f, -90.0f * (int)m_Dir, 0.0f );
		}

		/// <summary>
		/// Stands the kunoichi on the player's cell, facing the player's way, at rest.
		/// </summary>
		private void placeActor()
		{
			cMbFieldActor actor = Actor;
			if( actor == null ) return;

			actor.X = m_X;
			actor.Y = m_Y;
			actor.PrevX = m_PrevX;
			actor.PrevY = m_PrevY;
			actor.Dir = m_Dir;
			actor.ForwardValue = false;
			actor.transform.localPosition = cellPosition();
			actor.transform.localRotation = cellRotation();
		}

		public void destroy()
		{
			m_Destroyed = true;
			m_Callback = null;
			m_StopCallback = null;
			m_Controller = null;
			OnUpdateDisplayCallback = null;
			OnUpdateFieldObjectDisplayCallback = null;
		}
	}
}
