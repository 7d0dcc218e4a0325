/*
 * Lists the samurai a personal weapon is tied to. load reads exactly six ushort IDs, and check
 * reports whether a given ID other than None is among them, so load must run before check.
 */
namespace Samurai.App.Common
{
	public class cWeaponPersonalData {
		private			const		int		SamuraiMax		= 6;
		private			eSamurai[]			m_Samurai;

		public			eSamurai[]	Samurai {
			get { return m_Samurai; }
		}

		public			void		load( cBinaryReader reader ) {
			m_Samurai	= new	eSamurai[SamuraiMax];
			for( int i = 0; i < SamuraiMax; ++i ) {
				m_Samurai[i]	= (eSamurai)reader.getUShort();
			}
		}
		public			bool		check( eSamurai id ) {
			if( id != eSamurai.None ) {
				for( int i = 0; i < SamuraiMax; ++i ) {
					
					if( m_Samurai[i] == id ) { return true; }
				}
			}
			return	false;
		}

	
		public cWeaponPersonalData()
		{
		}
	}

}
