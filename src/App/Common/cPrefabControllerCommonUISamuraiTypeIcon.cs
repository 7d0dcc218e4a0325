/// <summary>
/// SD用 属性アイコン
/// </summary>
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUISamuraiTypeIcon : aPrefabController
	{
		// 属性アイコン
		private UISprite m_Type = null;


		// スプライト保存名
		private readonly string SPRITE_NAME_ATTACK_TYPE = "sd_type_attacker";
		/// <summary>
		/// Sprite names in the shared atlas, one for each displayed samurai type.
		/// </summary>
		private readonly string SPRITE_NAME_DEFENCE_TYPE = "sd_type_defender";
		private readonly string SPRITE_NAME_UNIVERSAL_TYPE = "sd_type_balancer";
		private readonly string SPRITE_NAME_SUPPORT_TYPE = "sd_type_enhancer";
		private readonly string SPRITE_NAME_RECOVERY_TYPE = "sd_type_healer";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerCommonUISamuraiTypeIcon(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// 初期化開始イベント
		/// </summary>
		public override void Awake()
		{
			var indexer = Object.GetComponent<cMbUIControlIndexer>();

			// The sprite is looked up by name in the prefab's control indexer.
			m_Type = indexer.getComponent<UISprite>("Type");
			ShowInit();
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		public IEnumerator Create(GameObject parent)
		{
			var rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Common/UISamuraiTypeIcon", false);
			while (ab.IsLoading) yield return null;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			// After instantiation the icon is moved under the caller's parent object and its
			// transform is reset, so it sits at the parent's origin.
			CSTransform.SetParentAndResetTransform(Object, parent);
			ab.Unload(false);
		}

		/// <summary>
		/// 属性セット
		/// </summary>
		/// <param name="samurai"></param>
		public void SetType(cSamurai samurai)
		{
			// Stays empty only on the default path, which returns before the name is ever used.
			string pSpriteName = string.Empty;

			// 攻撃属性
			switch (samurai.DispSamuraiType)
			{
				case eDispSamuraiType.Attack:
					{
						pSpriteName = SPRITE_NAME_ATTACK_TYPE;
						break;
					}
				// 守備属性
				case eDispSamuraiType.Defence:
					{
						pSpriteName = SPRITE_NAME_DEFENCE_TYPE;
						break;
					}
				// 万能属性
				case eDispSamuraiType.Universal:
					{
						pSpriteName = SPRITE_NAME_UNIVERSAL_TYPE;
						break;
					}
				// 支援属性
				case eDispSamuraiType.Support:
					{
						pSpriteName = SPRITE_NAME_SUPPORT_TYPE;
						break;
					}
				// 回復属性
				case eDispSamuraiType.Recovery:
					{
						pSpriteName = SPRITE_NAME_RECOVERY_TYPE;
						break;
					}
				// A type without a sprite hides the icon and leaves the previous sprite name
				// untouched. Calling SetType later with a known type sets a name and shows the
				// icon again.
				default:
					{
						CSTransform.SetSafeActive(m_Type.gameObject, false);
						return;
					}
			}

			// Each matched type sets the sprite name first and then activates the object, so the
			// icon never appears with the wrong sprite.
			m_Type.spriteName = pSpriteName;

			CSTransform.SetSafeActive(m_Type.gameObject, true);
		}

		/// <summary>
		/// 初期化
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
			if (!IsInitialize) return;
			if (IsPlaying) return;
		}
	}
}
