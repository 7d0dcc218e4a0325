/*
 * Builds a fixed table that pairs scene name strings with delegates, each of which constructs the
 * matching scene controller. The constructor fills the table, but it creates no controller. A
 * caller reads List, picks an entry by its SceneName, and invokes that entry's Factory to get a
 * new aSceneController. BOOT_SCENE_NAME holds the same string as one entry's name, so a lookup by
 * that name finds the title entry-point controller.
 */
namespace Samurai.App {
	
	public class cSceneFactory {
		/// <summary>
		/// Takes no arguments and returns the base controller type, so each lambda in the table can
		/// return its own concrete controller class while the table stays one array type.
		/// </summary>
		public delegate aSceneController dFactoryMethod();
		
		/// <summary>
		/// Holds one name-to-factory pair. Both fields are set only by the constructor and exposed
		/// only through getters, so a container never changes after creation.
		/// </summary>
		public class cContainer {
			private string				m_sceneName;
			private dFactoryMethod		m_factory;
			
			/// <summary>
			/// Neither argument is checked, so a null name or null factory is stored as given and
			/// only fails when a caller uses it.
			/// </summary>
			public cContainer( string _sceneName, dFactoryMethod _factory ) {
				m_sceneName	= _sceneName;
				m_factory	= _factory;
			}
			
			public string SceneName {
				get { return m_sceneName; }
			}
			
			public dFactoryMethod Factory {
				get { return m_factory; }
			}
		}
		
		/// <summary>
		/// The field is static but not readonly, so code can reassign it. Its value must stay equal
		/// to an entry name in the table for a lookup by it to succeed.
		/// </summary>
		public static string BOOT_SCENE_NAME	= "TitleEntryPoint";
		
		/// <summary>
		/// The names in this array are distinct, so a match on SceneName finds at most one entry.
		/// Adding a second entry with an existing name would make the result of a name lookup
		/// depend on the search.
		/// </summary>
		private cContainer[] m_sceneFactory;

		/// <summary>
		/// Returns the array itself, not a copy, so replacing an element through List changes the
		/// table for everyone using this instance.
		/// </summary>
		public cContainer[] List{ get { return this.m_sceneFactory; } }
		
		public cSceneFactory() {
			// Each lambda runs new on every call, so invoking the same Factory twice gives two
			// separate controllers. Entries are listed in alphabetical order of name, but nothing
			// in this class depends on that order.
			m_sceneFactory = new cContainer[] {
				new cContainer( "BattleMain" ,					() => { return new Battle.cSceneControllerBattleMain(); } ),
				new cContainer( "CommonDemo2DMain",				() => { return new Common.cSceneControllerCommonDemo2DMain(); } ),
				new cContainer( "CommonDemoMain",				() => { return new Common.cSceneControllerCommonDemoMain(); } ),
				new cContainer( "CommonHelp"	,				() => { return new Common.cSceneControllerCommonHelp(); } ),
				new cContainer( "CommonKunoichiDetail",			() => { return new Common.cSceneControllerCommonKunoichiDetail(); } ),
				new cContainer( "CommonMovieMain",				() => { return new Common.cSceneControllerCommonMovieMain(); } ),
				new cContainer( "CommonUIKunoichiIntimacy",		() => { return new Common.cSceneControllerCommonUIKunoichiIntimacy(); } ),
				new cContainer( "FieldMain",					() => { return new Field.cSceneControllerFieldMain(); } ),
				new cContainer( "FieldResult",					() => { return new Field.cSceneControllerFieldResult(); } ),
				new cContainer( "FieldWaveMain",				() => { return new Field.cSceneControllerFieldWaveMain(); } ),
				new cContainer( "HomeCasino",					() => { return new Home.cSceneControllerHomeCasino(); } ),
				new cContainer( "HomeCatalog",					() => { return new Home.cSceneControllerHomeCatalog(); } ),
				new cContainer( "HomeFriendList",				() => { return new Home.cSceneControllerHomeFriendList(); } ),
				new cContainer( "HomeFusionEvolve",				() => { return new Home.cSceneControllerHomeFusionEvolve(); } ),
				new cContainer( "HomeFusionUpgrade",			() => { return new Home.cSceneControllerHomeFusionUpgrade(); } ),
				new cContainer( "HomeGacha",					() => { return new Home.cSceneControllerHomeGacha(); } ),
				new cContainer( "HomeGiftBox",					() => { return new Home.cSceneControllerHomeGiftBox(); } ),
				new cContainer( "HomeGiftChoiceSelectList",		() => { return new Home.cSceneControllerHomeGiftChoiceSelectList(); } ),
				new cContainer( "HomeInventry",					() => { return new Home.cSceneControllerHomeInventry(); } ),
				new cContainer( "HomeMain",						() => { return new Home.cSceneControllerHomeMain(); } ),
				new cContainer( "HomeMarket",					() => { return new Home.cSceneControllerHomeMarket(); } ),
				new cContainer( "HomeMedalStore",				() => { return new Home.cSceneControllerHomeMedalStore(); } ),
				new cContainer( "HomeMigrate",					() => { return new Home.cSceneControllerHomeMigrate(); } ),
				new cContainer( "HomeMultiPlay",				() => { return new Home.cSceneControllerHomeMultiPlay(); } ),
				new cContainer( "HomeMyPageStore",				() => { return new Home.cSceneControllerHomeMyPageStore(); } ),
				new cContainer( "HomePartyOrganization",		() => { return new Home.cSceneControllerHomePartyOrganization(); } ),
				new cContainer( "HomePharmacy",					() => { return new Home.cSceneControllerHomePharmacy(); } ),
				new cContainer( "HomePlayerProfile",			() => { return new Home.cSceneControllerHomePlayerProfile(); } ),
				new cContainer( "HomeQuestSelect",				() => { return new Home.cSceneControllerHomeQuestSelect(); } ),
				new cContainer( "HomeRuneList",					() => { return new Home.cSceneControllerHomeRuneList(); } ),
				new cContainer( "HomeScenarioSelect",			() => { return new Home.cSceneControllerHomeScenarioSelect(); } ),
				new cContainer( "HomeSmith",					() => { return new Home.cSceneControllerHomeSmith(); } ),
				new cContainer( "HomeSpa",						() => { return new Home.cSceneControllerHomeSpa(); } ),
				new cContainer( "HomeStore",					() => { return new Home.cSceneControllerHomeStore(); } ),
				new cContainer( "HomeTraining",					() => { return new Home.cSceneControllerHomeTraining(); } ),
				new cContainer( "HomeUnitGrowthDetail",			() => { return new Home.cSceneControllerHomeUnitGrowthDetail(); } ),
				new cContainer( "HomeWeaponList",				() => { return new Home.cSceneControllerHomeWeaponList(); } ),
				new cContainer( "PVPMain",						() => { return new PVP.cSceneControllerPVPMain(); } ),
				new cContainer( "TitleDataDownloadMain",		() => { return new Title.cSceneControllerTitleDataDownloadMain(); } ),
				new cContainer( "TitleEntryPoint",				() => { return new Title.cSceneControllerTitleEntryPoint(); } ),
				new cContainer( "TitleLoginBonus",				() => { return new Title.cSceneControllerTitleLoginBonus(); } ),
				new cContainer( "TitleMain",					() => { return new Title.cSceneControllerTitleMain(); } ),
				new cContainer( "TitleTutorial",				() => { return new Title.cSceneControllerTitleTutorial(); } ),
				new cContainer( "TowerMain",					() => { return new Tower.cSceneControllerTowerMain(); } ),
			};
		}
	}
}
