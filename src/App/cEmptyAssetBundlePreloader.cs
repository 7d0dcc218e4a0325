/*
 * A preloader whose StartLoad starts nothing, so IsLoading is false at once and Release has
 * nothing to free.
 */
using UnityEngine;

namespace Samurai.App
{
	/// <summary>
	/// 別にプリローダーとして抽象化する必要はないけどそういうシーンが無いので、
	/// ともかく作成してパターンを確保しておくクラス。
	/// </summary>
	public class cEmptyAssetBundlePreloader : aAssetBundlePreloader
	{
		public cEmptyAssetBundlePreloader()
		{
		}
		
		public override void StartLoad(cResourceManager rm)
		{
		}
	}
}
