/*
 * A full-screen picture slot that loads a UI atlas by number, shows it and fades its alpha in or
 * out. Fade and loading progress are kept as bit flags in m_State. Update steps an active fade
 * each frame and hides the slot once it reaches zero alpha. Entry loads and shows a picture,
 * Remove fades it out and releases it, and Enabled reports whether the slot is free for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai
{
	namespace App.Common
	{
		public class cPrefabControllerCommonDemo2DPicture : aPrefabController
		{
			//============================
			// 状態
			//============================
			// 待機
			private const int State_Stay			= 0;
			// ロード中
			private const int State_Loading			= (1 << 0);
			// 移動中
			private const int State_Move			= (1 << 1);
			// 揺れ中
			private const int State_Shake			= (1 << 2);
			// フェード中
			private const int State_Fade			= (1 << 3);
			
			/// <summary>
			/// Picture number in use; 0 means no picture is assigned, and Enabled depends on this.
			/// </summary>
			private int				m_ID;
			private cUIAtlas		m_AtlasAsset;

			private Transform m_Transform;
			private UISprite m_Image;

			/// <summary>
			/// The sprite's atlas from the prefab, kept so Release can put it back after the loaded
			/// atlas is dropped.
			/// </summary>
			private UIAtlas			m_BackupAtlas;

			/// <summary>
			/// Current alpha; Fade uses it as the starting value.
			/// </summary>
			private float			m_Alpha;

			/// <summary>
			/// Bit set of the State_ flags; State_Stay (0) means no bit is set.
			/// </summary>
			private	int				m_State;

			private	float			m_FadeAlpha0;
			private	float			m_FadeAlpha1;
			private	float			m_FadeTime;
			private	float			m_FadeCount;

			public cPrefabControllerCommonDemo2DPicture(aSceneController parentScene):base(parentScene){}

			public float X{
				get{return m_Transform.localPosition.x;}
				set{CSTransform.SetLocalX(m_Transform,value);}
			}

			/// <summary>
			/// Fade records the start alpha, target alpha and duration and resets the elapsed time;
			/// Update does the stepping. Show is called so that a hidden picture can fade in.
			/// </summary>
			public void Fade(float alpha,float time){
				
				this.OnState(State_Fade);
				
				m_FadeAlpha0 = m_Alpha;
				m_FadeAlpha1 = alpha;
				m_FadeTime	 = time;
				m_FadeCount	 = 0.0f;
				
				this.Show(0.0f);
			}
			//===============================
			// ライフサイクル
			//===============================
			public override void Awake(){

				cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
				
				this.m_Transform = this.Object.transform;
				
				GameObject obj_data;
				
				obj_data = indexer.getGameObject("Image");
				this.m_Image = obj_data.GetComponent<UISprite>();
				
				// The picture starts fully transparent until Entry or Fade sets an alpha.
				this.m_Image.color = new Color(1.0f,1.0f,1.0f,0.0f);
				
				this.m_BackupAtlas = this.m_Image.atlas;
				
				this.ShowInit();
			}
			
			public override void Start(){
				
				this.InitializeEnd();
			}
			
			public override void Update(){
				
				if(this.IsInitialize == false){
					return;
				}
				
				// While IsPlaying is true a fade does not advance.
				if(this.IsPlaying == true){
					return;
				}
				
				float deltaTime = Time.deltaTime;
				
				if(this.CheckState(State_Fade)){
					
					m_FadeCount += deltaTime;
					
					// A time of 0 or less ends the fade on the first Update at the target alpha,
					// which also avoids dividing by zero below.
					if(m_FadeCount >= m_FadeTime){
						
						m_Alpha = m_FadeAlpha1;
						m_Image.color = new Color(1.0f,1.0f,1.0f,m_Alpha);
						
						this.OffState(State_Fade);
						
						// A fade that ends at zero alpha hides the picture; Remove depends on this
						// before it calls Release.
						if(m_Alpha <= 0.0f){
							this.Hide(0.0f);
						}
					}
					else{
						
						float ratio = m_FadeCount / m_FadeTime;
						// Alpha is start + (target - start) * easeInOut(elapsed / time). For
						// example, fading from 0 to 1 over 0.25 s gives alpha easeInOut(0.5) at
						// 0.125 s.
						m_Alpha = ((m_FadeAlpha1 - m_FadeAlpha0) * Utility.easeInOut(ratio)) + m_FadeAlpha0;
						m_Image.color = new Color(1.0f,1.0f,1.0f,m_Alpha);
					}
				}
			}
			
			public override void OnDestroy(){
				
				this.Release();
			}

			//============================
			// ローカル
			//============================
			public static IEnumerator Load(int id,Action<cUIAtlas> callback = null){
				
				// The id is zero-padded to three digits, so id 7 gives "pic007".
				string name = string.Format("pic{0:000}",id);
				
				cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				
				// ロード.
				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync("Actor2D/Demo2D/pic/" + name,callback == null);
				
				while(sync.IsLoading){
					yield return null;
				}
				// The callback receives the atlas only after loading is done, and the loader is
				// released afterwards.
				if(callback != null){callback(sync.UIAtlas);}
				
				// ロードで使っていた非同期読み込みデータを開放.
				sync.Release();
			}
			
			public IEnumerator Entry(int id,float alpha){

				// Release clears m_AtlasAsset, so the load branch below runs on every call.
				this.Release();

				m_ID = id;
				
				// いまは切り替えるたびにリソース読み込んでいる
				if(m_AtlasAsset == null){
					
					this.OnState(State_Loading);
					// While the load runs, State_Loading is set, so Enabled stays false even
					// before m_ID is read.
					yield return cGameManager.StartCoroutine(cPrefabControllerCommonDemo2DPicture.Load(id,(atlas)=>{m_AtlasAsset = atlas;}));
					this.OffState(State_Loading);
				}
				
				m_Image.atlas = m_AtlasAsset.UIAtlas;
				
				m_Alpha = alpha;
				
				m_Image.color = new Color(1.0f,1.0f,1.0f,alpha);
				
				// 表示
				this.Show(0.0f);
			}

			/// <summary>
			/// Shows the picture at alpha 0, fades it to 1 over 0.25 s, and finishes only when the
			/// fade flag is cleared.
			/// </summary>
			public IEnumerator Entry(int id){

				// α値を0にしておく
				yield return cGameManager.StartCoroutine(this.Entry(id,0.0f));

				this.Fade(1.0f,0.25f);

				while(this.CheckState(State_Fade)){
					yield return null;
				}
			}

			public IEnumerator Remove(){

				// Update hides the picture when this fade reaches 0. Release then restores the
				// backup atlas and clears the id.
				this.Fade(0.0f,0.25f);

				while(this.CheckState(State_Fade)){
					yield return null;
				}

				// 解放
				this.Release();

			}


			//============================
			// public
			//============================
			public void Release(){

				// Release can be called more than once: each step checks its own state and leaves
				// the slot at id 0 with the prefab atlas.
				if(this.IsShow == true){
					this.Hide(0.0f);
				}
				
				if(m_Image != null){
					m_Image.atlas = m_BackupAtlas;
				}
				
				if(m_AtlasAsset != null){
					m_AtlasAsset.Release();
					m_AtlasAsset = null;
				}
				
				m_ID = 0;
			}

			//============================
			// private
			//============================
			private void OnState(int state){
				m_State |= state;
			}
			
			private void OffState(int state){
				m_State &= ~state;
			}
			
			private bool CheckState(int state){
				return (m_State & state) != 0;
			}

			/// <summary>
			/// True only when no picture is assigned and no loading or fade flag is set.
			/// </summary>
			public bool Enabled{
				get{return (m_ID == 0) && (m_State == State_Stay);}
			}

			public int  ID{
				get{return m_ID;}
			}
		}
	}
}
