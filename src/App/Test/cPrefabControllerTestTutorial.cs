using UnityEngine;
using Samurai.App.Common;

/////////////////////////////////////////////////////////////////////////////
//
//	Project名前空間
//	（下層となるライブラリでは、必ず"Samurai." + Project名 を名前空間とする）

namespace Samurai.App.Test
{
	/// <summary>
	/// チュートリアル
	/// </summary>
	public class cPrefabControllerTestTutorial : aPrefabController
	{
		#region －－プロパティ－－
		#endregion

		#region －－メンバ変数－－
		#endregion

		#region －－処理－－－

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerTestTutorial( aSceneController parentScene ) : base (parentScene)
		{
		}
		
		#region 親クラスオーバーライド

		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Awake() 
		{
			// Awake and Start keep the same order as the other screens: ShowInit first, then
			// InitializeEnd.
			ShowInit();
		}

		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Start() 
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{  
			// It only runs the base guards, and there is no per-frame logic yet.
			if ( !IsInitialize )	{ return; }
			if ( IsPlaying )		{ return; }
		}
		#endregion	

		#endregion
	}
}
