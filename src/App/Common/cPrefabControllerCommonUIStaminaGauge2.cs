/*
 * Minimal prefab controller that only marks itself ready to show in Awake and initialized in
 * Start; its Update does nothing beyond the standard guards.
 */
namespace Samurai.App.Common
{
	using Samurai.UI;

	public class cPrefabControllerCommonUIStaminaGauge2 : aPrefabController
	{
		public cPrefabControllerCommonUIStaminaGauge2( aSceneController parentScene ) : base( parentScene ){}

		public override void Awake()
		{
			ShowInit();
		}

		public override void Start()
		{
			// 初期化完了.
			InitializeEnd();
		}

		public override void Update()
		{
			// 初期化完了していなければ、処理をスキップ.
			if( !IsInitialize ){ return; }
			
			// 実行中.
			if( IsPlaying ){ return; }
		}
	}
}
