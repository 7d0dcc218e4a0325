/*
 * Reference-counts show and hide requests for a shared loading display, so it appears on the first
 * Show and disappears only once every Show has been matched by a Hide. Requests made before the
 * first Update after initialization are not counted; they only record whether the display should
 * be shown. Update replays that reservation once. ResetAppearance drops all outstanding requests
 * and hides at once.
 */
using UnityEngine;
using Samurai;

namespace Samurai
{
    namespace App
    {
        namespace Generic
        {
            /// <summary>
            /// 汎用ローディング .
            /// </summary>
            public abstract class aPrefabControllerGenericLoading : aPrefabController
            {
                /// <summary>
                /// 展開カウント
                /// </summary>
                int m_ShowCounter;

                /// <summary>
                /// 表示予約
                /// </summary>
                bool m_ShowReserve;

                /// <summary>
                /// 表示参照確認
                /// </summary>
                bool m_ShowReserveReferenced;


                /// <summary>
                /// コンストラクタ .
                /// </summary>
                /// <param name="parentScene">親シーン</param>
                public aPrefabControllerGenericLoading(aSceneController parentScene) : base(parentScene)
                {
                }

                public override void Awake()
                {
                    this.ShowInit();

                    // Count of unmatched Show calls; zero means hidden.
                    m_ShowCounter = 0;
                    m_ShowReserve = false;
                    m_ShowReserveReferenced = false;
                }

                public override void Start()
                {
                    this.InitializeEnd();
                }

                public override void Update()
                {
                    if (!this.IsInitialize) { return; }

                    // Runs once. The first Update with IsInitialize true marks the reservation as
                    // consumed and, if the last early request was a Show, replays it through the
                    // counting path so the counter becomes 1.
                    if (!m_ShowReserveReferenced)
                    {
                        m_ShowReserveReferenced = true;
                        if (m_ShowReserve)
                        {
                            this.Show(0.0f);
                        }
                    }

                    if (this.IsPlaying) { return; }
                }

                /// <summary>
                /// 表示制御
                /// </summary>
                /// <param name="delay">ディレイ.</param>
                public override void Show(float delay = 0.0f)
                {
                    // Until Update has consumed the reservation, Show only records the wish to
                    // display. Early calls do not stack, so two early Shows followed by one early
                    // Hide leave nothing reserved.
                    if (!m_ShowReserveReferenced)
                    {
                        m_ShowReserve = true;
                        return;
                    }

                    // Only the 0 to 1 transition calls base.Show; Show, Show gives a counter of 2
                    // with a single base call.
                    if (m_ShowCounter <= 0)
                    {
                        base.Show(delay);
                    }
                    ++m_ShowCounter;
                }

                /// <summary>
                /// 非表示制御
                /// </summary>
                /// <param name="delay">ディレイ.</param>
                public override void Hide(float delay = 0.0f)
                {
                    if (!m_ShowReserveReferenced)
                    {
                        m_ShowReserve = false;
                        return;
                    }

                    // With a counter of 2, the first Hide leaves 1 and the display stays; the
                    // second reaches 0 and hides. A Hide at 0 drops to -1, still calls base.Hide,
                    // and is clamped back to 0 so the next Show displays again.
                    --m_ShowCounter;
                    if (m_ShowCounter <= 0)
                    {
                        base.Hide(delay);
                        m_ShowCounter = 0;
                    }
                }

                /// <summary>
                /// 強制的に非表示にしてリセット
                /// </summary>
                public void ResetAppearance()
                {
                    // Zeroes the counter whatever requests were outstanding, so the next Show
                    // calls base.Show again.
                    m_ShowCounter = 0;

                    base.Hide();
                }
            }
        }
    }
}
