using UnityEngine;

namespace Samurai
{
	namespace Sound
	{
		// サウンドソースのシーンチェンジ時の動作
		public enum eSoundSourceSceneChangeBehaviour {
			/// <summary>
			/// None, the default value 0, leaves the source alone on scene change.
			/// </summary>
			None,				// なにもしない
			AutoFade,			// 自動でフェードアウトし、再生が完了したら破棄される
			PlayForcibility,	// 再生中だったら強制的に止め再生を開始する
			PlayBGMNextPlay,	// 主にBGM用 遷移してきたシーンのBGMの再生を開始する
		}
	}
}
