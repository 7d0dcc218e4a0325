/*
 * Shows a cut-in with one kunoichi and one samurai figure, built from the UICutIn2 bundle. Create
 * loads both characters' atlases in turn before instantiating the prefab, and Awake puts each
 * atlas on its own sprite. The popup hides itself and reports IsFinished when the Container fade
 * finishes or the button is released. OnDestroy detaches each atlas from its sprite before
 * releasing it.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUICutIn2 : aPrefabController
	{
		private cKunoichi m_Kunoichi;
		private cSamurai m_Samurai;

		private bool m_Finished=false;

		private cMbUIControlButton m_Button;

		private UISprite m_Figure1;
		private UISprite m_Figure2;

		public cPrefabControllerCommonUICutIn2 (aSceneController parentScene) : base(parentScene)
		{

		}

		public IEnumerator Create()
		{
			cResourceManager rm=ParentScene.ResourceManager;
			cAssetBundle ab=rm.Load("UI/Common/UICutIn2");
		
			while(ab.IsLoading){ yield return null; }
		
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI);
		
			ab.Unload(false);
		}

		/// <summary>
		/// Both characters are dereferenced here, so neither may be null; the parameterless Create
		/// leaves both figures as the prefab has them.
		/// </summary>
		public IEnumerator Create(cKunoichi chr1,cSamurai chr2)
		{
			m_Kunoichi=chr1;
			m_Samurai=chr2;

			yield return cGameManager.StartCoroutine(chr1.loadAtlas());
			yield return cGameManager.StartCoroutine(chr2.loadAtlas());

			cResourceManager rm=ParentScene.ResourceManager;
			cAssetBundle ab=rm.Load("UI/Common/UICutIn2");
			
			while(ab.IsLoading){ yield return null; }
			
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI);
			
			ab.Unload(false);
		}

		public override void OnDestroy ()
		{
			if(m_Kunoichi!=null){
				m_Figure1.atlas=null;
				m_Kunoichi.releaseAtlas();
				m_Kunoichi=null;
			}

			if(m_Samurai!=null){
				m_Figure2.atlas=null;
				m_Samurai.releaseAtlas();
				m_Samurai=null;
			}
		}

		public override void Show (float delay=0f)
		{
			UIPlayTween tween=Object.GetComponent<UIPlayTween>();
			tween.enabled=true;
			tween.Play(true);
			tween.enabled=false;
			base.Show(delay);
			ParentScene.SoundManager.PlaySE("se005");

			m_Finished=false;
		}
		
		/// <summary>
		/// Each figure is sized from its own sprite name in its own character's atlas.
		/// </summary>
		public override void Awake ()
		{
			m_Button=CSTransform.GetSafeComponent<cMbUIControlButton>(Object);

			GameObject obj=SearchObjectFromName("KunoichiFigure");
			m_Figure1=obj.GetComponent<UISprite>();

			obj=SearchObjectFromName("SamuraiFigure");
			m_Figure2=obj.GetComponent<UISprite>();

			if(m_Kunoichi!=null){
				Vector2 size=m_Kunoichi.getAtlasSize(m_Figure1.spriteName);
				m_Figure1.atlas=m_Kunoichi.getAtlas();
				m_Figure1.width=(int)size.x;
				m_Figure1.height=(int)size.y;
			}

			if(m_Samurai!=null){
				Vector2 size=m_Samurai.getAtlasSize(m_Figure2.spriteName);
				m_Figure2.atlas=m_Samurai.getAtlas();
				m_Figure2.width=(int)size.x;
				m_Figure2.height=(int)size.y;
			}

			obj=SearchObjectFromName("Container");
			TweenAlpha talpha=obj.GetComponent<TweenAlpha>();
			talpha.AddOnFinished(new EventDelegate.Callback(TweenCallback));

			UIPlayTween tween=Object.GetComponent<UIPlayTween>();
			tween.enabled=false;

			ShowInit();
		}

		public override void Start ()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Acts only after initialization and while no tween is playing; a button release then
		/// hides the popup once and marks it finished.
		/// </summary>
		public override void Update ()
		{
			if(IsInitialize==false)return;
			if(IsPlaying)return;
			if(m_Finished==false)
			{
				if(m_Button!=null)
				{
					if(m_Button.State==eBtnState.Release)
					{
						m_Finished=true;
						Hide(0f);
					}
				}
			}
		}

		void TweenCallback()
		{
			m_Finished=true;
			Hide(0f);
		}

		public bool IsFinished
		{
			get{return m_Finished;}
		}

	}
}
