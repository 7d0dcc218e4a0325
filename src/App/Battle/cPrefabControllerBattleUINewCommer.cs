/*
 * Shows a banner in multiplayer battles when a kunoichi is passed in or not, and times how long it
 * stays up. The Create coroutine waits for the "UI/Battle" directory and the "UINewCommer" asset,
 * instantiates the banner, positions it, and picks its background, text and color. Show resets the
 * timer. Update then adds time only on frames when no tween plays, and IsShow_ turns false once
 * PlayTime seconds have passed.
 */
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;
using System.Collections;

namespace Samurai.App.Battle
{
	/// <summary>
	/// マルチプレイでアクティブになるプレイヤーに出す、以下戦闘が終わり次第表示
	/// </summary>
	public class cPrefabControllerBattleUINewCommer : aPrefabController
	{
		private const float PlayTime = 1.5f;
		private Transform m_ParentTransform;
		private cKunoichi m_Kunoichi;
		private float m_PlayTime;
		/// <summary>
		/// Set true only at the end of Create and set false only by Update; Show does not change
		/// it.
		/// </summary>
		private bool m_isShowing;

		public cPrefabControllerBattleUINewCommer( aSceneController parentScene, cKunoichi kunoichi, Transform parentTransform )
			: base( parentScene )
		{
			m_ParentTransform = parentTransform;
			m_Kunoichi = kunoichi;
		}

		/// <summary>
		/// 現在、出てるか
		/// </summary>
		public bool IsShow_
		{
			get { return m_isShowing; }
		}
		/// <summary>
		/// Awake関数です。
		/// </summary>
		public override void Awake()
		{
			ShowInit();
		}

		/// <summary>
		/// Start関数です。
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Updateです。
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}

			if ( IsPlaying )
			{
				return;
			}
			// Time accumulates only on frames when nothing is playing, so the 1.5 seconds count
			// from when the show tween finishes.
			m_PlayTime += Time.deltaTime;
			if( m_PlayTime >= PlayTime )
			{
				m_isShowing = false;
			}
		}

		public override void Show( float delay = 0 )
		{
			base.Show( delay );
			m_PlayTime = 0;
		}

		public IEnumerator Create()
		{
			var rm = ParentScene.ResourceManager;
			var ab = rm.LoadDirectory( "UI/Battle" , false );
			while( ab.IsLoading )
			{
				yield return null;
			}
			ab.LoadAssetAsync("UINewCommer");
			while( ab.IsLoadingAssets )
			{
				yield return null;
			}
			var banner = ParentScene.ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName("UINewCommer"), this, eLayer.UI );
			var indexer = banner.GetComponent<cMbUIControlIndexer>();
			var pos = indexer.getGameObject("Pos");
			//位置調整
			pos.transform.localPosition = new Vector3(0, m_ParentTransform.position.y / m_ParentTransform.lossyScale.y,0);
			ab.Unload( false );
			var sprite = indexer.getComponent<UISprite>("BackGround");
			var label = indexer.getComponent<UILabel>("text");
			// A non-null kunoichi selects the first background, the add text and the kunoichi's
			// Color2 tint; null selects the second background, the delete text and white.
			if (m_Kunoichi != null )
			{
				sprite.spriteName = "multi_battle_poplabel_bg_1";
				label.text = Text.Get( "BattleMainMultiAddKunoichi" );
				sprite.color = m_Kunoichi.Data.Color2;
			}
			else
			{
				sprite.spriteName = "multi_battle_poplabel_bg_2";
				label.text = Text.Get("BattleMainMultiDeleteKunoichi");
				sprite.color = Color.white;
			}
			m_isShowing = true;
		}


	}

}
