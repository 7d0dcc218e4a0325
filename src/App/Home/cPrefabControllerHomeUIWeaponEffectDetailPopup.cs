/*
 * A popup that shows a weapon effect's name, description and thumbnail, with a close button.
 * Create loads and instantiates the prefab, and Awake binds the labels, sprite and button.
 * SetEffect fills the content from the weapon's effect and shows the popup. Update then hides it
 * once its close button is released or a caller sets CloseRequest. The m_IsShow and m_RqExit
 * fields carry this state between frames.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIWeaponEffectDetailPopup : aPrefabController
    {
        UILabel m_SkillName;                       //武具効果名
        UILabel m_SkillInfo;                       //武具効果の説明
        UISprite m_SkillThumb;                    //武具効果の画像
        cWeapon m_Weapon = null;

        cMbUIControlButton m_CloseButton;          // 閉じるボタン

        /// <summary>
        /// The popup's own shown flag, set in ShowEffectPopup and cleared when Update hides the
        /// popup.
        /// </summary>
        bool m_IsShow;
        bool m_RqExit;

        #region プロパティ

        public bool CloseRequest
        {
            // Takes effect in the next Update, and only while the popup is shown. ShowEffectPopup
            // clears the request.
            set { m_RqExit = value; }
        }

        #endregion

        public cPrefabControllerHomeUIWeaponEffectDetailPopup(aSceneController parentScene) : base(parentScene)
        {

        }
        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            // UIコンポーネントの取得
            m_SkillName = indexer.getComponent<UILabel>("SkillName");
            m_SkillInfo = indexer.getComponent<UILabel>("SkillInfo");
            m_SkillThumb = indexer.getComponent<UISprite>("SkillThumb");
            m_CloseButton = indexer.getComponent<cMbUIControlButton>("CloseButton");

            ShowInit();

        }
        /// <summary>
        /// プレハブ生成処理
        /// </summary>
        public IEnumerator Create(eLayer layer)
        {
            cResourceManager resrouceManager = ParentScene.ResourceManager;
            cAssetBundle bundle = null;
            bundle = resrouceManager.Load("UI/Home/UIWeaponEffectDetailPopup", false);
            while (bundle.IsLoading == true)
            {
                yield return null;    // ロード終了するまでリソースマネージャに譲る
            }

            resrouceManager.InstantiatePrefabUI(bundle.Object, this, layer, string.Empty);
            bundle.Unload(false);
        }

        /// <summary>
        /// 武具の効果を設定
        /// </summary>
        public void SetEffect(cWeapon weapon)
        {
            SetEffectInfo( weapon );
            ShowEffectPopup();
        }

        public void SetEffectInfo( cWeapon weapon )
        {
            m_Weapon = weapon;

            m_SkillName.text = Utility.getWeaponEffectText( weapon.Effect );
            m_SkillInfo.text = Utility.getWeaponEffectFlavorText( weapon.Effect );
            m_SkillThumb.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect( weapon.Effect );
        }

        /// <summary>
        /// 武具ポップアップ
        /// </summary>
		public void ShowEffectPopup()
		{
			// Nothing is shown until SetEffectInfo has stored a weapon.
			if (m_Weapon == null)
			{
				return;
			}

			Show();

            // SEを再生
            SoundManager.PlaySE("se009");

			m_IsShow = true;
            // Clears any earlier close request so it cannot hide the popup on its first frame. The
            // status panel sets CloseRequest in SetStatus even when the popup is hidden. The
            // button is reset so an earlier release is not read again.
            m_RqExit = false;
            m_CloseButton.Reset();
		}

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (IsInitialize == false)
            {
                return;
            }

            if (IsPlaying == true)
            {
                return;
            }

            if (m_IsShow)
            {
                // A release only sets the request; the popup is actually hidden in the following
                // active frame.
                if (m_RqExit)
                {
                    Hide();

                    // 戻るSEを再生
                    SoundManager.PlaySE("se003");

                    m_RqExit = false;
                    m_IsShow = false;
                    m_CloseButton.Reset();
                }
                else if (m_CloseButton.State == eBtnState.Release)
                {
                    m_RqExit = true;
                }
            }
        }

        /// <summary>
        /// ボタンの状態を設定
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="button"></param>
        public void SetIconButton(eWeaponEffect effect, cMbUIControlButton button)
        {
            // The null effect makes the button ignore input; any other effect enables it.
            if (effect == eWeaponEffect.Null)
            {
                button.Mode = eBtnInputMode.NoInput;
            }
            else
            {
                button.Mode = eBtnInputMode.Enable;
            }
        }
    }
}
