#if !NO_PREFABUI
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// スキル発動中に画面にかかるスキルのカットイン表示を制御するクラス
	/// </summary>
	public class
	cPrefabControllerBattleUISkillCutInEnemy :
	aPrefabController
	{
		private const float PlayTime = 1.2f;
		private UILabel m_Name;
		private UISprite m_Figure;
		private UISprite m_Frame;
		private GameObject m_IconParent;
		private float m_PlayTime;

		private cPrefabControllerCommonUISkillIcon m_SkillIcon;

		public
		cPrefabControllerBattleUISkillCutInEnemy( aSceneController parentScene ) : base( parentScene )
		{
		}

		public override void
		Start()
		{
			this.InitializeEnd();
		}

		#region モーション公開メソッド

		/// <summary>
		/// UIを初期化
		/// </summary>
		public override void
		Awake()
		{
			cMbUIControlIndexer d_MbUI = this.Object.GetComponent< cMbUIControlIndexer >();

			this.m_Name           = d_MbUI.getComponent< UILabel  >( "Name" );
			this.m_Frame          = d_MbUI.getComponent< UISprite >( "Frame");
			this.m_Figure         = d_MbUI.getComponent< UISprite >( "Figure" );

			this.m_IconParent     = d_MbUI.getGameObject( "IconParent" );
			this.ShowInit();
		}

		public void
		initSkillIcon( UnityEngine.Object obj )
		{
			var rm = this.ParentScene.ResourceManager;

			// スキル
			this.m_SkillIcon = new cPrefabControllerCommonUISkillIcon( this.ParentScene );
			rm.InstantiatePrefabUI( obj, this.m_SkillIcon, eLayer.UI );
			this.m_SkillIcon.setRootObject( this.m_IconParent );
			this.m_SkillIcon.Object.transform.localPosition	= Vector3.zero;	// キャラに戻って使ってるバトルシーンだと、はじめからZが1になってる

			this.AddChildPrefabController( this.m_SkillIcon );
			this.m_SkillIcon.SetDepth( 150 );
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void
		Update()
		{
			// まだ初期化が終わっていない場合は、処理を終了する
			if( this.IsInitialize == false )
			{
				return;
			}
			// 再生中は、処理を終了する
			if( this.IsPlaying == true )
			{
				return;
			}

			// 表示時間
			this.m_PlayTime += Time.deltaTime;
			// 一定時間を超えると
			if( this.m_PlayTime >= PlayTime )
			{
				// スキル名、相性を閉じる
				this.Hide( 0 );
			}
		}

		public void
		setParent( GameObject obj )
		{
			CSTransform.SetParentAndResetTransform( this.Object, obj, true );
		}

		/// <summary>
		/// 最初から再生
		/// </summary>
		public void
		play()
		{
			this.Show( 0 );

			Animation d_Animation = this.Object.GetComponent< Animation >();
			d_Animation.Rewind();
			d_Animation.Play();
			this.m_PlayTime = 0f;

			SoundManager.PlaySE( ePermanentlySE.se005_SkillCutIn );
		}

		/// <summary>
		/// スキル情報を画面に表示する
		/// </summary>
		/// <param name='skill'>ステータスを持つスキル</param>
		/// <param name='enemy'>スキルを使う敵</param>
		public void
		setInformation( eEnemySkill skill, cEnemy enemy )
		{
			cEnemySkillData d_SkillData	= ParamManager.getEnemySkillData( skill );
			if( d_SkillData != null )
			{
				this.m_Name.text		= d_SkillData.Name;
				this.m_Frame.color		= cBattleUIUtility.GetElementColorBackground( enemy.Element );
				// アイコンのステータス更新
				this.m_SkillIcon.setIcon( d_SkillData );
				this.m_Figure.atlas		= enemy.getThumbAtlas();
				this.m_Figure.spriteName= "thumbnail";
			}
		}

		#endregion
	}
}
#endif
