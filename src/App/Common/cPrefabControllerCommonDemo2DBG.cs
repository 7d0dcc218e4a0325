/*
 * Shows one background sprite on its own panel, loaded by number from a bg atlas, and moves,
 * shakes or fades it using state bits that Update advances each frame. Entry releases the old
 * atlas, loads the new one and sets the starting alpha. Set, Change and Wipe wrap Entry for an
 * instant switch, a fade-in and a slide, and the last two wait until their effect finishes.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonDemo2DBG : aPrefabController
	{
		/// <summary>
		/// These are bit flags ORed into m_State. Zero means idle, which Enabled requires.
		/// </summary>
		const int State_Stay						=	(0);	// 待機中.
		const int State_Loading						=	(1<<0);	// ロード中.
		const int State_Move						=	(1<<1);	// 移動中.
		const int State_Shake						=	(1<<2);	// シェイク中.
		const int State_Fade						=	(1<<3);	// フェード中.

		int m_ID;											// BG番号.
		cUIAtlas m_AtlasAsset;								// アトラス.
		/// <summary>
		/// Move writes the panel's transform while Shake writes the image's transform, so a shake
		/// never overwrites the moved X.
		/// </summary>
		Transform m_Transform;								// 位置と深さ用.
		Transform m_LocalTransform;							// シェイク用.
		UISprite m_Image;									// BG画像.
		UIAtlas m_BackupAtlas;								// アトラスバックアップ.
		UIPanel m_Panel;									// BG用パネル.
		int m_Depth;										// 深さ.
		
		// 移動用.
		float m_MoveX0;										// 開始X
		float m_MoveX1;										// 移動先X
		float m_MoveTime;									// 移動時間
		float m_MoveCount;									// 移動カウンタ
		// シェイク用.
		float m_ShakeWidth;									// シェイクする横幅.
		float m_ShakeCycle;									// シェイクサイクル.
		float m_ShakeTime;									// シェイク時間.
		float m_ShakeCount;									// シェイクカウンタ.
		// フェード用.
		float m_Alpha;										// 透明度.
		float m_FadeAlpha0;									// 開始透明度.
		float m_FadeAlpha1;									// 終了透明度.
		float m_FadeTime;									// フェード時間.
		float m_FadeCount;									// フェードカウンタ.
		
		int m_State;										// ステータス.

		public cPrefabControllerCommonDemo2DBG(aSceneController parentScene) : base(parentScene) {
		}
		// X座標を設定.
		public float X{
			get{
				return m_Transform.localPosition.x;
			}
			set{
				CSTransform.SetLocalX(m_Transform,value);
			}
		}
		// 深さを設定.
		public int Depth{
			get{
				return m_Panel.depth - m_Depth;
			}
			set{
				m_Panel.depth = m_Depth + value;
			}
		}
		// 移動する.
		public void Move(float x,float time)
		{
			// A time of zero or less snaps X at once. Otherwise Update eases from the current X.
			if(time>0){
				OnState(State_Move);
				m_MoveX0 = m_Transform.localPosition.x;
				m_MoveX1 = x;
				m_MoveTime = time;
				m_MoveCount = 0;
			}else{
				CSTransform.SetLocalX(m_Transform,x);
			}
		}
		// シェイクする.
		public void Shake(float wid,float cycle,float time)
		{
			// Stores the frequency as 1/cycle, and cycle must be positive.
			if(time>0 && cycle>0){
				OnState(State_Shake);
				m_ShakeWidth = wid;
				m_ShakeCycle = 1/cycle;
				m_ShakeTime = time;
				m_ShakeCount = 0;
			}
		}
		// フェードする.
		public void Fade(float alpha,float time)
		{
			OnState(State_Fade);
			m_FadeAlpha0 = m_Alpha;
			m_FadeAlpha1 = alpha;
			m_FadeTime = time;
			m_FadeCount = 0;
			Show(0);
		}
		// 初期化
		public override void Awake()
		{
			var indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Transform = Object.transform;
			GameObject go = indexer.getGameObject("Image");
			m_LocalTransform = go.transform;
			m_Image = go.GetComponent<UISprite>();
			m_Image.color = new Color(1,1,1,0);
			m_BackupAtlas = m_Image.atlas;
			m_Panel = this.Object.GetComponent<UIPanel>();
			m_Depth = m_Panel.depth;
			ShowInit();
		}
		
		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}
			
			if (IsPlaying)
			{
				return;
			}
			// 時刻更新.
			float dt = Time.deltaTime;

			// 移動中.
			if( CheckState(State_Move)==true ){
				m_MoveCount+=dt;
				if(m_MoveCount>=m_MoveTime){
					CSTransform.SetLocalX(m_Transform,m_MoveX1);
					OffState(State_Move);
				}else{
					var t = m_MoveCount/m_MoveTime;
					var x = (m_MoveX1-m_MoveX0)*Utility.easeInOut(t) + m_MoveX0;
					CSTransform.SetLocalX(m_Transform,x);
				}
			}
			// シェイク中&&稼働中.
			if ( CheckState(State_Shake)==true ) {
				m_ShakeCount+=dt;
				if(m_ShakeCount>=m_ShakeTime){
					CSTransform.SetLocalX(m_LocalTransform,0);
					OffState(State_Shake);
				}else{
					var x = m_ShakeWidth * Mathf.Sin(2*Mathf.PI * m_ShakeCount*m_ShakeCycle);
					CSTransform.SetLocalX(m_LocalTransform,x);
				}
			}
			// フェード中.
			if(CheckState(State_Fade)==true){
				m_FadeCount+=dt;
				if(m_FadeCount>=m_FadeTime){
					m_Alpha = m_FadeAlpha1;
					m_Image.color = new Color(1,1,1,m_Alpha);
					OffState(State_Fade);
					if(m_Alpha<=0){
						Hide(0);
					}
				}else{
					var t = m_FadeCount/m_FadeTime;
					// Unlike the actor, this uses easeInOut and writes the color on every fade
					// frame.
					m_Alpha = (m_FadeAlpha1-m_FadeAlpha0)*Utility.easeInOut(t) + m_FadeAlpha0;
					m_Image.color = new Color(1,1,1,m_Alpha);
				}
			}
		}
		public override void OnDestroy()
		{
			Release();
		}
		// BGロード.
		public static IEnumerator Load(int id,System.Action<cUIAtlas> callback = null)
		{
			string name = string.Format ("Actor2D/Demo2D/bg{0:000}/bg{0:000}",id);
			cResourceManager rm = cGameManager.GetInstance().ResourceManager;
			var sync = rm.LoadUIAtlasAsync(name, (callback==null));
			while(sync.IsLoading)
			{
				yield return null;
			}
			if (callback != null) {
				callback (sync.UIAtlas);
			}
			sync.Release ();
		}
		// 初期化.
		public IEnumerator Entry(int id,float alpha)
		{
			Release();
			m_ID = id;
			// Release has just cleared m_AtlasAsset, so this load runs on every Entry.
			if(m_AtlasAsset == null){
				OnState(State_Loading);
				yield return cGameManager.StartCoroutine(
					Load (id, (cUIAtlas atlas) => {
						m_AtlasAsset = atlas;
					})
				);
				OffState(State_Loading);
			}
			// The load must have produced an atlas before this line runs.
			m_Image.atlas = m_AtlasAsset.UIAtlas;
			m_Alpha = alpha;
			m_Image.color = new Color(1,1,1,alpha);
			Show(0);
		}
		// 瞬間的にBG変更.
		public IEnumerator Set(int id)
		{
			yield return cGameManager.StartCoroutine(Entry (id,1));
		}
		// BGのフェード変更.
		public IEnumerator Change(int id,float time)
		{
			// Enters at alpha 0 and fades to 1, returning once the fade bit clears.
			yield return cGameManager.StartCoroutine(Entry (id,0));
			Fade (1f, time);
			while (CheckState(State_Fade)==true) {
				yield return null;
			}
		}
		// ワイプ処理.
		public IEnumerator Wipe(int id,float time,float from,float to)
		{
			// X is set before Entry so the background appears at from, then eases to to.
			X = from;
			yield return cGameManager.StartCoroutine(Entry (id,1));
			Move (to,time);
			while (CheckState(State_Move)==true) {
				yield return null;
			}
		}
		// 解放処理.
		public void Release()
		{
			if(IsShow==true){
				Hide(0);
			}
			if(m_Image!=null){
				m_Image.atlas = m_BackupAtlas;
			}
			if (m_AtlasAsset != null) {
				m_AtlasAsset.Release ();
				m_AtlasAsset = null;
			}
			m_ID = 0;
		}
		// ステート立て.
		void OnState(int state)
		{
			m_State|=state;
		}
		// ステートを下ろす.
		void OffState(int state)
		{
			m_State&=~state;
		}
		// ステートチェック.
		bool CheckState(int state)
		{
			return ((m_State&state)!=0);
		}
		// 使用できるか.
		public bool Enabled{
			get{
				return (m_ID==0 && m_State==State_Stay);
			}
		}
	}
}
