/*
 * Shows the all-attack finish screen for the player's kunoichi. Create can load the kunoichi
 * atlas, then loads the prefab whose path carries the kunoichi ID. When the atlas was loaded,
 * Awake puts its all sprite on the Kunoichi sprite at the sprite's native size, and OnDestroy
 * releases the atlas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 一斉攻撃時の終了画面のコントローラークラス
	/// </summary>
	public class cPrefabControllerBattleUIAllAttackFinish : aPrefabController
	{
		private cMbUIControlIndexer			m_Indexer;
		private bool						m_UseAtlas;
	
	   	public cPrefabControllerBattleUIAllAttackFinish( aSceneController parentScene ) : base( parentScene ){
		}

		public System.Collections.IEnumerator Create( bool useAltas = false ){

			this.m_UseAtlas = useAltas;

			// プレハブの生成.
			cResourceManager rm = ParentScene.ResourceManager;
			if( this.m_UseAtlas ){
				yield return ParamManager.Player.Kunoichi.loadAtlas( Samurai.App.Common.eKunoichiSkinMode.WithEvent );
			}

			// The ID is padded to three digits, so ID 7 loads UI/Battle/UIAllAttackFinish007.
			cAssetBundle ab = rm.Load( string.Format( "UI/Battle/UIAllAttackFinish{0:000}" , (int)ParamManager.Player.Kunoichi.ID ), false );
			while( ab.IsLoading ){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI , string.Empty );
			ab.Unload(false);
		}


		public override void OnDestroy() {
			if( this.m_UseAtlas ){
				ParamManager.Player.Kunoichi.releaseAtlas();
			}

			base.OnDestroy();
		}


		public override void Awake(){
			this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			if( this.m_UseAtlas ){
				UISprite sprite = this.m_Indexer.getComponent<UISprite>( "Kunoichi" );
				if( sprite != null ){
					UIAtlas atlas = ParamManager.Player.Kunoichi.getAtlas();
					// Width and height are copied from the sprite data so the sprite shows at the
					// atlas entry's own size.
					UISpriteData sd = atlas.GetSprite("all");
					sprite.atlas = atlas;
					sprite.spriteName = "all";
					sprite.width = sd.width;
					sprite.height = sd.height;
				}
			}
			this.ShowInit();
		}
		public override void Start(){
			this.InitializeEnd();
		}

		public override void Update(){
			if(!this.IsInitialize ){
				return;
			}

			// アニメーション再生待ち
			if( this.IsPlaying ){
				return;
			}
		}
	}
}
