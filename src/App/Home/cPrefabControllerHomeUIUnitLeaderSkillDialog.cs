/*
 * Shows a dialog on the UI_Over layer with a samurai's leader skill name and flavor text. The
 * static Execute runs the whole sequence. Create loads and instantiates the prefab. The instance
 * Execute waits for initialization and for any animation to finish, fills the labels, and shows
 * the dialog. It then waits until Update reports a tap or the back button, and hides the dialog.
 * After that the dialog is destroyed. Awake resolves the labels that Execute writes to.
 */
namespace Samurai.App.Home {
	using UI;

	public class cPrefabControllerHomeUIUnitLeaderSkillDialog : Samurai.App.Common.cPrefabControllerCommonItemThumb {
		UILabel m_LabelLeaderSkillName;
		UILabel m_LabelLeaderSkillText;

		bool m_IsBack;

		cTapChecker m_TapChecker;

		public cPrefabControllerHomeUIUnitLeaderSkillDialog( aSceneController parentScene )
		: base( parentScene ){
		}

		public static System.Collections.IEnumerator Execute( Samurai.App.Common.cSamurai samurai, aSceneController parentScene ){
			cPrefabControllerHomeUIUnitLeaderSkillDialog dialog = new cPrefabControllerHomeUIUnitLeaderSkillDialog( parentScene );
			yield return dialog.Create();
			yield return dialog.Execute( samurai );
			dialog.Destroy( true );
		}

		public System.Collections.IEnumerator Create(){
			// 루트.
			if( cUtility.GetRoot( eLayer.UI_Over, true ) == null ){
				yield return cUtility.CreateRoot( eLayer.UI_Over );
			}

			// 이후 작업.
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIUnitLeaderSkillDialog" , false );
			while( ab.IsLoading ) yield return null;

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );

			m_TapChecker = new cTapChecker();
		}

		public System.Collections.IEnumerator Execute( Samurai.App.Common.cSamurai samurai ){
			while( !this.IsInitialize ) yield return null;
			while( this.IsPlaying ) yield return null;

			Samurai.App.Common.eLeaderSkill ls = samurai.getLeaderSkill();
			Samurai.App.Common.cLeaderSkillData data = this.ParamManager.getLeaderSkillData( ls );

			// Data設定.
			m_LabelLeaderSkillName.text = data.Name;
			m_LabelLeaderSkillText.text = data.Flavor;
			yield return null;

			Show( 0 );

			SoundManager.PlaySE( "se009" );
			// This clears any value that Update set during the earlier waits, so the dialog does
			// not close as soon as it is shown.
			m_IsBack = false;
			while( true ){
				if( m_IsBack ) break;
				yield return null;
			}
			Hide( 0 );
			SoundManager.PlaySE( "se003" );

			while( this.IsPlaying ) yield return null;
		}

		// 更新処理.
		public override void Update(){
			if( this.IsInitialize == false ) return;
			// Taps are not read while the dialog is animating, so input during show or hide is
			// ignored.
			if( this.IsPlaying ) return;

			// 帰還ボタン.
			m_TapChecker.Update();
			// This flag is recomputed every frame rather than latched, and the Execute loop checks
			// it every frame.
			m_IsBack = m_TapChecker.Tap || this.BackButton;
		}

		// コンポーネント取得.
		public override void Awake(){
			Samurai.UI.cMbUIControlIndexer pci = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_LabelLeaderSkillName = pci.getComponent<UILabel>( "LabelTitle" );
			m_LabelLeaderSkillText = pci.getComponent<UILabel>( "LabelText" );
		}
	}
}
