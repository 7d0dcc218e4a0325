/*
 * Shows one multiplayer command entry, either a single command or a bundle of two, each with a
 * level label, name, flavor text and a hex icon. After create or createArray instantiates the
 * prefab, Awake binds the widgets by name and Start calls InitializeEnd. InitializeCommand or
 * InitializeCommandBundle then waits for IsInitialize, fills the labels, moves the caller-assigned
 * hex icon objects under their anchors, and shows or hides the item. Focus and fix flags color the
 * frame, and Update latches button releases into a flag that the Press getter reads and clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUIMultiPlayCommandItem : aPrefabController {
		/// <summary>
		/// InitializeCommandBundle writes indices 0 and 1 directly, so the bundle code assumes this
		/// value is 2.
		/// </summary>
		private const int COMMAND_CNT = 2;

		/// <summary>
		/// When true, ChangeCommand does nothing, so a fixed item keeps the frame it was given at
		/// initialization.
		/// </summary>
		private bool m_IsFix;
		private bool m_IsForcus;
		/// <summary>
		/// Set by Update and cleared only when Press is read, so a release seen in one frame is
		/// still reported on a later read.
		/// </summary>
		private bool m_Press;

		/// <summary>
		/// Tells ChangeCommand which frame and status pair to recolor.
		/// </summary>
		private eMode m_Mode;

		#region "myCommands"
		private UILabel m_Status;
		private cMbUIControlButton m_Button;
		private UISprite m_Frame;
		private cSamuraiCommand m_Command;
		private GameObject m_ListItem;
		private UILabel m_Level;
		private UILabel m_Name;
		private UILabel m_Info;
		private GameObject m_CommandIcon;
		#endregion

		#region "myCommandsBundles"
		private UILabel m_StatusBundle;
		private cMbUIControlButton m_ButtonBundle;
		private UISprite m_FrameBundle;
		private cSamuraiCommand[] m_CommandBundle = new cSamuraiCommand[COMMAND_CNT];
		private GameObject m_ListItemBundle;
		private UILabel[] m_LevelBundle = new UILabel[COMMAND_CNT];
		private UILabel[] m_NameBundle = new UILabel[COMMAND_CNT];
		private UILabel[] m_InfoBundle = new UILabel[COMMAND_CNT];
		private GameObject[] m_CommandIconBundle = new GameObject[COMMAND_CNT];

		#endregion

		/// <summary>
		/// Both fields are assigned from outside, for example through LoadHexIcon. m_HexIcon is
		/// used in both modes, and in bundle mode it fills the first slot.
		/// </summary>
		public cPrefabControllerCommonUIHexIcon m_HexIcon;
		public cPrefabControllerCommonUIHexIcon m_HexIconBundle;

		#region "Constructor"

		public cPrefabControllerHomeUIMultiPlayCommandItem(aSceneController parentScene) : base(parentScene) {
		}

        /// <summary>
        /// Loads the item prefab bundle, yields until loading ends, instantiates the prefab into
        /// this controller, then unloads the bundle.
        /// </summary>
        public System.Collections.IEnumerator create() {
            cResourceManager resourceMgr = ParentScene.ResourceManager;
            cAssetBundle assetBundle = resourceMgr.Load("UI/Home/UIMultiPlayCommandItem");
            while( assetBundle.IsLoading ) {
                yield return null;
            }
            resourceMgr.InstantiatePrefabUI(assetBundle.Object, this);
            assetBundle.Unload();
        }

		// END : Constructor
		#endregion

        public override void Awake() {
			// Widgets are found by their names in the prefab's indexer, so a renamed widget in the
			// prefab breaks this lookup.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Frame = indexer.getComponent<UISprite> ("Frame");
			m_Level = indexer.getComponent<UILabel> ("Level");
			m_Name = indexer.getComponent<UILabel> ("Name");
			m_Info = indexer.getComponent<UILabel> ("Info");
			m_Status = indexer.getComponent<UILabel> ("Status");
			m_Button = indexer.getComponent<cMbUIControlButton> ("Button");
			m_CommandIcon = indexer.getGameObject ("Com_Anchor");

			m_FrameBundle = indexer.getComponent<UISprite> ("FrameBundle");
			m_StatusBundle = indexer.getComponent<UILabel> ("StatusBundle");
			m_ButtonBundle = indexer.getComponent<cMbUIControlButton> ("ButtonBundle");
			for (int i = 0; i < COMMAND_CNT; i++) {
				int number = i + 1;
				// Names are 1-based: for i = 0 this looks up "Level1", "Name1", "Info1" and
				// "Com_Anchor1".
				m_LevelBundle[i] = indexer.getComponent<UILabel> ("Level" + number);
				m_NameBundle[i] = indexer.getComponent<UILabel> ("Name" + number);
				m_InfoBundle[i] = indexer.getComponent<UILabel> ("Info" + number);
				m_CommandIconBundle [i] = indexer.getGameObject ("Com_Anchor" + number);
			}

			m_ListItem = indexer.getGameObject ("Command");
			m_ListItemBundle = indexer.getGameObject ("CommandBundle");
			ShowInit();
		}

        public override void Start() {
			InitializeEnd();
		}

        public override void Update() {
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}

			// A release on either button counts, because only one of the two list items is active
			// at a time.
			if (m_Button.State == eBtnState.Release || m_ButtonBundle.State == eBtnState.Release) {
				m_Press = true;
			}
        }

		/// <summary>
		/// Loads the common UI directory, then loads "UIHexIcon" asynchronously and waits one more
		/// frame after it finishes. It then instantiates the icon into target and unloads the
		/// bundle.
		/// </summary>
		public static IEnumerator LoadHexIcon(cPrefabControllerCommonUIHexIcon target, aSceneController parent) {
            cResourceManager resourceMgr = parent.ResourceManager;
            cAssetBundle assetBundle = resourceMgr.LoadDirectory("UI/Common");
            while( assetBundle.IsLoading ) {
                yield return null;
            }
            assetBundle.LoadAssetAsync("UIHexIcon");
            while( assetBundle.IsLoadingAssets ) {
                yield return null;
            }
            yield return null;
            resourceMgr.InstantiatePrefabUI(assetBundle.GetObjectFromName("UIHexIcon"), target);
            assetBundle.Unload();
        }

        public override void OnDestroy() {
			
        }

        /// <summary>
        /// Loads the prefab bundle once and instantiates it into every element on the UI_Over
        /// layer, whereas create uses the default layer. An empty array returns without loading
        /// anything.
        /// </summary>
        public static IEnumerator createArray(cPrefabControllerHomeUIMultiPlayCommandItem[] target, aSceneController parent) {
            int len = target.Length;
            if( len == 0 ) {
                yield break;
            }
            cResourceManager resourceMgr = parent.ResourceManager;
            cAssetBundle assetBundle = resourceMgr.Load("UI/Home/UIMultiPlayCommandItem");
            while( assetBundle.IsLoading ) {
                yield return null;
            }
            for( int i = 0; i < len; i++ ) {
                resourceMgr.InstantiatePrefabUI(assetBundle.Object, target[i], eLayer.UI_Over);
            }
            assetBundle.Unload();
        }

		/// <summary>
		/// The fields are set before waiting for initialization, so m_Mode and m_Command reflect
		/// these arguments even when the item ends up hidden because com is null or its action is
		/// None.
		/// </summary>
		public IEnumerator InitializeCommand( cSamuraiCommand com, cSamurai samurai, bool isforcus = false, bool isfix = false ) {
			SwitchListItem (false);

			m_Mode = eMode.Normal;
			m_IsFix = isfix;
			m_IsForcus = isforcus;
			m_Command = com;
			
			cGameParamManager paramMgr = ParentScene.ParamManager;
			while (!IsInitialize) {
				yield return null;
			}
			if( m_Command == null ) {
				Hide();
				yield break;
			}
			if (m_Command.Action == eCommandAction.None) {
				Hide();
				yield break;
			}
			// Moves the hex icon under the single command anchor and keeps its local position, so
			// it lands at the anchor's spot.
			CSTransform.SetParentNoChangeLocalTransform(m_HexIcon.Object, m_CommandIcon);
			SetCommandItem( m_IsForcus, m_IsFix, m_Frame, m_Status );
			cCommandActionData data = paramMgr.getCommandActionData( m_Command.Action );
			SetCommandParam( m_Command, data, m_Level, m_Name, m_Info );
			SetHexIcon( data, samurai, m_IsFix, m_HexIcon, m_CommandIcon );
			Show();
		}

		/// <summary>
		/// Both commands must be non-null and have an action other than None, or the whole item is
		/// hidden. m_Command holds com1, so getCommand reports the first command.
		/// </summary>
		public IEnumerator InitializeCommandBundle( cSamuraiCommand com1, cSamuraiCommand com2, cSamurai samurai, bool isforcus = false, bool isfix = false ) {
			SwitchListItem(true);

			m_Mode = eMode.Bundle;
			m_IsFix = isfix;
			m_IsForcus = isforcus;
			m_Command = com1;
			m_CommandBundle[0] = com1;
			m_CommandBundle[1] = com2;
			m_IsForcus = isforcus;

			cGameParamManager paramMgr = ParentScene.ParamManager;
			while (!IsInitialize) {
				yield return null;
			}
			if( m_CommandBundle[0] == null ) {
				Hide();
				yield break;
			}
			if (m_CommandBundle[0].Action == eCommandAction.None) {
				Hide();
				yield break;
			}
			if( m_CommandBundle[1] == null ) {
				Hide();
				yield break;
			}
			if (m_CommandBundle[1].Action == eCommandAction.None) {
				Hide();
				yield break;
			}
			CSTransform.SetParentNoChangeLocalTransform(m_HexIcon.Object, m_CommandIconBundle[0]);
			CSTransform.SetParentNoChangeLocalTransform(m_HexIconBundle.Object, m_CommandIconBundle[1]);

			// Both hex icons share one frame and status, but each gets its own labels, action data
			// and anchor through index i.
			cCommandActionData[] data = new cCommandActionData[COMMAND_CNT];
			SetCommandItem( m_IsForcus, m_IsFix, m_FrameBundle, m_StatusBundle );
			cPrefabControllerCommonUIHexIcon[] hexIcon = new cPrefabControllerCommonUIHexIcon[COMMAND_CNT];
			hexIcon[0] = m_HexIcon;
			hexIcon[1] = m_HexIconBundle;
			for (int i = 0; i < COMMAND_CNT; i++) {
				data[i] = paramMgr.getCommandActionData( m_CommandBundle[i].Action );
				SetCommandParam( m_CommandBundle[i], data[i], m_LevelBundle[i], m_NameBundle[i], m_InfoBundle[i] );
				SetHexIcon ( data[i], samurai, m_IsFix, hexIcon[i], m_CommandIconBundle[i] );
			}
			Show();
		}

		private void SetHexIcon(cCommandActionData data, cSamurai samurai, bool isFix, 
								cPrefabControllerCommonUIHexIcon hexIcon, GameObject icon) {
			// The icon's depth is copied from the anchor widget, so the icon draws at the same
			// depth as the anchor.
			hexIcon.setIconDataFull( data, samurai, isFix );
			UpdateCommandPosition( icon, hexIcon );
			hexIcon.Show();
		}

		private void SwitchListItem( bool isBundle ) {
			// Exactly one of the two list item objects is active: the single one when isBundle is
			// false, and the bundle one when it is true.
			bool isCommand = !isBundle;
			CSTransform.SetSafeActive( m_ListItem, isCommand );
			CSTransform.SetSafeActive( m_ListItemBundle, isBundle );
		}

		private void SetCommandParam( cSamuraiCommand command, cCommandActionData data, UILabel level, UILabel name, UILabel info ) {
			// The "MultiPlayCommandLevel" text is used as a format string, with the command level
			// in {0}.
			level.text	= string.Format( Text.Get("MultiPlayCommandLevel"), command.Level );
			name.text	= data.Name;
			info.text	= data.Flavor;
		}

		/// <summary>
		/// Always passes isFix as false, so an item that is not fixed shows yellow when focused and
		/// white otherwise.
		/// </summary>
		public void ChangeCommand( bool isForcus ) {
			if (m_IsFix) {
				return;
			}
			if (m_Mode == eMode.Bundle) {
				SetCommandItem( isForcus, false, m_FrameBundle, m_StatusBundle );
				return;
			}
			SetCommandItem( isForcus, false, m_Frame, m_Status);
		}

		/// <summary>
		/// Focus wins over fix: focus gives a yellow frame and the focus text, fix gives a red
		/// frame and the fix text, and neither gives a white frame with the status label hidden.
		/// </summary>
		private void SetCommandItem( bool isForcus, bool isFix, UISprite frame, UILabel status ) {
			if (isForcus) {
				frame.color = Color.yellow;
				status.text = Text.Get("MultiPlayCommandFocus");
				CSTransform.SetSafeActive( status.gameObject, true );
				return;
			}
			if (isFix) {
				frame.color = Color.red;
				status.text = Text.Get("MultiPlayCommandFix");
				CSTransform.SetSafeActive( status.gameObject, true );
				return;
			}
			frame.color = Color.white;
			CSTransform.SetSafeActive( status.gameObject, false );
		}

		private void UpdateCommandPosition( GameObject icon, cPrefabControllerCommonUIHexIcon hexIcon ) {
			// The anchor must carry a UIWidget, whose depth is applied to the icon.
			int depth = icon.GetComponent<UIWidget>().depth;
			hexIcon.SetDepth( depth );
		}

		public eCommandAction getCommand() {
			return m_Command.Action;
		}

		/// <summary>
		/// Reading this property clears the flag, so each release reads as true only once.
		/// </summary>
		public bool Press {
			get {
				bool press = m_Press;
				m_Press = false;
				return press;
			}
		}

		private enum eMode {
			Normal,
			Bundle
		}
	}
}
