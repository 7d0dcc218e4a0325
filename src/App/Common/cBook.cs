/*
 * Filters master data by the player's collection flags. update takes a snapshot of the flag sets
 * from a cBookParam, and each getter returns the master record from the parameter manager only
 * when the flag for its id is set, otherwise null. The getters rely on update having run first,
 * because the flag fields start unset. Enemies use a per-sort-number element bitmask instead of a
 * cFlag, and quests are filtered by open state, genre and clear flag.
 */
namespace Samurai.App.Common
{
	using Network;
	public class cBook
	{
		cGameParamManager m_ParamManager;
		cFlag m_SamuraiFlag;
		cFlag m_WeaponFlag;
		byte[] m_EnemyFlag;
		cFlag m_BoostItemFlag;
		cFlag m_MobileItemFlag;
		cFlag m_EquipItemFlag;
		cFlag m_MaterialItemFlag;
		cFlag m_SamuraiPartsFlag;		
		cFlag m_WeaponProgressItemFlag;

		public cBook()
		{
			// The parameter manager is captured once at construction, so a cBook must be created
			// after the game manager has one.
			m_ParamManager = cGameManager.GetInstance().ParamManager;
		}
		
		public void update( cBookParam param )
		{
			m_SamuraiFlag = new cFlag( param.Samurai );
			m_WeaponFlag = new cFlag( param.Weapon );
			// The enemy bytes are cloned so that later changes to the param array do not alter
			// this snapshot.
			m_EnemyFlag = (byte[])param.Enemy.Clone();

			m_BoostItemFlag = new cFlag( param.BoostItem );
			m_MobileItemFlag = new cFlag( param.MobileItem );
			m_EquipItemFlag = new cFlag( param.EquipItem );
			m_MaterialItemFlag = new cFlag( param.MaterialItem );
			m_SamuraiPartsFlag = new cFlag( param.SamuraiParts );
			m_WeaponProgressItemFlag = new cFlag( param.WeaponProgressItem );
		}

		public cSamuraiData getSamurai( eSamurai id )
		{
			if( !m_SamuraiFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getSamuraiData( id );
		}

		public cWeaponData getWeapon( eWeapon id )
		{
			if( !m_WeaponFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getWeaponData( id );
		}

		public cEnemyData getEnemy( eEnemy id )
		{
			// The master record is read before any flag check, so the id must have enemy data.
			cEnemyData buff = m_ParamManager.getEnemyData( id );
			int sortNo = buff.SortNo;
			// Index 0 and indices past the array are treated as not collected.
			if( 0 < sortNo && sortNo < m_EnemyFlag.Length )
			{
				// Each byte holds one bit per element. For example, an element value of 2 tests
				// bit mask 4, and a set bit means that element variant was seen. Element values of
				// 8 or more shift out of the byte, so the mask becomes 0 and the result is null.
				byte elementBit = (byte)( 1 << (int)buff.Element );
				return ( ( m_EnemyFlag[sortNo] & elementBit ) == 0 )? null : buff;
			}

			return null;
		}

		public cBoostItemData getBoostItemData( eBoostItem id )
		{
			if( !m_BoostItemFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getBoostItemData( id );
		}

		public cMobileItemData getMobileItemData( eMobileItem id )
		{
			if( !m_MobileItemFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getMobileItemData( id );
		}

		public cEquipItemData getEquipItemData( eEquipItem id )
		{
			if( !m_EquipItemFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getEquipItemData( id );
		}

		public cMaterialItemData getMaterialItemData( eMaterialItem id )
		{
			if( !m_MaterialItemFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getMaterialItemData( id );
		}

		public cSamuraiPartsData getSamuraiPartsData( eSamuraiParts id )
		{
			if( !m_SamuraiPartsFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getSamuraiPartsData( id );
		}

		public cWeaponProgressItemData getWeaponProgressItemData( eWeaponProgressItem id )
		{
			if( !m_WeaponProgressItemFlag.check( (int)id ) )
			{
				return null;
			}
			return m_ParamManager.getWeaponProgressItemData( id );
		}
		
		public cQuestInfomation getQuest( int id )
		{
			cQuestInfomation quest = m_ParamManager.QuestTable.get( id );
			if( quest == null )
			{
				return null;
			}
			if( !quest.isOpened )
			{
				return null;
			}
			// A quest counts only if it is opened, belongs to one of the listed genres and has the
			// ClearLv1 flag; quests of any other genre always return null.
			switch( quest.Genre )
			{
				case eQuestGenre.Advent:
				case eQuestGenre.Chara:
				case eQuestGenre.Scenario:
				case eQuestGenre.Kunoichi:
				case eQuestGenre.Event:
					if( quest.checkQuestFlag( eQuestClearFlag.ClearLv1 ) )
					{
						return quest;
					}
					break;
			}
			return null;
		}
	}
}
