/*
 * Drives one mission row in a list. Awake looks up the row's child objects, labels and two buttons
 * by name through the indexer and installs a do-nothing challenge handler. The owner then fills
 * the row through setText, setProgress, setThumb and switchButton, and may replace the handler
 * with setOnChallenge. Each frame, Update samples both buttons into press flags that the owner
 * polls, and OnChallenge runs the installed handler with this row's ID.
 */
namespace Samurai.App.Home {

	using Samurai.App.Common;
	using Samurai.UI;
	using System;
	using System.Collections;
	using UnityEngine;

	public class cPrefabControllerHomeMainUIGenericMissionItem :
		aPrefabController {

		public cPrefabControllerHomeMainUIGenericMissionItem( aSceneController parentScene ) : base( parentScene ) {
		}

		public bool PressChallenge {
			get { return m_PressChallenge; }
		}

		public bool PressAcceptance {
			get { return m_PressAcceptance; }
		}

		/// <summary>
		/// Steps through the handler's enumerator and yields each value, so a caller running this
		/// as a coroutine waits for the whole handler. With the default handler it ends on its
		/// first step.
		/// </summary>
		public IEnumerator OnChallenge() {
			var e = m_on_challenge( m_ID );
			while( e.MoveNext() ) {
				yield return e.Current;
			}
		}

		public uint ID {
			get { return m_ID; }
			set { m_ID = value; }
		}

		public eMissionType MissionType {
			get;
			set;
		}

		public eMissionCategory MissionCategory {
			get;
			set;
		}

		public eItemCategory ItemCategory {
			get;
			set;
		}

		public uint ItemId {
			get;
			set;
		}

		public int Count {
			get;
			set;
		}

		public override void Awake() {
			var indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_ChallengeObject = indexer.getGameObject( "Challenge" );
			m_CompleteObject = indexer.getGameObject( "Complete" );
			m_GetAcceptanceObject = indexer.getGameObject( "Acceptance" );
			m_ItemObject = indexer.getGameObject( "Item" );

			m_Title = indexer.getGameObject( "Title" ).GetComponent<UILabel>();
			m_Count = indexer.getGameObject( "Count" ).GetComponent<UILabel>();
			m_CountMax = indexer.getGameObject( "CountMax" ).GetComponent<UILabel>();
			m_ItemCount = indexer.getGameObject( "ItemCount" ).GetComponent<UILabel>();

			m_ChallengeButton = indexer.getGameObject( "ChallengeButton" ).GetComponent<cMbUIControlButton>();
			m_AcceptanceButton = indexer.getGameObject( "AcceptanceButton" ).GetComponent<cMbUIControlButton>();

			// Default handler, so OnChallenge has something to run when setOnChallenge is never
			// called; a later setOnChallenge replaces it.
			m_on_challenge = noop;

			ShowInit();
		}

		private IEnumerator noop( uint id ) {
			yield break;
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if( IsInitialize == false ) {
				return;
			}

			// Tween中はタッチ処理をしない
			if( IsPlaying == true ) {
				return;
			}

			// Both flags are recomputed every frame and are true only while the button reports
			// Release. While the row is uninitialized or a tween is playing, they keep their last
			// values because of the early returns.
			m_PressChallenge = ( m_ChallengeButton.State == eBtnState.Release );
			m_PressAcceptance = ( m_AcceptanceButton.State == eBtnState.Release );
		}

		public void setText( string title, string reward ) {
			m_Title.text = title;
			m_ItemCount.text = reward;
		}

		public void setThumb( cPrefabControllerCommonItemThumb obj ) {
			// The thumbnail is reparented under the Item slot and reset to zero position and unit
			// scale, so it sits at the slot's origin at the slot's size; it is then registered as
			// a child controller.
			obj.Object.transform.parent = m_ItemObject.transform;
			obj.Object.transform.localPosition = Vector3.zero;
			obj.Object.transform.localScale = Vector3.one;
			AddChildPrefabController( obj );
		}

		public void add( UIScrollView view, UIGrid grid ) {
			grid.AddChild( Object.transform );
		}

		public void setProgress( int count, int max, bool comp ) {
			// Numerator and denominator go to separate labels through localized format strings;
			// for example, count 3 and max 10 fill the two labels with 3 and 10.
			m_Count.text = string.Format( Text.Get( "CommonNumerator" ), count );
			m_CountMax.text = string.Format( Text.Get( "CommonDenominator" ), max );

			CSTransform.SetSafeActive( m_CompleteObject, comp );
		}

		public void setOnChallenge( Func<uint,IEnumerator> on_challenge ) {
			m_on_challenge = on_challenge;
		}

		public void switchButton( bool comp, bool challenge, bool acquisition ) {
			acquisition = false;
			// Challenge shows only for an unfinished mission that can be challenged. Comp false
			// with challenge true shows it, and comp true hides it whatever challenge is.
			CSTransform.SetSafeActive( m_ChallengeObject, ( challenge && ( comp == false ) ) );
			// With acquisition false at this point, the acceptance object is shown exactly when
			// comp is true.
			CSTransform.SetSafeActive( m_GetAcceptanceObject, ( comp && ( acquisition == false ) ) );
		}

		private uint m_ID;
		private GameObject m_ChallengeObject;
		private GameObject m_CompleteObject;
		private GameObject m_GetAcceptanceObject;
		private GameObject m_ItemObject;
		private UILabel m_Title;
		private UILabel m_Count;
		private UILabel m_CountMax;
		private UILabel m_ItemCount;
		private cMbUIControlButton m_ChallengeButton;
		private cMbUIControlButton m_AcceptanceButton;
		private bool m_PressChallenge;
		private bool m_PressAcceptance;

		private Func<uint,IEnumerator> m_on_challenge;
	}

}
