/*
 * Applies one of several configured layout states to a UI. Each state entry lists objects to move,
 * widgets or panels to resize, and objects to hide and show. Setting the type index through the
 * base class calls OnTypeChange, which picks the entry at that index and applies moves, resizes,
 * hides and shows in that order. It then lets the base forward the index to child controllers. The
 * show and hide method decides whether visibility is switched by activation or by a UIRect's
 * alpha.
 */
using UnityEngine;
using Samurai.App;
using System.Collections.Generic;

namespace Samurai.UI {

    //=================================================
    // 内容　：UIのレイアウトや表示物を管理（複数形態持つ場合）
    //=================================================
    [AddComponentMenu("Samurai/UI/cMbUILayoutController")]
    public class cMbUILayoutController : cMbUILayoutControllerBase {
        //----- enum define -----
        // 表示、非表示時の処理内容
        public enum eShowHideMethod {
            Activate_Deactivate,    // アクティブ、非アクティブを切り替える
            ChangeRectAlpha,        // Rectコンポーネントが切り替える。SetActiveを使わないので、常にアクティブ
        }


        //----- class define -----
        // リサイズ情報
        [System.Serializable]
        public class cResizeParam {
            /// <summary>
            /// For widgets, Size is applied in pixels truncated to int; for panels, it becomes the
            /// full size, centered on the panel's current rect.
            /// </summary>
            [SerializeField] public UIRect Target;
            [SerializeField] public Vector2 Size;
        }

        // 移動パラメータ
        [System.Serializable]
        public class cMoveParam {
            /// <summary>
            /// Position is written to localPosition, so it is relative to the target's parent.
            /// </summary>
            [SerializeField] public GameObject Target;
            [SerializeField] public Vector3 Position;
        }

        // 形態ごとの情報
        [System.Serializable]
        public class cLayoutTypeParam {
            /// <summary>
            /// There is one entry per type index. An object listed under both HideObject and
            /// ShowObject ends up shown, because hides run first.
            /// </summary>
            [SerializeField]
            public List<GameObject> ShowObject;

            [SerializeField]
            public List<GameObject> HideObject;

            [SerializeField]
            public List<cResizeParam> ResizeRect;

            [SerializeField]
            public List<cMoveParam> MoveObject;
        }

        //----- field -----
        [SerializeField]
        private List<cLayoutTypeParam> m_LayoutParam;

        /// <summary>
        /// ChangeRectAlpha applies only to targets that have a UIRect; targets without one still
        /// fall back to SetActive.
        /// </summary>
        [SerializeField]
        private eShowHideMethod m_ShowHideMethod;


        //----- method -----
        //------------------------------------------------------
        // 表示更新
        //------------------------------------------------------
        [ContextMenu("更新")]
        public override void OnTypeChange()
        {
            // An index below zero or past the last entry changes nothing here. Child controllers
            // are not updated either, because this return skips the base call.
            if( m_CurrentType < 0 || m_LayoutParam.Count <= m_CurrentType ) {
                return;
            }

            cLayoutTypeParam param = m_LayoutParam[m_CurrentType];
            cMoveParam moveParam;

            //----- 移動 -----------
            foreach( var e in param.MoveObject ) {
                moveParam = e;
                MoveObject( moveParam.Target, moveParam.Position );
            }

            //-----リサイズ-----------
            cResizeParam resizeParam;
            foreach( var e in param.ResizeRect ) {
                resizeParam = e;
                ResizeRect( resizeParam.Target, resizeParam.Size );
            }


            //----- 非表示操作 -------------
            foreach( var e in param.HideObject ) {
                HideObject( e );
            }

            //----- 表示操作 -----------
            foreach( var e in param.ShowObject ) {
                ShowObject( e );
            }

            base.OnTypeChange();
        }



        // オブジェクト表示
        protected virtual void ShowObject( GameObject target )
        {
            if( target == null ) {
                return;
            }

            // In alpha mode the object stays active and only its alpha becomes 1; the return skips
            // the activation fallback.
            if( m_ShowHideMethod == eShowHideMethod.ChangeRectAlpha ) {
                // コンポーネントの設定を変更させる
                {
                    UIRect rect = target.GetComponent<UIRect>();
                    if( rect != null ) {
                        rect.alpha = 1.0f;
                        return;
                    }
                }
            }

            // 通常の表示
            CSTransform.SetSafeActive( target, true );
        }

        // オブジェクト非表示
        protected virtual void HideObject( GameObject target )
        {
            if( target == null ) {
                return;
            }

            if( m_ShowHideMethod == eShowHideMethod.ChangeRectAlpha ) {
                // コンポーネントの設定を変更させる
                {
                    UIRect rect = target.GetComponent<UIRect>();
                    if( rect != null ) {
                        rect.alpha = 0.0f;
                        return;
                    }
                }
            }

            // 通常の非表示
            CSTransform.SetSafeActive( target, false );
        }

        // オブジェクト移動
        protected virtual void MoveObject( GameObject target, Vector3 position )
        {
            if( target == null ) {
                return;
            }

            target.transform.localPosition = position;
        }

        // オブジェクトリサイズ
        protected virtual void ResizeRect( UIRect target, Vector2 size )
        {
            if( target == null ) {
                return;
            }

            // 今の対象はUIWidgetかUIPanelのみ
            if( target is UIWidget ) {
                UIWidget widget = target as UIWidget;
                // The float size is truncated, so 120.9 becomes 120.
                widget.width = (int)size.x;
                widget.height = (int)size.y;
            }
            else if( target is UIPanel ) {
                // UIPanelはwidthとheightプロパティを変更しても効果がない
                // サイズを整えるには、パネルを作り直してsetRectさせる

                UIPanel panel = target as UIPanel;

                // Corner 0 is taken as the minimum and corner 2 as the maximum of the panel's
                // local rect.
                float currentMinX = panel.localCorners[0].x;
                float currentMinY = panel.localCorners[0].y;

                float currentMaxX = panel.localCorners[2].x;
                float currentMaxY = panel.localCorners[2].y;

                float currentW = currentMaxX - currentMinX;
                float currentH = currentMaxY - currentMinY;

                // Moving the minimum corner back by half the growth keeps the center fixed. A rect
                // from -50 to 50 (width 100) resized to 200 gives -50 - 50 = -100, so the new rect
                // spans -100 to 100.
                float leftTopX = currentMinX - ( ( size.x - currentW ) / 2.0f );
                float leftTopY = currentMinY - ( ( size.y - currentH ) / 2.0f );

                panel.SetRect( leftTopX, leftTopY, size.x, size.y );
            }
        }

    }
}
