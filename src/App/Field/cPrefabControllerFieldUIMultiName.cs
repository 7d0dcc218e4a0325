/*
 * Positions a name label over a multiplayer actor's head on every frame. Set gives it the actor,
 * the label text and the friend flag, then shows or hides the controller. SetCamera gives it the
 * camera used for the projection. Once the controller is initialised and not fading, Update
 * projects the head into screen space and maps it into UI coordinates. It then turns the
 * GameObject on or off, depending on whether the actor is displayed, fully opaque and in front of
 * the camera.
 */
using UnityEngine;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIMultiName : aPrefabController
	{
		//=====================================================================
		// メンバ変数
		//=====================================================================
		private cMbFieldActorMultiplay	m_MultiplayPlayer	= null;
		private Camera					m_Camera			= null;
		UILabel							m_Name				= null;
		
		//=====================================================================
		// メンバ関数
		//=====================================================================
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーン</param>
		public cPrefabControllerFieldUIMultiName(aSceneController parentScene) : base(parentScene)
		{}

		//=====================================================================
		// 参照系
		//=====================================================================
		/// <summary>
		/// 参照：プレイヤ
		/// </summary>
		public cMbFieldActorMultiplay player { get{return m_MultiplayPlayer;} }
		
		//=====================================================================
		// 標準メソッド
		//=====================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			// 自身の表示を無効化
			CSTransform.SetSafeActive(Object, false);
			// Awake deactivates the object first, so the label stays hidden until Update finds a
			// valid position for it.
			m_Name				= SearchObjectFromName("Name").GetComponent<UILabel>();
			// 初期化完了
			ShowInit();
		}

		/// <summary>
		/// 初期化後の開始
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// 初期化待機
			if(!IsInitialize) return;

			// フェード中の場合は更新を行わない
			if(IsPlaying) return;
			
			// プレイヤの設定が行われていない場合は処理を行わない
			if(m_MultiplayPlayer != null)
			{
				// 表示中でない、またはカメラの設定が行われていない場合は非表示
				if(m_MultiplayPlayer.isDisplay() && m_MultiplayPlayer.alpha >= 1.0f && m_Camera != null)
				{
					GameObject obj = m_MultiplayPlayer.Head;
					// プレイヤの座標をスクリーンに座標に変換
					Vector3 pos = m_Camera.WorldToScreenPoint(obj.transform.position);
					// 画面内にいる
					if (pos.z > 0)
					{
						// ポジションをUIサイズに修正
						pos.x = 1136.0f * (pos.x / Screen.width - 0.5f);
						pos.y =  640.0f * (pos.y / Screen.height - 0.5f);
						pos.z = 0.0f;
						Object.transform.localPosition = pos;
						// The object is activated only when it is currently inactive, so
						// SetSafeActive is not called again on every frame.
						if(!Object.activeSelf) CSTransform.SetSafeActive(Object, true);
					}
					// 見えていない
					else
					{
						// A z that is not positive means the head is at or behind the camera,
						// where the projected x and y cannot be used, so the label is hidden.
						if(Object.activeSelf) CSTransform.SetSafeActive(Object, false);
					}
				}
				else
				{
					// The label is also hidden while the actor is not displayed, while its alpha
					// is below 1, or before SetCamera has been called; with no actor set at all,
					// Update leaves the object as it is.
					if(Object.activeSelf) CSTransform.SetSafeActive(Object, false);
				}
			}
		}

		/// <summary>
		/// カメラの設定
		/// </summary>
		/// <param name="cam">カメラ</param>
		public void SetCamera(Camera cam)
		{
			m_Camera = cam;
		}

		/// <summary>
		/// プレイヤの設定
		/// </summary>
		public void Set(cMbFieldActorMultiplay player, string name, bool friend)
		{
			// Passing null clears the actor and hides at once; the name and colour are written
			// only for a non-null actor.
			m_MultiplayPlayer = player;
			if(m_MultiplayPlayer == null)
			{
				Hide(0.0f);
			}
			else
			{
				m_Name.text = name;
				// Friends get a fixed colour built from 0–255 components, and everyone else gets
				// white.
				m_Name.color = friend ? new Color(24 / 255.0f, 255 / 255.0f , 0 / 255.0f) : Color.white;
				Show(0.0f);
			}
		}
	}
}
