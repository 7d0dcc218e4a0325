/*
 * Gives the home unit screen item thumbnails a serial that is copied into the scene object's name,
 * and a coroutine that fills an array with new thumbnails. The coroutine loads the ItemThumb asset
 * bundle once, creates one thumbnail per slot from it, sets each one's scale, and then unloads the
 * bundle. OwnerSerial finds which player samurai has this thumbnail's weapon equipped.
 */
namespace Samurai.App.Home {
	public class cPrefabControllerHomeUIUnitItemThumb : Samurai.App.Common.cPrefabControllerCommonItemThumb {
		private int m_Serial;
		public cPrefabControllerHomeUIUnitItemThumb( aSceneController parentScene ) : base( parentScene ) {
		}
		public int Serial {
			get {
				return m_Serial;
			}
			set {
				m_Serial = value;
				// The object's name becomes the serial in decimal, so serial 42 names the object
				// "42".
				this.Object.name = value.ToString();
			}
		}
		public void setMode( Samurai.App.Common.eWeaponSort sort ) {
			this.SortType = sort;
		}
		public static System.Collections.IEnumerator createItemArray( aSceneController parentScene,
															   Samurai.App.Common.iPrefabControllerCommonThumb[] array,
															   eLayer layer = eLayer.UI, float scale_xy = 1.0f ) {
			// A null or empty array ends the coroutine before any bundle is loaded.
			if ( array == null ) yield break;
			if ( array.Length == 0 ) yield break;

			cAssetBundle ab = null;

			// 동적 작성.
			cResourceManager rm = parentScene.ResourceManager;
			ab = rm.Load( "UI/Common/ItemThumb" , false );
			while ( ab.IsLoading ) yield return null; yield return null;

			for ( int i = 0; i < array.Length; i++ ) {
				// Each slot of the caller's array is replaced in place, so the caller reads the
				// results from the array it passed in.
				array[i] = new cPrefabControllerHomeUIUnitItemThumb( parentScene );
				rm.InstantiatePrefabUI( ab.Object, array[i], layer, string.Empty );
				array[i].setThumbScale( scale_xy );
			}
			// The bundle is unloaded only after every slot has been instantiated from ab.Object.
			ab.Unload( false );
		}
		public uint OwnerSerial{
			get{
				// 나자신이 장착되어 있는지 판별한다.
				if( this.Weapon == null ) return 0;
				// Returns 0 when there is no weapon, when it is unequipped, or when there is no
				// game manager.
				if( this.Weapon.Equip == false ) return 0;
				cGameManager gm = cGameManager.GetInstance();
		   		if( gm == null ) return 0;

				// 누구의 주인에게 장착되어 있는지 확인한다.
				foreach( Samurai.App.Common.cSamurai ch in gm.ParamManager.Player.SamuraiList ){
					Samurai.App.Common.cWeapon wp = ch.getWeapon();
					if( wp == null ) continue;
					// Weapons are matched by serial, and the first samurai that matches wins. If
					// none matches, the result is 0.
					if( this.Weapon.Serial == wp.Serial ) return ch.Serial;
				}
				return 0;
			}
		}
	}
}
