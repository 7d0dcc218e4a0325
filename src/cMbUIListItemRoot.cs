/*
 * Each frame, deactivates a list item's display object when it falls outside a visible range and
 * reactivates it when it comes back, so items scrolled away are not shown. The range comes from
 * the assigned parent panel's world rectangle, or from fixed world-space limits when no panel is
 * set. When a scroll control widget is assigned, its whole rectangle is tested for overlap with
 * the range; otherwise only the item object's world position is tested.
 */
using UnityEngine;
using CSTransform = Samurai.CSTransform;

/// <summary>
/// リストの表示物をルートオブジェクトから細かく制御するクラス
/// </summary>
public class cMbUIListItemRoot : MonoBehaviour {
    [SerializeField]
    private GameObject ListItemObject = null;   // リストの表示物

    /// <summary>
    /// This is the world-space upper limit on both axes when no parent panel is assigned;
    /// enableBottom is the matching lower limit.
    /// </summary>
    [SerializeField]
    private float enableTop = 1.4f;             // 有効な領域の上端の設定

    [SerializeField]
    private float enableBottom = -1.4f;         // 有効な領域の下端の設定

    [SerializeField]
    private UIWidget ScrollControlWidget = null;// パネルをスクロールさせるための対象

    /// <summary>
    /// When true, Update only makes sure the item is active and skips every range test.
    /// </summary>
    private bool forceEnable;                   // 強制的に常に表示する

    private bool checkHorizontal;               // 横方向も考慮して表示チェックするか


    /// <summary>
    /// 横方向も考慮して表示チェックするか？
    /// </summary>
    public bool CheckHorizontal{
        // When enabled, the x axis must also pass for the item to show.
        set { checkHorizontal = value; }
    }


    /// <summary>
    /// リストの表示物を取得
    /// </summary>
    public GameObject GetListItemObject()
    {
        return ListItemObject;
    }

    
    /// <summary>
    /// パネルをスクロールさせるための対象（一般的にルートオブジェクト）を取得
    /// </summary>
    public UIWidget GetScrollControlWidget()
    {
        return ScrollControlWidget;
    }

    /// <summary>
    /// パネルをスクロールさせるための対象なるUIPanel
    /// </summary>
    private UIPanel parentPanel;

    /// <summary>
    /// パネルをスクロールさせるための対象なるUIPanelを設定する
    /// </summary>
    public UIPanel ParentPanel {
        set {
            parentPanel = value;
        }
    }


    /// <summary>
    /// 表示チェック
    /// </summary>
    void Update() {
        // 常に表示する
        if( forceEnable ) {
            if( !ListItemObject.activeSelf ) {
                CSTransform.SetSafeActive( ListItemObject, true );
            }
            return;
        }


        // 高さでの表示チェック

        // 表示可能範囲の設定
        // 大雑把な値でチェック
        // パネルが狭いとすべて非表示になるので、いい感じの値を設定して下さい
        // パネルのスクロールにあわせて調整が必要なので
        // ルートをパネルにしてフレーム毎に調整一応してます
        float enableMaxY = enableTop;
        float enableMinY = enableBottom;
        float enableMaxX = enableTop;
        float enableMinX = enableBottom;

        if( parentPanel != null ) {
            Transform panel = parentPanel.transform;

            // y軸
            float yScale = panel.lossyScale.y;
            float parentY = panel.position.y;
            // Local corners scaled by lossyScale and offset by the panel's world position give its
            // world rectangle. A panel at y 0 with corners at -400 and 400 and scale 0.0025 yields
            // a range from -1 to 1.
            enableMaxY = parentY + parentPanel.localCorners[ 2 ].y * yScale;
            enableMinY = parentY + parentPanel.localCorners[ 0 ].y * yScale;

            // x軸
            float xScale = panel.lossyScale.x;
            float parentX = panel.position.x;
            enableMinX = parentX + parentPanel.localCorners[ 0 ].x * xScale;
            enableMaxX = parentX + parentPanel.localCorners[ 2 ].x * xScale;
        }

        // ターゲットの位置で表示非表示チェック
        if( ScrollControlWidget != null ) {

            Transform panel = ScrollControlWidget.transform;

            //----- 縦 -----
            float panelY = panel.position.y;
            float panelYScale = panel.lossyScale.y;

            float panelMaxY = panelY + ScrollControlWidget.localCorners[ 2 ].y * panelYScale;
            float panelMinY = panelY + ScrollControlWidget.localCorners[ 0 ].y * panelYScale;

            // The item stays visible while any part of the widget, edges included, is inside the
            // range. For example, a widget spanning 0.9 to 1.1 against a range up to 1 is shown.
            bool b = enableMinY <= panelMaxY && panelMinY <= enableMaxY;

            //----- 横 -----
            if( checkHorizontal ) {
                float panelX = panel.position.x;
                float panelXScale = panel.lossyScale.x;

                float panelMinX = panelX + ScrollControlWidget.localCorners[ 0 ].x * panelXScale;
                float panelMaxX = panelX + ScrollControlWidget.localCorners[ 2 ].x * panelXScale;

                bool bx = enableMinX <= panelMaxX && panelMinX <= enableMaxX;
                b = b && bx;
            }

            // 非表示
            if( ListItemObject.activeSelf && !b ) {
                // Activation is changed only when the state actually differs, avoiding a
                // SetSafeActive call every frame.
                CSTransform.SetSafeActive( ListItemObject, false );
            }
            else if( !ListItemObject.activeSelf ) {
                // 表示
                if( b ) {
                    CSTransform.SetSafeActive( ListItemObject, true );
                }
            }

            return;
        }


        // ターゲットにするコンポーネントがなかったらワールド座標で表示非表示する
        {
            float itemMaxY = ListItemObject.transform.position.y;

            // Here only the item's pivot point is tested, with strict bounds, so an item exactly
            // on the edge is hidden.
            bool b = itemMaxY < enableMaxY && itemMaxY > enableMinY;

            if( checkHorizontal ) {
                float itemX = ListItemObject.transform.position.x;

                b = b && ( itemX < enableMaxX && itemX > enableMinX );
            }

            CSTransform.SetSafeActive( ListItemObject, b );
        }
    }
}
