/*
 * A small animated kunoichi marker on the quest map that walks in place and can be moved and
 * pressed. create loads the kunoichi's mini atlas and then instantiates the prefab, and Awake puts
 * that atlas on the figure. MoveTo hides the marker; Update then moves it to the target and shows
 * it again. Show and Hide switch the figure to its jump animation, and Update switches back to
 * walking once the animation is done. change swaps in another kunoichi's atlas.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIQuestMarker : aPrefabController
	{

		private const float MoveSpeed = 4.0f;
		private UISprite m_Figure;
		private UISpriteAnimation m_Animation;
		private Samurai.UI.cMbUIControlButton m_Button;
		private bool m_Press;
		/// <summary>
		/// Marks a move waiting for the hide animation to end; MoveTo sets it, and Update or the
		/// Position setter clears it.
		/// </summary>
		private bool m_MoveFlag;
		/// <summary>
		/// Set by Show and Hide; cleared by the first Update that runs after the animation ends.
		/// </summary>
		private bool m_JumpFlag;
		private float m_MoveRatio;
		private Vector3 m_NextPosition;
		/// <summary>
		/// Owned by this marker: released when change loads a different kunoichi and in OnDestroy.
		/// </summary>
		cUIAtlas m_Atlas;
		Common.eKunoichi m_KunoichiID;

		public bool Press{ get{ return m_Press; } }
		public bool IsJumping{ get{ return m_JumpFlag; } }
		public Common.eKunoichi KunoichiID	{ get{ return m_KunoichiID; } }

		public cPrefabControllerHomeUIQuestMarker( aSceneController parentScene ) : base( parentScene ) {}

		private string getFilename( Common.eKunoichi id )
		{
			return cGameManager.GetInstance().ParamManager.getKunoichiData(id).MiniKunoichiPath;
		}

		public IEnumerator create( Common.eKunoichi id )
		{
			m_KunoichiID = id;
			cResourceManager rm = ParentScene.ResourceManager;
			// The atlas is loaded before the prefab so that m_Atlas is ready when Awake assigns it
			// to the figure.
			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync( getFilename(id), false );
			while(sync.IsLoading)
			{
				yield return null;
			}

			m_Atlas = sync.UIAtlas;
			// The loader is released once the atlas reference has been taken from it.
			sync.Release();

			// プレハブの読み込みです
			cAssetBundle prefab_data_bundle = rm.Load( "UI/Home/UIQuestMarker", false );
			while( prefab_data_bundle.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( prefab_data_bundle.Object, this, eLayer.UI);
			prefab_data_bundle.Unload( false );
		}

		public IEnumerator change( Common.eKunoichi id )
		{
			// Asking for the current kunoichi returns at once and keeps the loaded atlas.
			if(id == m_KunoichiID){ yield break; }
			// The old atlas is released before the new one is requested; the figure still points
			// at the released atlas until the new one is assigned below.
			if(m_Atlas!=null)	{ m_Atlas.Release(); }
			m_KunoichiID = id;
			cResourceManager rm = ParentScene.ResourceManager;
			cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync( getFilename( id ) , false );
			while(sync.IsLoading){ yield return null; }

			m_Atlas = sync.UIAtlas;
			sync.Release();
			m_Figure.atlas = m_Atlas.UIAtlas;


		}

		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer base_control = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Figure = base_control.getGameObject("Figure").GetComponent<UISprite>();
			m_Animation = base_control.getGameObject("Figure").GetComponent<UISpriteAnimation>();
			m_Button = base_control.getGameObject("Button").GetComponent<Samurai.UI.cMbUIControlButton>();
			// Relies on create having loaded m_Atlas; a marker instantiated any other way would
			// dereference null here.
			m_Figure.atlas = m_Atlas.UIAtlas;
			walk ();
			ShowInit();
		}
		public override void Start()
		{
			InitializeEnd();
		}
		public override void OnDestroy()
		{
			if(m_Atlas!=null)	{ m_Atlas.Release(); }
		}

		public override void Update()
		{
			// 初期化を待ち
			if(!IsInitialize){ return; }
			// 表示前
			if(IsPlaying){ return; }

			// 移動判定
			if(m_MoveFlag)
			{
				// Runs on the first frame after the hide started by MoveTo has finished: the
				// marker jumps to the target and plays Show there, and returning skips the press
				// check this frame.
				m_MoveFlag = false;
				Object.transform.position = m_NextPosition;
				Show(0);
				return;
			}

			// ボタンの判定～
			m_Press = m_Button.State == eBtnState.Release;

			// Update only gets here when no animation plays, so the figure jumps for the length of
			// a Show or Hide and then goes back to walking.
			if(m_JumpFlag)
			{
				walk();
			}
		}

		public eBtnInputMode Mode { get{ return m_Button.Mode; } set{ m_Button.Mode = value; } }
		/// <summary>
		/// Setting Position directly also cancels any pending MoveTo.
		/// </summary>
		public Vector3 Position { get { return Object.transform.position; } set { Object.transform.position=value; m_MoveFlag = false; }}
		/**
		 * @brief すーーっと移動します
		 */
		public void MoveTo( Vector3 target )
		{
			m_NextPosition = target;
			// While a move is already under way, only the target changes, so the latest target
			// wins. During another animation the move is queued and runs once it has finished.
			if(!m_MoveFlag)
			{
				m_MoveFlag = true;
				// If an animation is already playing, no Hide is started; Update applies the move
				// once that animation ends.
				if(!IsPlaying){ Hide(0); }
			}
		}

		public override void Show( float delay=0 )
		{
			// The base show starts first, then the figure switches to jumping for as long as the
			// animation runs.
			base.Show(delay);
			jump();
		}

		public override void Hide( float delay=0 )
		{
			base.Hide (delay);
			jump();
		}

		// 跳ねさせちゃうグループ
		private void jump()
		{
			m_JumpFlag = true;
			m_Figure.spriteName = "jump01";
			// MakePixelPerfect resizes the sprite to the native size of the new frame, since jump
			// and walk frames can differ in size.
			m_Figure.MakePixelPerfect();
			// The sprite animation plays the frames whose names start with this prefix.
			m_Animation.namePrefix = "jump";
		}
		private void walk()
		{
			m_JumpFlag = false;
			m_Figure.spriteName = "walk01";
			m_Figure.MakePixelPerfect();
			m_Animation.namePrefix = "walk";

		}

	}

}
