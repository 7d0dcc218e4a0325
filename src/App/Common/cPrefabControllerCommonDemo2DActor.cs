/*
 * Shows one 2D character portrait on its own UI panel: it loads the character's atlas, sets the
 * body, face and emotion sprites, and animates them. Entry frees the previous atlas, resets the
 * transforms, can copy another actor's running animation state, loads the new atlas inside a
 * coroutine and then starts a fade-in. Move, Jump, Shake, Scale, Fade, Shade, TalkShade and
 * PlayEmotion each store start values and set one bit in m_State. Update then advances every set
 * bit by the frame time and clears it when that effect ends. Release points the sprites back at
 * the backup atlas and frees whichever atlas source was loaded.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonDemo2DActor : aPrefabController
	{
		/// <summary>
		/// These are bit flags that are ORed into m_State, so several effects can run at once.
		/// State_Stay is zero, which means no bit is set.
		/// </summary>
		const int State_Stay						=	(0);	// 待機中.
		const int State_Loading						=	(1<<0);	// ロード中.
		const int State_Move						=	(1<<1);	// 移動中.
		const int State_Shake						=	(1<<2);	// シェイク中.
		const int State_Shade						=	(1<<3);	// シェード中.
		const int State_Fade						=	(1<<4);	// フェード中.
		const int State_Jump						=	(1<<5);	// ジャンプ中.
		const int State_Scale						=	(1<<6);	// スケール中.
		const int State_TalkShade					=	(1<<7);	// セリフ中シェード.
		const int State_Emotion						=	(1<<8);	// 感情.
		const int State_Remove						=	(1<<9);	// 消去中.

		/// <summary>
		/// This is the number of emotion child objects. Awake looks them up as "No001" to "No009",
		/// and PlayEmotion indexes them by emotion value minus one.
		/// </summary>
		const int EmotionMax						=	9;		// 感情最大.
		const float FadeTime						=	0.5f;	// フェード時間.
		const float TalkShadeTime					=	0.25f;	// シェード時間.
		const float TalkShadeDark					=	0.7f;	// セリフを話してないキャラの暗さ.
		const float TalkShadeLight					=	1.0f;	// セリフを話してるキャラの明るさ.
		/// <summary>
		/// Update subtracts this from the jump speed, scaled by delta time. With Jump(1) the speed
		/// starts at 10 per frame and falls by 20 each second.
		/// </summary>
		const float Gravity							=	20.0f;	// 重力.

		// スプライト名.
		const string SpriteName						=	"demo2D";

		/// <summary>
		/// This holds the OR of the State_ bits. A value of zero is idle, and CheckStay and Enabled
		/// both test for zero.
		/// </summary>
		int m_State;			// ステータス.

		eDemo2DCharacter m_Character;	// キャラ種類.
		int m_ID;						// キャラID.
		eDemo2DFace m_Face;				// 表情ID.

		cSamurai m_Samurai;				// サムライ.
		cKunoichi m_Kunoichi;			// クノイチ.
		cUIAtlas m_AtlasAsset;	// アトラス.
		UISprite m_Image;		// キャラ画像.
		UISprite m_FaceImage;	// 表情画像.
		GameObject[] m_Emotion;	// 感情表現.
		UIPlayTween m_EmotionPlay;		// 感情アニメ.
		UITweener m_EmotionTweener;		// 感情再生状態.
		/// <summary>
		/// This is the atlas the image had in Awake. Release restores it on both sprites so they
		/// stop pointing at an atlas that is being freed.
		/// </summary>
		UIAtlas m_BackupAtlas;			// アトラスバックアップ.
		UIPanel m_ActorPanel;			// アクター用パネル.
		
		/// <summary>
		/// This is the panel depth read in Awake. The Depth property is an offset from this base
		/// value.
		/// </summary>
		int m_Depth;					// 深さ.
		/// <summary>
		/// The three transforms are nested layers. Move and Jump write this one, Shake and Scale
		/// write m_ActorTransform, and Adjust writes m_ModifyTransform, so no effect overwrites
		/// another's offset.
		/// </summary>
		Transform m_Transform;			// Xと深さ用.
		Transform m_ActorTransform;		// シェイクやスケール徐々に用.
		Transform m_ModifyTransform;	// アンカー調整用.

		// 移動用.
		float m_MoveX0;						// 開始X.
		float m_MoveX1;						// 移動先X.
		float m_MoveTime;					// 移動時間.
		float m_MoveCount;					// 移動カウンタ.
		// ジャンプ用.
		float m_JumpSpeed;					// ジャンプする強さ.
		// シェイク用.
		float m_ShakeWidth;					// シェイクする横幅.
		float m_ShakeCycle;					// シェイクサイクル.
		float m_ShakeTime;					// シェイク時間.
		float m_ShakeCount;					// シェイクカウンタ.
		// フェード用.
		float m_FadeAlpha0;					// 開始透明度.
		float m_FadeAlpha1;					// 終了透明度.
		float m_FadeTime;					// フェード時間.
		float m_FadeCount;					// フェードカウンタ.
		// シェード用.
		float m_Shade0;						// 開始明るさ.
		float m_Shade1;						// 終了明るさ.
		float m_ShadeTime;					// シェード時間.
		float m_ShadeCount;					// シェードカウンタ.
		// セリフ用.
		float m_TalkShade0;					// シェード開始明るさ.
		float m_TalkShade1;					// シェード終了明るさ.
		float m_TalkShadeCount;				// シェードカウンタ.
		// スケール用.
		float m_ScaleX0;					// スケール開始倍率.
		float m_ScaleX1;					// スケール終了倍率.
		float m_ScaleTime;					// スケール時間.
		float m_ScaleCount;					// スケールカウンタ.

		/// <summary>
		/// Update multiplies m_Shade and m_TalkShade into the RGB value. For example, a shade of
		/// 0.5 while dimmed to 0.7 gives 0.35.
		/// </summary>
		float m_Shade;							// 現在の元画像の明るさ.
		float m_TalkShade;						// 現在のセリフ用明るさ.
		float m_Alpha;							// 現在の透明度.

		/// <summary>
		/// PlayEmotion sets this from the tweener duration, and Update counts it down to clear
		/// State_Emotion.
		/// </summary>
		float m_EmotionTime;					// 感情が消えるまでの時間(Tweenが感情開始時間に同期しないので手動で管理」

		/// <summary>
		/// Alpha starts at 0 so the first Fade begins from fully transparent. Awake fills the
		/// emotion array.
		/// </summary>
		public cPrefabControllerCommonDemo2DActor(aSceneController parentScene) : base(parentScene)
		{
			m_State = State_Stay;
			m_Shade = m_TalkShade = 1.0f;
			m_Alpha = 0.0f;
			m_Emotion = new GameObject[EmotionMax];
		}

		public eDemo2DCharacter Character{
			get{
				return m_Character;
			}
		}
		public int ID{
			get{
				return m_ID;
			}
		}
		public int State{
			get{
				return m_State;
			}
		}
		/// <summary>
		/// Returns the position, actor and anchor transforms to the origin and unit scale, and
		/// hides all emotion objects. It dereferences the references cached in Awake, so Awake must
		/// run first.
		/// </summary>
		public void Init()
		{
			m_Transform.localPosition			=	Vector3.zero;
			m_ActorTransform.localPosition		=	Vector3.zero;
			m_ActorTransform.localScale			=	Vector3.one;
			m_ModifyTransform.localPosition		=	Vector3.zero;
			m_ModifyTransform.localScale		=	Vector3.one;
			
			for(int i=0;i<EmotionMax;i++){
				CSTransform.SetSafeActive(m_Emotion[i],false);
			}

			m_EmotionPlay.enabled				=	false;
		}
		/// <summary>
		/// Builds the same path that Entry loads. For example, Mob with id 5 gives
		/// "Actor2D/Demo2D/mob005/mob005".
		/// </summary>
		public static string getBaseCharaName(eDemo2DCharacter ch,int id)
		{
			return getDir(ch) + getFilename(id,ch);
		}
		/// <summary>
		/// Polls the resource manager once per frame until loading finishes, passes the atlas to
		/// the callback if there is one, and then releases the load handle. The second argument is
		/// true only when no callback is given.
		/// </summary>
		public static IEnumerator Load(string name,System.Action<cUIAtlas> callback = null)
		{
			cResourceManager rm = cGameManager.GetInstance().ResourceManager;
			var sync = rm.LoadUIAtlasAsync(name, (callback == null));
			while(sync.IsLoading)
			{
				yield return null;
			}
			if (callback != null) {
				callback (sync.UIAtlas);
			}
			sync.Release ();
		}
		/// <summary>
		/// Order matters here. Release must come first because it clears m_State. CopyState must
		/// follow Init so the copied transforms replace the reset ones. State_Loading is set after
		/// the copy so the copy does not erase it.
		/// </summary>
		public IEnumerator Entry(eDemo2DCharacter ch, int id, eDemo2DFace face, cPrefabControllerCommonDemo2DActor src=null)
		{
			Release();
			if (IsShow) {
				Hide (0.0f);
			}
			Init();
			if (src != null) {
				CopyState (src);
			}
			OnState(State_Loading);
			m_Character 			= ch;
			m_ID 					= id;
			m_Face 					= face;
			// These lines overwrite the shade and alpha values that CopyState brought in. As a
			// result, a new actor always fades in from transparent at full brightness.
			m_Shade = m_TalkShade	= 1.0f;
			m_Alpha					= 0.0f;
			m_Image.spriteName		= SpriteName;
			m_Image.color			= new Color(1,1,1,0);

			// Only the path uses the reduced id, for example 10003 becomes 3. m_ID keeps the full
			// value that CheckMatch compares against.
			id %= 10000;
			var name = getDir (ch) + getFilename (id, ch);
			yield return cGameManager.StartCoroutine (
				Load (name, (cUIAtlas atlas) => {
					m_AtlasAsset = atlas;
				})
			);
			// The atlas comes from a standalone asset if one loaded. Otherwise, for a Kunoichi or
			// Samurai with no face, it comes from the character object. Each branch sizes the
			// image and the clip region to the "demo2D" sprite. If no branch applies, the image
			// keeps the backup atlas that Release set.
			if (m_AtlasAsset != null) {
				m_Image.atlas = m_AtlasAsset.UIAtlas;
				Vector2 size = m_AtlasAsset.GetSize(SpriteName);
				m_Image.width = (int)size.x;
				m_Image.height = (int)size.y;
				m_ActorPanel.baseClipRegion = new Vector4(0,0,size.x,size.y);
			} else if (ch == eDemo2DCharacter.Kunoichi && face == eDemo2DFace.None) {
				cKunoichiData data = GameManager.ParamManager.getKunoichiData((eKunoichi)id);
				var chr = new cKunoichi(data);
				yield return cGameManager.StartCoroutine (chr.loadAtlas (eKunoichiSkinMode.WithEvent,false));
				m_Kunoichi = chr;
				m_Image.atlas = chr.getAtlas();
				Vector2 size = m_Kunoichi.getAtlasSize(SpriteName);
				m_Image.width = (int)size.x;
				m_Image.height = (int)size.y;
				m_ActorPanel.baseClipRegion = new Vector4(0,0,size.x,size.y);
			} else if (ch == eDemo2DCharacter.Samurai && face == eDemo2DFace.None) {
				cSamuraiData data = GameManager.ParamManager.getSamuraiData((eSamurai)id);
				var chr = new cSamurai(data,0);
				yield return cGameManager.StartCoroutine (chr.loadAtlas (false));
				m_Samurai = chr;
				m_Image.atlas = chr.getAtlas();
				Vector2 size = m_Samurai.getAtlasSize(SpriteName);
				m_Image.width = (int)size.x;
				m_Image.height = (int)size.y;
				m_ActorPanel.baseClipRegion = new Vector4(0,0,size.x,size.y);
			}
			if (ch == eDemo2DCharacter.Test) {
				Debug.LogWarning("TEST DATA:" + name);
			}
			// ChangeFace reads m_Image.atlas, so it must run after the atlas is assigned above.
			ChangeFace(face);
			OffState(State_Loading);
			// Fades from alpha 0 to 1 over 0.5 seconds. Entry returns without waiting for the
			// fade.
			Fade (1.0f, FadeTime);
		}
		/// <summary>
		/// A non-None face shows a sprite named "face" plus a two-digit number from the body atlas,
		/// for example face value 3 gives "face03". Its size is read from m_AtlasAsset.
		/// </summary>
		public void ChangeFace(eDemo2DFace face)
		{
			m_Face = face;
			if (m_Face != eDemo2DFace.None) {
				m_FaceImage.atlas = m_Image.atlas;
				CSTransform.SetSafeActive(m_FaceImage.gameObject,true);
				m_FaceImage.spriteName = string.Format ("face{0:00}", (int)m_Face);
				Vector2 size = m_AtlasAsset.GetSize(m_FaceImage.spriteName);
				m_FaceImage.width = (int)size.x;
				m_FaceImage.height = (int)size.y;
			} else {
				CSTransform.SetSafeActive(m_FaceImage.gameObject,false);
			}
		}
		// ベースフォルダ
		static string getDir(eDemo2DCharacter ch)
		{
			// Test characters load from a separate folder from all other characters.
			return (ch==eDemo2DCharacter.Test)? "Actor2D/Test/" : "Actor2D/Demo2D/";
		}
		// ファイル名取得.
		static string getFilename(int id,eDemo2DCharacter character)
		{
			id%=10000;
			if(character==eDemo2DCharacter.Mob){
				return string.Format ("mob{0:000}/mob{0:000}", id);
			}
			if(character==eDemo2DCharacter.Kunoichi){
				return string.Format ("kunoichi{0:000}/kunoichi_{0:000}", id);
			}
			if(character==eDemo2DCharacter.Samurai){
				return string.Format ("samurai{0:0000}/samurai_{0:0000}", id);
			}
			string file=(string.Format ("demo2dtest{0:000}",id));
			return file + "/" + file;
		}
		// 消去処理.
		public IEnumerator Remove()
		{
			OnState(State_Remove);
			while(CheckState(State_Fade)==true){
				yield return null;
			}
			if(m_Alpha>0){
				Fade (0, FadeTime);
				while(CheckState(State_Fade)==true){
					yield return null;
				}
			}
			Release();
			Hide(0.0f);
			OffState(State_Remove);
			if(m_State>0){
				Debug.Log("m_State:"+m_State);
			}
		}
		// 解放処理.
		public void Release()
		{
			if (m_Image != null) {
				m_Image.color = new Color(1, 1, 1, 0);
				m_Image.atlas = m_BackupAtlas;
				m_FaceImage.atlas = m_BackupAtlas;
			}
			if (m_AtlasAsset != null) {
				m_AtlasAsset.Release ();
				m_AtlasAsset = null;
			} else if (m_Samurai != null) {
				m_Samurai.releaseAtlas ();
				m_Samurai = null;
			} else if(m_Kunoichi != null){
				m_Kunoichi.releaseAtlas ();
				m_Kunoichi = null;
			}
			m_ID = 0;
			m_State = State_Stay;
		}
		// 非表示.
		public override void Hide(float delay=0)
		{
			base.Hide(delay);
			EraseEmotion();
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
		/// <summary>
		/// This is relative to the depth read in Awake. If the prefab panel was 10, setting Depth
		/// to 5 makes the panel 15, and the getter then returns 5.
		/// </summary>
		public int Depth{
			get{
				return m_ActorPanel.depth - m_Depth;
			}
			set{
				m_ActorPanel.depth = m_Depth + value;
			}
		}
		// 移動する.
		public void Move(float x,float time)
		{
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
		// ジャンプする.
		public void Jump(float time)
		{
			if(time>0){
				OnState(State_Jump);
				m_JumpSpeed = time*10;
			}
		}
		// シェイクする.
		public void Shake(float wid,float cycle,float time)
		{
			if(time>0 && cycle>0){
				OnState(State_Shake);
				m_ShakeWidth = wid;
				m_ShakeCycle = 1f/cycle;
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
		// シェードする.
		public void Shade(float value,float time)
		{
			OnState(State_Shade);
			m_Shade0 = m_Shade;
			m_Shade1 = value;
			m_ShadeTime = time;
			m_ShadeCount = 0;
		}
		// 会話用シェードする.
		public void TalkShade(bool flag)
		{
			if(flag==true){
				m_TalkShade0 = m_TalkShade;
				m_TalkShade1 = TalkShadeDark;
			}else{
				m_TalkShade0 = m_TalkShade;
				m_TalkShade1 = TalkShadeLight;
			}
			m_TalkShadeCount = 0;
			OnState(State_TalkShade);
		}
		// スケール拡大.
		public void Scale(float scale,float time)
		{
			if(time>0){
				OnState(State_Scale);
				m_ScaleX0 = m_ActorTransform.localScale.x;
				m_ScaleX1 = scale;
				m_ScaleTime = time;
				m_ScaleCount = 0;
			}else{
				m_ActorTransform.localScale = new Vector3(scale,scale,scale);
			}
		}
		public override void OnDestroy()
		{
			Release();
		}
		// 停止中チェック.
		public bool CheckStay()
		{
			return (m_State==State_Stay);
		}
		// キャラチェック.
		public bool CheckMatch(eDemo2DCharacter ch,int id)
		{
			return (m_Character == ch && m_ID == id) && CheckState(State_Remove)==false;
		}
		// 使用できるか.
		public bool Enabled{
			get{
				// Unlike CheckStay, this also requires m_ID to be 0, which only happens after
				// Release.
				return (m_ID==0 && m_State==State_Stay);
			}
		}

		/// <summary>
		/// Caches child objects found by name through the indexer, the original atlas and the panel
		/// depth, and makes the image transparent. The emotion tween components are disabled so
		/// they only run through PlayEmotion.
		/// </summary>
		public override void Awake()
		{
			var indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Transform = Object.transform;
			m_ActorTransform = indexer.getGameObject("Actor").transform;
			m_ModifyTransform = indexer.getGameObject("Modify").transform;
			m_Image = indexer.getGameObject("Image").GetComponent<UISprite>();
			m_Image.color = new Color(1,1,1,0);
			m_BackupAtlas = m_Image.atlas;
			m_FaceImage = indexer.getGameObject("Face").GetComponent<UISprite>();
			for(int i=0;i<EmotionMax;i++)
			{
				m_Emotion[i] = indexer.getGameObject("No00"+(i+1));
			}
			GameObject emoObject = indexer.getGameObject("Emotion");
			m_EmotionPlay = emoObject.GetComponent<UIPlayTween>();
			m_EmotionPlay.enabled = false;
			m_EmotionTweener = emoObject.GetComponent<UITweener>();
			m_EmotionTweener.enabled = false;
			m_ActorPanel = indexer.getGameObject("Actor").GetComponent<UIPanel>();
			m_Depth = m_ActorPanel.depth;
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
			
			// Animation does not advance while IsPlaying is true.
			if (IsPlaying)
			{
				return;
			}
			bool updateColorFlag = false;

			// 時刻更新.
			float dt = Time.deltaTime;

			// 移動中.
			if( CheckState(State_Move)==true ){
				m_MoveCount+=dt;
				if(m_MoveCount>=m_MoveTime){
					CSTransform.SetLocalX(m_Transform,m_MoveX1);
					OffState(State_Move);
				}else{
					// For example, moving from 0 to 100 over 1 second gives t = 0.5 at 0.5
					// seconds, then eased. The final frame snaps exactly to the target.
					var t = m_MoveCount/m_MoveTime;
					var x = (m_MoveX1-m_MoveX0)*Utility.easeInOut(t) + m_MoveX0;
					CSTransform.SetLocalX(m_Transform,x);
				}
			}
            // ジャンプ中.
            if (CheckState(State_Jump) == true)
            {
                // Adds the per-frame speed to Y, then applies gravity. The speed turns negative
                // until Y reaches 0 or below, where it is clamped to 0.
                var y = m_Transform.localPosition.y + m_JumpSpeed;
                if (y <= 0)
                {
                    y = 0;
                    OffState(State_Jump);
                }
                CSTransform.SetLocalY(m_Transform, y);
                m_JumpSpeed -= Gravity * Time.deltaTime;
            }
			// シェイク中.
			if ( CheckState(State_Shake)==true ) {
				m_ShakeCount+=dt;
				if(m_ShakeCount>=m_ShakeTime){
					CSTransform.SetLocalX(m_ActorTransform,0);
					OffState(State_Shake);
				}else{
					// With width 10 and cycle 0.2 the frequency is 5, so at 0.05 seconds x =
					// 10·sin(π/2) = 10. When the shake ends, the X offset returns to 0.
					var x = m_ShakeWidth * Mathf.Sin(2*Mathf.PI * m_ShakeCount*m_ShakeCycle);
					CSTransform.SetLocalX(m_ActorTransform,x);
				}
			}
			// スケール中.
			if(CheckState(State_Scale)==true){
				m_ScaleCount+=dt;
				if(m_ScaleCount>=m_ScaleTime){
					m_ActorTransform.localScale = new Vector3(m_ScaleX1, m_ScaleX1, m_ScaleX1);
					OffState(State_Scale);
				}else{
					var t = m_ScaleCount/m_ScaleTime;
					var scale = (m_ScaleX1-m_ScaleX0)*Utility.easeInOut(t) + m_ScaleX0;
					m_ActorTransform.localScale = new Vector3(scale, scale, scale);
				}
			}
			// フェード中.
			if(CheckState(State_Fade)==true){
				m_FadeCount+=dt;
				if(m_FadeCount>=m_FadeTime){
					m_Alpha = m_FadeAlpha1;
					OffState(State_Fade);
					if(m_Alpha<=0){
						Hide(0);
					}
				}else{
					var t = m_FadeCount/m_FadeTime;
					m_Alpha = CalcFade(m_FadeAlpha0,m_FadeAlpha1,t);
				}
				updateColorFlag=true;
			}
			// シェード中.
			if(CheckState(State_Shade)==true){
				m_ShadeCount += dt;
				if(m_ShadeCount >= m_ShadeTime){
					m_Shade = m_Shade1;
					OffState(State_Shade);
				}else{
					float t = m_ShadeCount/m_ShadeTime;
					m_Shade = CalcFade(m_Shade0,m_Shade1,t);
				}
				updateColorFlag=true;
			}
			// セリフ中シェード中.
			if(CheckState(State_TalkShade)==true){
				m_TalkShadeCount += dt;
				if(m_TalkShadeCount >= TalkShadeTime){
					m_TalkShade = m_TalkShade1;
					OffState(State_TalkShade);
				}else{
					float t = m_TalkShadeCount/TalkShadeTime;
					m_TalkShade = CalcFade(m_TalkShade0,m_TalkShade1,t);
				}
				updateColorFlag=true;
			}
			// 感情中.
			if(CheckState(State_Emotion)==true){
				m_EmotionTime-=dt;
				if(m_EmotionTime<=0){
					OffState(State_Emotion);
				}
			}
			// 実際のカラー書き換え.
			if(updateColorFlag==true){
				// The color is rewritten only on frames where a fade or a shade ran. The face
				// always uses alpha 1 but takes the same brightness as the body.
				float sa = m_Shade*m_TalkShade;
				m_Image.color = new Color(sa,sa,sa,m_Alpha);
				if (m_FaceImage.gameObject.activeSelf == true) {
					m_FaceImage.color = new Color (sa, sa, sa, 1.0f);
				}
			}
		}
		// ベジェ補間フェード計算.
		float CalcFade(float from,float to,float t)
		{
			if(to > from) {
				t = t*t*t;
			} else {
				t = 1.0f - t;
				t = 1.0f - t*t*t;
			}
			return (to-from)*t + from;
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
		// セリフ以外でアニメ中かどうか.
		public bool Animate{
			get{
				// This counts every bit except talk shade, including Loading, Emotion and Remove.
				int state = m_State & ~(State_TalkShade);
				return (state!=0);
			}
		}
		// 感情を開始.
		public void PlayEmotion(eDemo2DEmotion eid,float x,float y)
		{
			if(eid==eDemo2DEmotion.None){
				return;
			}
			EraseEmotion();
			int n = (int)eid-1;
			CSTransform.SetSafeActive(m_Emotion[n],true);
			m_EmotionPlay.enabled = true;
			m_EmotionPlay.Play (true);
			m_EmotionPlay.gameObject.transform.localPosition = new Vector3 (x,y,0.0f);
			m_EmotionPlay.enabled = false;
			m_EmotionTime = m_EmotionTweener.duration;
			OnState(State_Emotion);
		}
		// 感情消去.
		void EraseEmotion()
		{
			for(int i=0;i<EmotionMax;i++){
				CSTransform.SetSafeActive(m_Emotion[i],false);
			}
			OffState(State_Emotion);
			m_EmotionTime = 0.0f;
		}
		// アンカーを調整.
		public void Adjust(float x,float y,float scale)
		{
			m_ModifyTransform.localPosition = new Vector3 (m_Image.width*x,m_Image.height*y, 0);
			m_ModifyTransform.localScale = new Vector3 (scale,scale, 1);
		}
		// ステートの状態をコピー.
		public void CopyState(cPrefabControllerCommonDemo2DActor src)
		{
			m_State				=	src.m_State;			// ステータス
				
			m_MoveX0			=	src.m_MoveX0;			// 開始X.
			m_MoveX1			=	src.m_MoveX1;			// 移動先X.
			m_MoveTime			=	src.m_MoveTime;			// 移動時間.
			m_MoveCount			=	src.m_MoveCount;		// 移動カウンタ.
			// ジャンプ用.
			m_JumpSpeed			=	src.m_JumpSpeed;		// ジャンプする強さ.
			// シェイク用.
			m_ShakeWidth		=	src.m_ShakeWidth;		// シェイクする横幅.
			m_ShakeCycle		=	src.m_ShakeCycle;		// シェイクサイクル.
			m_ShakeTime			=	src.m_ShakeTime;		// シェイク時間.
			m_ShakeCount		=	src.m_ShakeCount;		// シェイクカウンタ.
			// フェード用.
			m_FadeAlpha0		=	src.m_FadeAlpha0;		// 開始透明度.
			m_FadeAlpha1		=	src.m_FadeAlpha1;		// 終了透明度.
			m_FadeTime			=	src.m_FadeTime;			// フェード時間.
			m_FadeCount			=	src.m_FadeCount;		// フェードカウンタ.
			// シェード用.
			m_Shade0			=	src.m_Shade0;			// 開始明るさ.
			m_Shade1			=	src.m_Shade1;			// 終了明るさ.
			m_ShadeTime			=	src.m_ShadeTime;		// シェード時間.
			m_ShadeCount		=	src.m_ShadeCount;		// シェードカウンタ.
			// セリフ用.
			m_TalkShade0		=	src.m_TalkShade0;		// シェード開始明るさ.
			m_TalkShade1		=	src.m_TalkShade1;		// シェード終了明るさ.
			m_TalkShadeCount	=	src.m_TalkShadeCount;	// シェードカウンタ.
			// スケール用.
			m_ScaleX0			=	src.m_ScaleX0;			// スケール開始倍率.
			m_ScaleX1			=	src.m_ScaleX1;			// スケール終了倍率.
			m_ScaleTime			=	src.m_ScaleTime;		// スケール時間.
			m_ScaleCount		=	src.m_ScaleCount;		// スケールカウンタ.
			
			m_Shade				=	src.m_Shade;			// 現在の元画像の明るさ.
			m_TalkShade			=	src.m_TalkShade;		// 現在のセリフ用明るさ.
			m_Alpha				=	src.m_Alpha;			// 現在の透明度.
			
			// 修正用.
			m_Transform.localPosition 			= src.m_Transform.localPosition;		// Xと深さ用.
			m_ActorTransform.localPosition 		= src.m_ActorTransform.localPosition;	// シェイクやスケール徐々に用.
			m_ActorTransform.localScale 		= src.m_ActorTransform.localScale;
			m_ModifyTransform.localPosition 	= src.m_ModifyTransform.localPosition;	// アンカー調整用.
			m_ModifyTransform.localScale 		= src.m_ModifyTransform.localScale;
			Depth = src.Depth;
		}
	}
}
