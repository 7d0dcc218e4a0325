/*
 * Keeps a status plate over one enemy: an HP gauge and number, a down gauge, an element icon,
 * markers for weak, resist, invalid, absorb and reflect, and blinking status icons. When UIMain
 * and Target are set, each Update projects the target's world position to screen space, lifts it
 * by Offset, and sets the panel alpha from UIMain's display check. SetHP and SetDown record a new
 * ratio and jump one gauge immediately. AnimateGauge, called from Update, steps a trailing value
 * toward that ratio by a fixed amount per call and moves the other gauge with it. isPlayingGauge
 * reports whether the down trail has caught up.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Battle
{
    /// ============================================================================================================================
    //ある Enemy のステータスを3Dオブジェクトから2D平面へ映して、HP、状態異常、属性、属性状態を表示します
    /// ============================================================================================================================
    public class cPrefabControllerBattleUIEnemyStatus : aPrefabController
    {
        // Gauge この増減値はフレームレート依存
        private const float GaugeSpeed = 0.04f;

        /// <summary>
        /// Added to the projected y in Update, so a larger value places the plate higher above the
        /// target.
        /// </summary>
        float m_Offset = 10.0f;                         //!< 敵の3Dオブジェクト座標に足す2D平面でのオフセット値を保持します

		private cPrefabControllerBattleUIMain m_UIMain;
		private GameObject m_Target;
 
		private GameObject m_HPGauge;                   //!< HP ゲージを保持します
		private GameObject m_HPGaugeRed;                //!< HP ゲージ(アニメーションにより減っていく地点に表示)を保持します
		private GameObject m_DownBG;                    //!< Down 参考パラメータ背景を保持します
		private GameObject m_DownGauge;                 //!< Down 参考パラメータ ゲージを保持します
        private GameObject m_DownGaugeRed;              //!< Down 参考パラメータ減少値ゲージ（アニメーションにより減っていく地点に表示）を保持します
        private GameObject m_DownGaugeGreen;            //!< Down 参考パラメータ回復値ゲージ（アニメーションにより回復する地点に表示）を保持します
        private GameObject m_HPLabel;                   //!< HP の値を表示するテキストボックスを保持します
		private GameObject m_Name;                      //!< 敵の名前を表示するテキストボックスを保持します
		private GameObject m_Level;                     //!< 敵のレベルを表示するテキストボックスを保持します
		private GameObject m_Weak;                      //!< 弱点ディスプレイ表示を保持します
		private GameObject m_Resist;                    //!< 耐性ディスプレイ表示を保持します
		private GameObject m_Invailed;                  //!< 完全耐性ディスプレイ表示を保持します
        private GameObject m_Absorb;                    //!< 吸収ディスプレイ表示を保持します
        private GameObject m_Reflection;                //!< 反射ディスプレイ表示を保持します

		/// <summary>
		/// Target fraction set by SetHP; for example, 30 of 120 gives 0.25. hpRatio returns this
		/// value.
		/// </summary>
		private float m_HPRatio;                        //!< HP の割合を保持します
		/// <summary>
		/// Trails m_HPRatio by GaugeSpeed per AnimateGauge call. It starts at 1, so the first hit
		/// animates down from a full bar.
		/// </summary>
		private float m_HPAnimRatio;                    //!< HP 割合のアニメーションしたものを保持します

        /// <summary>
        /// Target fraction of the down gauge. It starts at 1 and is reset to 1 whenever SetDown
        /// hides the gauge.
        /// </summary>
        private float m_DownRatio;                      //!< Down 参考パラメータ の割合を保持します
        /// <summary>
        /// Trailing value that AnimateGauge moves toward m_DownRatio.
        /// </summary>
        private float m_DownAnimRatio;                  //!< Down 参考パラメータ 割合のアニメーションしたものを保持します

		UISprite m_Element;
        cMbBlinkStatusIconList m_StatusIcon;

        cMbUIParallelogramSprite m_AnimateGaugeRed;     //!< m_HPGaugeRed の cMbUIParallelogramSprite を保持します
        cMbUIParallelogramSprite m_AnimateGaugeDown;    //!< m_DownGauge の cMbUIParallelogramSprite を保持します
        cMbUIParallelogramSprite m_AnimateGaugeRedDown; //!< m_DownGauceRed の cMbUIParallelogramSprite を保持します
        cMbUIParallelogramSprite m_AnimateGaugeGreenDown; //!< m_DownGaugeGreen の cMbUIParallelogramSprite を保持します

        /// <summary>
        /// The plate's own UIPanel, looked up once in Awake and used to fade the whole plate
        /// through its alpha.
        /// </summary>
        UIPanel m_updatePanel;

		public cPrefabControllerBattleUIEnemyStatus( aSceneController parentScene )
			: base( parentScene )
		{
			m_HPAnimRatio = 1.0f;
            m_DownAnimRatio = 1.0f;
            m_DownRatio = 1.0f;
		}

		public float hpRatio
		{
			get
			{
				return m_HPRatio;
			}
		}

		// *************************************************************************************************************** //
		//! 初期化を行います
		// *************************************************************************************************************** //
		public override void Awake()
		{
			cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_HPGauge = Indexer.getGameObject("HP/Gauge");
            m_HPGaugeRed = Indexer.getGameObject("HP/GaugeR");
            m_DownBG = Indexer.getGameObject("DownBg");
            m_DownGauge = Indexer.getGameObject("DownGauge");
            m_DownGaugeRed = Indexer.getGameObject("DownGaugeR");
            m_DownGaugeGreen = Indexer.getGameObject("DownGaugeG");
			// These components are cached once because AnimateGauge drives them on every frame.
			m_AnimateGaugeRed = m_HPGaugeRed.GetComponent<cMbUIParallelogramSprite>();
            m_AnimateGaugeDown = m_DownGauge.GetComponent<cMbUIParallelogramSprite>();
            m_AnimateGaugeRedDown = m_DownGaugeRed.GetComponent<cMbUIParallelogramSprite>();
            m_AnimateGaugeGreenDown = m_DownGaugeGreen.GetComponent<cMbUIParallelogramSprite>();
			m_HPLabel = Indexer.getGameObject("HP/Point");
			m_Element = Indexer.getComponent<UISprite>("Element");
			m_StatusIcon = Indexer.getComponent< cMbBlinkStatusIconList >("EnemyStatus");

			m_Weak = Indexer.getGameObject("Weak");
			m_Resist = Indexer.getGameObject("Resist");
			m_Invailed = Indexer.getGameObject("Invailed");
            m_Absorb = Indexer.getGameObject("Absorb");
            m_Reflection = Indexer.getGameObject("Reflection");
			// Markers start hidden until their setter turns them on.
			CSTransform.SetSafeActive(m_Weak, false);
			CSTransform.SetSafeActive(m_Resist, false);
			CSTransform.SetSafeActive(m_Invailed, false);
            CSTransform.SetSafeActive(m_Absorb, false);
            CSTransform.SetSafeActive(m_Reflection, false);

            m_updatePanel = Object.GetComponent<UIPanel>();

			ShowInit();
		}

		// *************************************************************************************************************** //
		//! 初回処理を行います
		// *************************************************************************************************************** //
		public override void Start()
		{
			InitializeEnd();
		}

		// *************************************************************************************************************** //
		//! whileで回る処理を記述します
		// *************************************************************************************************************** //
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}

			// Position and fade update only when both UIMain and Target are assigned. AnimateGauge
			// below runs either way.
			if( m_UIMain != null && (Target != null) )
			{
				Vector3 Pos = m_UIMain.WorldToScreen(m_Target.transform.position);
				// A NaN projection leaves the plate where it was instead of moving it.
				if (!CSVector.isNaN(Pos))
				{
					// z is forced to -1 and y is raised by m_Offset, so a projected y of 200 with
					// the default offset places the plate at 210.
					Pos.z = -1.0f;
					Pos.y += m_Offset;
					Object.transform.localPosition = Pos;
				}

                UIPanel Panel = m_updatePanel;
				if (Panel != null)
				{
					// Alpha is all or nothing. At 0 the plate is invisible but still tracks its
					// position and animates its gauges.
					Panel.alpha = m_UIMain.isDisplayableEnemyStatus() == false ? 0.0f : 1.0f;
				}
            }
            AnimateGauge();
        }

		// *************************************************************************************************************** //
		// UIMain を取得/指定 します
		// *************************************************************************************************************** //
		public cPrefabControllerBattleUIMain UIMain
		{
			get { return m_UIMain; }
			set { m_UIMain = value; }
		}

		// *************************************************************************************************************** //
		// ターゲットのオブジェクトを取得/指定 します
		// *************************************************************************************************************** //
		public GameObject Target
		{
			get { return m_Target; }
			set { m_Target = value; }
		}

		// *************************************************************************************************************** //
		//! オフセットを取得/指定します
		// *************************************************************************************************************** //
		public float Offset
		{
			get { return m_Offset; }
			set { m_Offset = value; }
		}

        // *************************************************************************************************************** //
		//! HP ゲージ と HP 数字の表示を設定します
		// @param  hp      HP の値を指定します。
		// @param  hpmax   HPの最大値を指定します。
		// *************************************************************************************************************** //
		public void SetHP(int hp, int hpmax)
		{
			// Float division gives the fraction; for example, 45 of 60 gives 0.75.
			float Ratio = hp / (float)hpmax;

			// The main gauge jumps straight to the new value. The red gauge is switched on so
			// AnimateGauge can slide it from the old value.
			m_HPGauge.GetComponent<cMbUIParallelogramSprite>().power = Ratio;
			m_HPRatio = Ratio;
			CSTransform.SetSafeActive(m_HPGaugeRed, true);
			m_HPLabel.GetComponent<UILabel>().text = "" + hp;
		}

        // *************************************************************************************************************** //
		//! Down 参考パラメータ ゲージの表示を設定します
		//! 不正数値のSetDown対策
		// @param  enemy      敵の情報を指定します
		// *************************************************************************************************************** //
        public void SetDown(cEnemy enemy)
        {
            // A zero limit or an enemy already down hides the gauge and resets the target to 1, so
            // the trail climbs back toward full. Testing the limit first also keeps the division
            // below from dividing by zero.
            if (enemy.DownParamLimit == 0 || enemy.Down)
            {
                CSTransform.SetSafeActive(m_DownBG, false);
                m_DownRatio = 1.0f;
            }
            else
            {
                CSTransform.SetSafeActive(m_DownBG, true);
                // Fraction left before down. For example, a limit of 100 and a parameter of 40
                // give 0.6. A parameter above the limit would go negative and is clamped to 0.
                float Ratio = (float)(enemy.DownParamLimit - enemy.DownParam) / (float)enemy.DownParamLimit;
                if (Ratio < 0.0f)
                {
                    Ratio = 0.0f;
                }
                //ダウン参照パラメータ減る時回復する時でパネル分け
                float prevRatio = m_AnimateGaugeDown.power;
                // Compared with the main gauge's current power. On a drop the main gauge jumps and
                // the red gauge trails down from the old value; for example, 0.6 to 0.3 takes the
                // red gauge eight calls. On a rise the green gauge jumps and the main gauge
                // follows through AnimateGauge. An equal value changes no gauge.
                if (prevRatio > Ratio)
                {
                    m_AnimateGaugeDown.power = Ratio;
                    CSTransform.SetSafeActive(m_DownGaugeRed, true);
                    CSTransform.SetSafeActive(m_DownGaugeGreen, false);
                }
                else if(prevRatio < Ratio)
                {

                    m_AnimateGaugeGreenDown.power = Ratio;
                    CSTransform.SetSafeActive(m_DownGaugeRed, false);
                    CSTransform.SetSafeActive(m_DownGaugeGreen, true);   
                }
                
                m_DownRatio = Ratio;
            }
        }
		
		// *************************************************************************************************************** //
		//! 属性表示を指定します
		// @param  elm  elm属性の情報を数字で指定してください
		// *************************************************************************************************************** //
		public void SetElement(eElement elm)
		{
			string elementKey = cBattleUIUtility.GetChakraAnimation2(elm);
			if (elementKey != null) {
				m_Element.spriteName = elementKey;
				CSTransform.SetSafeActive(m_Element.gameObject, true);
			}
			else {
				CSTransform.SetSafeActive(m_Element.gameObject, false);
			}
		}

		// *************************************************************************************************************** //
		//! 弱点状態表示を指定します
		// @param  flag  メッセージの表示非表示をセットします
		// *************************************************************************************************************** //
		public void SetWeak(bool flag)
		{
			// Each marker setter only toggles its own object, so several markers can be on at
			// once.
			CSTransform.SetSafeActive(m_Weak, flag);
		}

		// *************************************************************************************************************** //
		//! 耐性状態表示を指定します
		// @param  flag  メッセージの表示非表示をセットします
		// *************************************************************************************************************** //
		public void SetResist(bool flag)
		{
			CSTransform.SetSafeActive(m_Resist, flag);
		}

		// *************************************************************************************************************** //
		//! 耐性貫通状態表示を指定します
		// @param  flag  メッセージの表示非表示をセットします
		// *************************************************************************************************************** //
		public void SetInvailed(bool flag)
		{
			CSTransform.SetSafeActive(m_Invailed, flag);
		}

        // *************************************************************************************************************** //
        //! 吸収状態表示を指定します
        // @param  flag  メッセージの表示非表示をセットします
        // *************************************************************************************************************** //
        public void SetAbsorb(bool flag)
        {
            CSTransform.SetSafeActive(m_Absorb, flag);
        }

        // *************************************************************************************************************** //
        //! 反射状態表示を指定します
        // @param  flag  メッセージの表示非表示をセットします
        // *************************************************************************************************************** //
        public void SetReflection(bool flag)
        {
            CSTransform.SetSafeActive(m_Reflection, flag);
        }
		
        // *************************************************************************************************************** //
		//! 敵の名前を表示します
		// @param  name  表示する敵の名前を指定してください
		// *************************************************************************************************************** //
		public void SetName(string name)
		{
		}

		// *************************************************************************************************************** //
		//! 敵のレベルを表示します
		// @param  level  表示する敵のレベルを指定してください
		// *************************************************************************************************************** //
		public void SetLevel(int level)
		{
		}

		// *************************************************************************************************************** //
		//! ゲージをアニメーションさせます。
		// @note  フレームレート依存
		// *************************************************************************************************************** //
		public void AnimateGauge()
		{
			// The HP trail moves GaugeSpeed per call toward m_HPRatio and is clamped so it never
			// passes it. From 1.0 to 0.75 it goes 0.96, 0.92 and so on, and snaps to 0.75 on the
			// seventh call.
			if (m_HPRatio != m_HPAnimRatio)
			{
				if (m_HPRatio > m_HPAnimRatio)
				{
					m_HPAnimRatio += GaugeSpeed;
					if (m_HPRatio < m_HPAnimRatio)
					{
						m_HPAnimRatio = m_HPRatio;
					}
				}
				else
				{
					m_HPAnimRatio -= GaugeSpeed;
					if (m_HPRatio > m_HPAnimRatio)
					{
						m_HPAnimRatio = m_HPRatio;
					}
				}
				// The red gauge moves only while it is visible. SetHP turns it on, and the else
				// branch turns it off once the trail has reached the target.
				if (m_HPGaugeRed.activeSelf)
				{
					m_AnimateGaugeRed.power = m_HPAnimRatio;
				}
			}
			else
			{
				if (m_HPGaugeRed.activeSelf)
				{
					CSTransform.SetSafeActive(m_HPGaugeRed, false);
				}
			}
            // The down trail follows the same split as SetDown: falling moves the red gauge and
            // rising moves the main gauge. When the two values are equal, both helper gauges are
            // hidden.
            if (m_DownRatio < m_DownAnimRatio)
            {
                m_DownAnimRatio -= GaugeSpeed;
                if (m_DownRatio > m_DownAnimRatio)
                {
                    m_DownAnimRatio = m_DownRatio;
                }
                if (m_DownGaugeRed.activeSelf)
                {
                    m_AnimateGaugeRedDown.power = m_DownAnimRatio;
                }
            }
            else if (m_DownRatio > m_DownAnimRatio)
            {
                m_DownAnimRatio += GaugeSpeed;
                if (m_DownRatio < m_DownAnimRatio)
                {
                    m_DownAnimRatio = m_DownRatio;
                }
                if (m_DownGauge.activeSelf)
                {
                    m_AnimateGaugeDown.power = m_DownAnimRatio;
                }
            }
            else
            {
                if (m_DownGaugeRed.activeSelf)
                {
                    CSTransform.SetSafeActive(m_DownGaugeRed, false);
                }
				if( m_DownGaugeGreen.activeSelf )
				{
					CSTransform.SetSafeActive(m_DownGaugeGreen, false);
				}
            }

            if(m_DownAnimRatio < 0.0f)
            {
                Debug.Log("m_DownAnimRatio < 0");
            }
        }

		public void attachTargetMark( cPrefabControllerBattleUIEnemyStatusTarget target )
		{
			// The mark is reparented under the element icon so it moves with the plate, then shown
			// and activated.
			CSTransform.SetParentNoChangeLocalTransform( target.Object, m_Element.gameObject );
			target.Show();
			CSTransform.SetSafeActive( target.Object, true );
		}

		// *************************************************************************************************************** //
		//! 敵のステータスを 敵アイコンコントロール( cMbBlinkStatusIconList )へセットします。
		//! @param  	enemy	設定する敵情報
		// *************************************************************************************************************** //
        public void SetEnemyStatus( cEnemy enemy )
		{
			this.m_StatusIcon.Enemy = enemy ;
		}

		// *************************************************************************************************************** //
		//! 敵のステータスを 敵アイコンコントロール( cMbBlinkStatusIconList ) で表示しているか？
		// @return  trueで表示している。
		// *************************************************************************************************************** //
		public bool ExistEnemyBattleStatus()
		{
			// Reads through the icon list's Enemy, so SetEnemyStatus must have been given an enemy
			// before this call.
			return this.m_StatusIcon.Enemy.BattleStatus.Count > 0 ;
		}

		// *************************************************************************************************************** //
		//! 敵アイコンコントロール( cMbBlinkStatusIconList )のステータスアイコンを非表示にします。
		// *************************************************************************************************************** //
		public void HideBattleStatusIcon()
		{
			m_StatusIcon.HideBattleStatusIcon();
		}

        //*************************************************************************************************************** //
		//!ゲージが動いているか
		// *************************************************************************************************************** //
        public bool isPlayingGauge()
        {
            // Only the down trail is compared, so an HP animation still in progress does not
            // count.
            return m_DownRatio != m_DownAnimRatio;
        }
	}
}
