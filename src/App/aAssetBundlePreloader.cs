/*
 * Collects the binders and asset bundles that a subclass starts from StartLoad, marking each one
 * permanent. It reports whether any is still loading and releases them all together. Callers start
 * the loads, poll IsLoading until it turns false, and call Release when the resources are no
 * longer needed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App
{
	/// <summary>
	/// 別にプリローダーとして抽象化する必要はないけどそういうシーンが無いので、
	/// ともかく作成してパターンを確保しておくクラス。
	/// </summary>
	public abstract class aAssetBundlePreloader 
	{
		private List<cAssetBundleBinder> m_Binder = new List<cAssetBundleBinder>();
		private List<cAssetBundle> m_AssetBundle = new List<cAssetBundle>();
		
		protected aAssetBundlePreloader()
		{
		}
		
		public abstract void StartLoad(cResourceManager rm);
	
		public void StartLoadBinder(cResourceManager rm, string path, params string[] prefabNames)
		{
			cAssetBundleBinder binder = rm.LoadBinder(path, prefabNames);
			// Marked permanent as soon as the load starts.
			binder.Permanently = true;
			m_Binder.Add(binder);
		}
		
		public void StartLoadAssetBundle(cResourceManager rm, string path)
		{
			cAssetBundle ab = rm.Load( path, false);
			ab.Permanently = true;
			m_AssetBundle.Add(ab);
		}
		
		public bool IsLoading
		{
			get {
				// Checking stops at the first item still loading, so a true result leaves later
				// items unchecked; finished items passed on the way get Permanently set again.
				for (int i = 0; i < m_Binder.Count; ++i)
				{
					if (m_Binder[i].IsLoading)
					{
						return true;
					}
					m_Binder[i].Permanently = true;
				}
				
				for (int i = 0; i < m_AssetBundle.Count; ++i)
				{
					if (m_AssetBundle[i].IsLoading)
					{
						return true;
					}
					m_AssetBundle[i].Permanently = true;
				}
				
				return false;
			}
		}
	
		public void Release()
		{
			// Drains both lists from the front, releasing binders and unloading bundles with
			// false, and leaves both lists empty so the preloader can be filled again.
			while (m_Binder.Count > 0)
			{
				m_Binder[0].Release();
				m_Binder.RemoveAt(0);
			}
			
			while (m_AssetBundle.Count > 0)
			{
				m_AssetBundle[0].Unload( false);
				m_AssetBundle.RemoveAt(0);
			}
		}
	}
}
