using Samurai.App;
using UnityEngine;

namespace Samurai
{
	/// <summary>
	/// Empty MonoBehaviour that has no state or behaviour of its own.
	/// </summary>
	public class cMbAssetBundleLoader : aMb
	{
		public cMbAssetBundleLoader()
		{
			// bind のloadをするだけで実態は合って無いもの
			// DLC-Backにあるとってくるやつが迷子だったのでとりあえずbinderで初期化したようもの
			// 通常のアセットバンドルと同じことしてprefabをinstantiateするのに使う
		}

		/// <summary>
		/// Runs a download handler's step on this loader, which lives across scenes.
		/// </summary>
		public Coroutine StartCooperativeCoroutine(System.Collections.IEnumerator routine)
		{
			return StartCoroutine(routine);
		}
	}
}
