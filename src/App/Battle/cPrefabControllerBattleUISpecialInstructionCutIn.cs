/*
 * Times a short cut-in on the UI layer. CreateFromObject clones a source object under the UI root
 * and attaches it to this controller, Show plays a sound effect and arms the timer, and Update
 * adds frame time until IsFinished turns true. The timer advances only after initialization has
 * ended, only while no animation is playing, and only once Show has been called.
 */
using Samurai.UI;
using Samurai.App.Common;
using UnityEngine;

namespace Samurai.App.Battle
{
	/// <summary>
	/// カットイン表示のプレハブ制御クラス
	/// </summary>
	public class
		cPrefabControllerBattleUISpecialInstructionCutIn : aPrefabController
	{
		/// <summary>
		/// Seconds counted in Update after playback stops and Show has been called, before
		/// IsFinished becomes true.
		/// </summary>
		private const	float	TIME_MAX		= 0.4f;	// バトルエフェクトの終了までの時間．

		private float			m_Timer			= 0;			// 経過時間

		private cKunoichi		m_Kunoichi		= null;
		private bool			m_Finished		= false;
		private bool			m_Started		= false;

		public
		cPrefabControllerBattleUISpecialInstructionCutIn( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// プレハブから生成
		/// </summary>
		/// <param name='src'>生成対象のゲームオブジェクト</param>
		public void
		CreateFromObject( GameObject src )
		{
			cResourceManager	d_ResMng = this.ParentScene.ResourceManager;

			// The copy is parented under the UI layer root with its local transform kept, then
			// attached to this controller through the resource manager.
			GameObject	d_Object = GameObject.Instantiate( src ) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( d_Object, cUtility.GetRoot( eLayer.UI ) );
			d_ResMng.AttachPrefabUI( d_Object, this, eLayer.UI );
		}

		/// <summary>
		/// 削除処理
		/// </summary>
		public override void
		OnDestroy()
		{
			if( this.m_Kunoichi != null )
			{
				this.m_Kunoichi	= null;
			}
		}

		public override void
		Show( float delay = 0 )
		{
			base.Show( delay );
			this.ParentScene.SoundManager.PlaySE( "se418" );
			// Nothing shown resets m_Timer or m_Finished, so calling Show again does not restart
			// the countdown.
			this.m_Started = true;
		}
		
		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void
		Awake()
		{
			this.ShowInit();
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		public override void
		Start()
		{
			// 初期化フラグをON
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void
		Update()
		{
			// 初期化が終わっていなければ処理をしない
			if( this.IsInitialize == false )
			{
				return;
			}

			// 再生中は処理をしない
			if( this.IsPlaying == true )
			{
				return;
			}

			// Until Show sets m_Started, the timer stays at zero even after initialization and
			// playback end.
			if( !this.m_Started )
				return;

			if( !this.m_Finished )
			{
				// 時間経過確認
				if( this.m_Timer >= TIME_MAX )
				{
					this.m_Finished	= true;
				}
				// The check runs before the add, so the flag flips one frame after the limit is
				// reached; with 0.1 s frames the timer reaches about 0.4 after four frames and
				// m_Finished is set on the fifth.
				this.m_Timer	+= Time.deltaTime;
			}
		}


		/// <summary>
		/// Once true it stays true for the life of this controller.
		/// </summary>
		public bool
		IsFinished
		{
			get
			{
				return this.m_Finished;
			}
		}
	}
}
