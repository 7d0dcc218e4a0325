/*
 * Shows a dialog naming a samurai and listing the places where its evolution materials can be
 * obtained, sized to the number of places up to a fixed maximum. Create loads and fills the
 * dialog, then Execute shows it and waits until Update reports the cancel or back button before
 * hiding it again.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム 進化素材入手場所ダイアログ 制御.
	/// </summary>
	public class cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg : aPrefabController
	{
		/// <summary>
		/// 詳細ダイアログ最大高さ.
		/// </summary>
		private const int DialogMaxHeight = 600;

		/// <summary>
		/// ウィジェット.
		/// </summary>
		private UIWidget m_Widget;

		/// <summary>
		/// 侍名.
		/// </summary>
		private UILabel m_Title = null;

		/// <summary>
		/// 表示メッセージ.
		/// </summary>
		private UILabel m_Place = null;

		/// <summary>
		/// 決定キャンセルボタン.
		/// </summary>
		private cMbUIControlButton m_CancelButton = null;

		//--------------------------------------------------
		// UI 状態

		bool IsCancelButton;


		/// <summary>
		/// constracter.
		/// </summary>
		/// <param name="parentScene">親となるシーンの制御クラス</param>
		public cPrefabControllerHomeUIEvolutionAcquisitionLocationDlg(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// 生成処理.
		/// </summary>
		public IEnumerator Create(eSamurai id, string[] placse)
		{
			// リソース生成
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIEvolutionAcquisitionLocationDlg");
			while (ab.IsLoading)
				yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload();

			// 1フレームスルー
			yield return null;

			// 高さ調整
			int height = m_Widget.height + (placse.Length - 1) * (m_Place.fontSize + m_Place.spacingY);
			if (height > DialogMaxHeight)
				height = DialogMaxHeight;
			m_Widget.height = height;

			// 侍の名前をセットする
			m_Title.text = this.ParamManager.getSamuraiData(id).Name;

			// 場所表示
			m_Place.text = string.Join("\n", placse);
		}

		/// <summary>
		/// 実行コンストール.
		/// </summary>
		public IEnumerator Execute()
		{
			// 表示
			Show(0.0f);
			while (IsPlaying) {
				yield return null;
			}

			// SE再生 オープン 決定音
			SoundManager.PlaySE("se009");

			// 選択待ち
			while (true) {
				// IsCancelButton is written only in Update, which skips while the dialog is
				// animating, so input cannot close the dialog during its opening animation.
				if (IsCancelButton) {
					break;
				}
				yield return null;
			}

			// 非表示
			Hide(0.0f);
			while (IsPlaying) {
				yield return null;
			}
		}

		/// <summary>
		/// Awake時に実行される処理を記述します.
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer index = Object.GetComponent<cMbUIControlIndexer>();
			m_Widget = index.getComponent<UIWidget>("Widget");
			m_Title = index.getComponent<UILabel>("Title");
			m_Place = index.getComponent<UILabel>("Place");
			m_CancelButton = index.getComponent<cMbUIControlButton>("Cancel");

			ShowInit();
		}

		/// <summary>
		/// Start時に実行される処理を記述します.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Update時に実行される処理を記述します.
		/// </summary>
		public override void Update()
		{
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}

			// Recomputed every idle frame: true for a frame when the cancel button is in its
			// Release state or the back button is active.
			IsCancelButton = (m_CancelButton.State == eBtnState.Release) || BackButton;
		}
	}
}
