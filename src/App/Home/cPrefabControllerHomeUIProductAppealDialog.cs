/*
 * Shows unread product appeal entries one at a time and reports the destination scene if a banner
 * is tapped. Execute fetches the list from the server through a callback and loads the
 * already-read news IDs from a local cache. For each unread entry it shows the dialog with an
 * optional web banner and waits for close or a banner tap. Update latches those taps into flags
 * that Execute's loop reads. Create must instantiate the UI first, because Execute waits for
 * initialization. Read IDs are saved as comma-separated text when the loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.Network;
using System.Linq;


namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIProductAppealDialog : aPrefabController
	{
		/// <summary>
		/// Cache key shared by Save and Load.
		/// </summary>
		private const string AppealCacheKey = "7f5f76952b93b82762372c034bb7bb6c";

		UI2DSprite m_Banner;
		cMbUIControlButton m_CloseButton;
		cMbUIControlButton m_BannerButton;
		
		/// <summary>
		/// Latched by Update: once either flag is set, polling stops until Execute resets both for
		/// the next entry.
		/// </summary>
		bool m_PressClose;
		bool m_PressBanner;
		
		private cAppealParam[] m_AppealParams;

		public cPrefabControllerHomeUIProductAppealDialog(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		public string NextScene{get; private set;}
		
		// ----------------------------------------------------
		// ゲームオブジェクトが有効になった時に呼び出されます。
		// ----------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton = indexer.getComponent<cMbUIControlButton>("CloseButton");
			m_BannerButton = indexer.getComponent<cMbUIControlButton>("BannerButton");
			m_Banner = indexer.getComponent<UI2DSprite>("Banner");

			ShowInit();
		}
		
		// ------------------------------------------------------------
		// 最初のUpdateが呼ばれる直前に一度だけ呼び出されます。
		// ------------------------------------------------------------
		public override void Start()
		{	
			InitializeEnd();
		}
		
		// ------------------
		// 毎フレーム呼び出されます。
		// ------------------
		public override void Update()
		{
			if(!IsInitialize)
				return;

			if(IsPlaying)
				return;
		
			if (m_PressClose || m_PressBanner)
				return;

			// The back button counts as close.
			m_PressClose = m_CloseButton.SafeCheckTap() || BackButton;
			m_PressBanner = m_BannerButton.SafeCheckTap();
		}

		public IEnumerator Create(eLayer layer)
		{
			cResourceManager rm=ParentScene.ResourceManager;
			
			cAssetBundle ab=rm.Load("UI/Home/UIProductAppealDialog");
			
			while(ab.IsLoading)
				yield return null;

			rm.InstantiatePrefabUI(ab.Object,this,layer);
			
			ab.Unload();
		}
		
		public IEnumerator Execute()
		{
			NextScene = string.Empty;

			// m_AppealParams is filled by the SetAppealData callback during this request.
			yield return GetAppealData();
			
			while(!IsInitialize)
				yield return null;

			HashSet<uint> m_readIds = Load();
			foreach (cAppealParam data in m_AppealParams)
			{
				m_PressClose = m_PressBanner = false;
				// The flags are reset before the read check, so a skipped entry leaves them
				// cleared too.
				if(m_readIds.Contains(data.NewsID)) 
					continue;
				
				// The banner button is active only for entries that have a jump argument.
				CSTransform.SetSafeActive(m_BannerButton.gameObject, !string.IsNullOrEmpty(data.JumpArg));
				if(!string.IsNullOrEmpty(data.ImageURL))
				{
					yield return DownLoadWebImage(data.ImageURL);
				}
				else
				{
					CSTransform.SetSafeActive(m_Banner.gameObject, false);
				}

				Show();

				while(IsPlaying)
					yield return null;

				// Close is checked first, so if both flags are set in the same frame, NextScene
				// stays empty.
				while(true)
				{
					if(m_PressClose)
						break;
						
					if(m_PressBanner)
					{
						NextScene = data.JumpArg;
						break;
					}
					yield return null;
				}
				
				Hide();
				
				// Waits until the object is inactive, not just until the animation stops.
				while(Object.activeSelf)
					yield return null;
					
				// An entry is marked read whether it was closed or its banner was tapped.
				m_readIds.Add(data.NewsID);
				
				// A banner jump stops the loop. Later entries stay unread, and Save still runs.
				if(!string.IsNullOrEmpty(NextScene))
					break;
			}
			Save(m_readIds);
		}
		
		public IEnumerator DownLoadWebImage(string BannerURL)
		{
			cWebImage webimg = ParentScene.ResourceManager.LoadWebImage(BannerURL);
			while(webimg.IsLoading)
				yield return null;
			
			// A failed download hides the banner; the web image is released in both cases.
			if(webimg.Success)
			{
				m_Banner.sprite2D = webimg.sprite;

				CSTransform.SetSafeActive(m_Banner.gameObject, true);
				GameManager.UIWidgetFadeInManager.AddSprite(m_Banner);
			}
			else
			{
				CSTransform.SetSafeActive(m_Banner.gameObject, false);
			}
			
			webimg.Release();
		}

		IEnumerator GetAppealData()
		{
			cGameServer server = ParamManager.GameServer;
			yield return server.GetProductAppealData(SetAppealData);
		}

		private void SetAppealData(cAppealParam[] appealList)
		{
			m_AppealParams = appealList;
		}
		
		private void Save(HashSet<uint> data)
		{
			cDataCache cache = new cDataCache(AppealCacheKey, string.Empty);
			try
			{
				// For example, IDs {12, 40} are saved as "12,40". If saving throws, the cache
				// entry is deleted, so the next Load starts empty.
				cache.SaveText(string.Join(",", data.Select(x => x.ToString()).ToArray()));
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogWarning(e.Message);
				cache.Delete();
			}
		}
		
		private HashSet<uint> Load()
		{
			HashSet<uint> values = new HashSet<uint>();
			cDataCache cache = new cDataCache(AppealCacheKey, string.Empty);
			try
			{
				string text = cache.LoadText();
				if(!string.IsNullOrEmpty(text))
				{
					string[] split = text.Split(',');
					foreach(string numtext in split)
					{
						// uint.Parse throws on a bad token, and the empty catch then returns the
						// IDs parsed so far; for example, "12,x,40" yields {12}.
						values.Add(uint.Parse(numtext));
					}
				}
			}
			catch
			{
			}
			return values;
		}
	}

}
