using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// One cell of the field grid: its floor and symbol models, whether the player may enter it,
	/// whether it is shown, and the frame of its gate or chest animation.
	/// </summary>
	public class cFieldObjectController
	{
		/// <summary>
		/// Frame 0 is the closed gate (also the fired trap), frame 1 the open gate, pressed switch
		/// or opened chest.
		/// </summary>
		private static readonly cFieldAnimationStatus[] AnimationStatus = new cFieldAnimationStatus[] {
			new cFieldAnimationStatus( "Base Layer.Close", "Open", false ),
			new cFieldAnimationStatus( "Base Layer.Open", "Open", true ),
		};

		private GameObject	m_Floor;
		private GameObject	m_Symbol;
		private bool		m_Permission;
		private byte		m_Work;
		private bool		m_Display = true;

		public cFieldObjectController( cFieldData data, int x, int y )
		{
			eFieldObject obj = data.getFloor( x, y );
			if( obj >= eFieldObject.Gate1 && obj <= eFieldObject.Gate8 ) {
				m_Permission = data.GetGateState( obj );
			}
			else if( obj >= eFieldObject.GateB1 && obj <= eFieldObject.GateB8 ) {
				m_Permission = data.GetBarrierState( obj );
			}
			else if( obj >= eFieldObject.LockedGate1 && obj <= eFieldObject.LockedGate4 ) {
				m_Permission = data.GetLockedGateState( obj, x, y );
			}
			else {
				m_Permission = !( obj >= eFieldObject.Obstacle01 && obj <= eFieldObject.Obstacle40 );
			}
		}

		/// <summary>
		/// The symbol model while it stands, else the floor model; null on a cell without models.
		/// </summary>
		public GameObject GameObject {
			get { return ( m_Symbol != null ) ? m_Symbol : m_Floor; }
		}

		public bool Permission {
			get { return m_Permission; }
			set { m_Permission = value; }
		}

		public byte Work {
			get { return m_Work; }
			set { m_Work = value; }
		}

		internal void setModel( GameObject floor, GameObject symbol )
		{
			m_Floor = floor;
			m_Symbol = symbol;
			setDisplay( m_Display );
		}

		public bool getDisplay()
		{
			return m_Display;
		}

		internal void setDisplay( bool flag )
		{
			m_Display = flag;
			if( m_Floor != null ) m_Floor.SetSafeActive( flag );
			if( m_Symbol != null ) m_Symbol.SetSafeActive( flag );
		}

		/// <summary>
		/// Sets the frame at once, its animation already at its end.
		/// </summary>
		public void changeAnimation( int index )
		{
			Animator anim = getAnimator();
			if( anim != null ) {
				cFieldAnimationStatus status = AnimationStatus[index];
				anim.SetBool( status.FlagName, status.Flag );
				anim.Play( status.StateName, 0, 1.0f );
			}
		}

		/// <summary>
		/// Lets the model's animator run over to the frame.
		/// </summary>
		public void playAnimation( int index )
		{
			Animator anim = getAnimator();
			if( anim != null ) {
				cFieldAnimationStatus status = AnimationStatus[index];
				anim.SetBool( status.FlagName, status.Flag );
			}
		}

		public void removeSymbolObject()
		{
			if( m_Symbol != null ) {
				Object.Destroy( m_Symbol );
				m_Symbol = null;
			}
		}

		public void setSymbolAlpha( float alpha )
		{
			if( m_Symbol == null ) return;
			foreach( Renderer renderer in m_Symbol.GetComponentsInChildren<Renderer>() ) {
				Color color = renderer.material.color;
				color.a = alpha;
				renderer.material.color = color;
			}
		}

		internal void destroy()
		{
			removeSymbolObject();
			if( m_Floor != null ) {
				Object.Destroy( m_Floor );
				m_Floor = null;
			}
		}

		private Animator getAnimator()
		{
			GameObject obj = GameObject;
			return ( obj != null ) ? obj.GetComponentInChildren<Animator>() : null;
		}

		/// <summary>
		/// Model of a floor object; Empty for what has no model of its own (enemies, start, the
		/// hidden pit).
		/// </summary>
		public static eFieldModel getFieldModel( eFieldObject obj )
		{
			if( obj >= eFieldObject.Floor01 && obj <= eFieldObject.Floor16 )			return eFieldModel.Floor01 + ( obj - eFieldObject.Floor01 );
			if( obj >= eFieldObject.Chakra1 && obj <= eFieldObject.Chakra3 )			return eFieldModel.Chakra1 + ( obj - eFieldObject.Chakra1 );
			if( obj >= eFieldObject.LockedChest1 && obj <= eFieldObject.LockedChest4 )	return eFieldModel.LockedChest;
			if( obj >= eFieldObject.UniqueChest1 && obj <= eFieldObject.UniqueChest4 )	return eFieldModel.UniqueChest;
			if( obj >= eFieldObject.Warp1 && obj <= eFieldObject.Warp8 )				return eFieldModel.Warp;
			if( obj >= eFieldObject.TrapA1 && obj <= eFieldObject.TrapD2 )				return eFieldModel.TrapA1 + ( obj - eFieldObject.TrapA1 );
			if( obj >= eFieldObject.Power1 && obj <= eFieldObject.Power3 )				return eFieldModel.Power1 + ( obj - eFieldObject.Power1 );
			if( obj >= eFieldObject.Deco1 && obj <= eFieldObject.Deco8 )				return eFieldModel.Decoration1 + ( obj - eFieldObject.Deco1 );
			if( obj >= eFieldObject.LockedGate1 && obj <= eFieldObject.LockedGate4 )	return eFieldModel.LockedGate;
			if( obj >= eFieldObject.Switch1 && obj <= eFieldObject.Switch8 )			return eFieldModel.GateSwitch;
			if( obj >= eFieldObject.Gate1 && obj <= eFieldObject.Gate8 )				return eFieldModel.Gate;
			if( obj >= eFieldObject.SwitchB1 && obj <= eFieldObject.SwitchB8 )			return eFieldModel.BarrierSwitch;
			if( obj >= eFieldObject.GateB1 && obj <= eFieldObject.GateB8 )				return eFieldModel.Barrier;
			if( obj >= eFieldObject.Up1 && obj <= eFieldObject.Up4 )					return eFieldModel.UpStair;
			if( obj >= eFieldObject.Down1 && obj <= eFieldObject.Down4 )				return eFieldModel.DownStair;
			if( obj >= eFieldObject.Obstacle01 && obj <= eFieldObject.Obstacle40 )		return eFieldModel.Obstacle01 + ( obj - eFieldObject.Obstacle01 );
			if( obj >= eFieldObject.OnlyMaleBarrier0 && obj < eFieldObject.Max )		return eFieldModel.Barrier;
			switch( obj ) {
				case eFieldObject.Goal:			return eFieldModel.Goal;
				case eFieldObject.ItemChest:	return eFieldModel.ItemChest1;
				case eFieldObject.MoneyChest:	return eFieldModel.MoneyChest1;
				case eFieldObject.EventTarget:	return eFieldModel.EventTarget;
				case eFieldObject.Portal:		return eFieldModel.Portal;
			}
			return eFieldModel.Empty;
		}

		/// <summary>
		/// Bundle directory and asset name of a model, from the field's base name: "Field/No001/F001_"
		/// and Floor01 give "Field/No001" and "F001_Floor01".
		/// </summary>
		public static string[] getModelDirectoryAndName( eFieldModel mdl, string basename )
		{
			int slash = basename.LastIndexOf( '/' );
			return new string[] { basename.Substring( 0, slash ), basename.Substring( slash + 1 ) + mdl.ToString() };
		}
	}
}
