/*
 * Prefab controller whose Awake calls ShowInit and whose Start calls InitializeEnd. Update returns
 * early before initialization ends or while IsPlaying is true, and has no other per-frame work.
 */
using Samurai.Sound;
using Samurai.App.Common;

namespace Samurai.App.Title
{
	public class cPrefabControllerTitleUICommon : aPrefabController
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerTitleUICommon( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			this.ShowInit();
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if ( this.IsInitialize == false )
			{	// 初期化終了待ち.
				return;
			}

			if ( this.IsPlaying == true )
			{	// 演出終了待ち.
				return;
			}
		}
	}
}
