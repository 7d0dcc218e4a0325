/*
 * Shows a cut-in popup for one kunoichi or samurai. Create loads the character's atlas, then the
 * UICutIn bundle, and instantiates the prefab. Awake wires the button, name label and three figure
 * sprites and applies the atlas. Show plays the tween and a sound; the popup hides itself when the
 * name label's fade ends or the button is released, after which IsFinished turns true. OnDestroy
 * detaches and releases the atlas.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUICutIn : aPrefabController
	{
		private const int FigureMax=3;
		private cKunoichi m_Kunoichi;
		private cSamurai m_Samurai;

		private bool m_Finished=false;

		private cMbUIControlButton m_Button;

		private UISprite[] m_Figure=new UISprite[FigureMax];
		private UILabel m_Label;

		public cPrefabControllerCommonUICutIn (aSceneController parentScene) : base(parentScene)
		{

		}

		public IEnumerator Create()
		{
			cResourceManager rm=ParentScene.ResourceManager;
			cAssetBundle ab=rm.Load("UI/Common/UICutIn");
		
			while(ab.IsLoading){ yield return null; }
		
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI);
		
			ab.Unload(false);
		}

		/// <summary>
		/// The character and its atlas are set before the prefab is instantiated because Awake
		/// reads m_Kunoichi to fill the figures.
		/// </summary>
		public IEnumerator Create(cKunoichi chr)
		{
			m_Kunoichi=chr;

			yield return cGameManager.StartCoroutine(chr.loadAtlas());

			cResourceManager rm=ParentScene.ResourceManager;
			cAssetBundle ab=rm.Load("UI/Common/UICutIn");
			
			while(ab.IsLoading){ yield return null; }
			
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI);
			
			ab.Unload(false);
		}

		public IEnumerator Create(cSamurai chr)
		{
			m_Samurai=chr;
			
			yield return cGameManager.StartCoroutine(chr.loadAtlas());
			
			cResourceManager rm=ParentScene.ResourceManager;
			cAssetBundle ab=rm.Load("UI/Common/UICutIn");
			
			while(ab.IsLoading){ yield return null; }
			
			rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI);
			
			ab.Unload(false);
		}

		/// <summary>
		/// Clears each sprite's atlas before releasing it, so no figure keeps pointing at a
		/// released atlas.
		/// </summary>
		public override void OnDestroy ()
		{
			if(m_Kunoichi!=null){
				for(int i=0;i<FigureMax;i++){
					m_Figure[i].atlas=null;
				}
				m_Kunoichi.releaseAtlas();
				m_Kunoichi=null;
			}

			if(m_Samurai!=null){
				for(int i=0;i<FigureMax;i++){
					m_Figure[i].atlas=null;
				}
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
		/// All three figures take the size of the first figure's sprite; the samurai's atlas is
		/// used only when no kunoichi was given.
		/// </summary>
		public override void Awake ()
		{
			m_Button=CSTransform.GetSafeComponent<cMbUIControlButton>(Object);

			m_Label=SearchObjectFromName("name/Label").GetComponent<UILabel>();

			m_Figure[0]=SearchObjectFromName("Figure/Figure1").GetComponent<UISprite>();
			m_Figure[1]=SearchObjectFromName("Figure/Figure2").GetComponent<UISprite>();
			m_Figure[2]=SearchObjectFromName("Figure/Figure3").GetComponent<UISprite>();

			if(m_Kunoichi!=null){
				Vector2 size=m_Kunoichi.getAtlasSize(m_Figure[0].spriteName);
				for(int i=0;i<FigureMax;i++){
					m_Figure[i].atlas=m_Kunoichi.getAtlas();
					m_Figure[i].width=(int)size.x;
					m_Figure[i].height=(int)size.y;
				}
			}
			else if(m_Samurai!=null){
				Vector2 size=m_Samurai.getAtlasSize(m_Figure[0].spriteName);
				for(int i=0;i<FigureMax;i++){
					m_Figure[i].atlas=m_Samurai.getAtlas();
					m_Figure[i].width=(int)size.x;
					m_Figure[i].height=(int)size.y;
				}
			}

			GameObject obj=SearchObjectFromName("name");
			TweenAlpha talpha=obj.GetComponent<TweenAlpha>();
			talpha.AddOnFinished(new EventDelegate.Callback(TweenCallback));

			// Left disabled so the tween plays only when Show enables it for a single play.
			UIPlayTween tween=Object.GetComponent<UIPlayTween>();
			tween.enabled=false;

			ShowInit();
		}

		public override void Start ()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Waits for initialization and for any show tween to end; after that, one button release
		/// hides the popup and marks it finished.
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
			Debug.Log("END");
		}

		public bool IsFinished
		{
			get{ return m_Finished; }
		}

		public void SetText(string text)
		{
			m_Label.text=text;
		}

	}
}
