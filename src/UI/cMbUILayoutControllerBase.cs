/*
 * Base for layout controllers that hold a type index and reapply it through OnTypeChange. The
 * index is applied when the Type property is set, or automatically at one lifecycle point chosen
 * in the inspector. OnTypeChange passes the same index to every listed child controller, so a
 * whole tree switches state from one assignment.
 */
using UnityEngine;
using Samurai.App;
using System.Collections.Generic;

namespace Samurai.UI {

    //=================================================
    // 内容　：UIのレイアウトや表示物を管理する基底クラス
    //=================================================
    [AddComponentMenu("Samurai/UI/cMbUILayoutControllerBase")]
    public class cMbUILayoutControllerBase : aMb
    {
        //----- enum define -----
        private enum eAutoUpdate
        {
            None = 0,       // 自動更新はやらない
            Awake,          // Awake時
            OnEnable,       // 有効になった時
            Start,          // 最初のフレーム
            Update          // フレーム毎
        }

        //----- field -----
        [SerializeField]
        [Header("◇◇◇◇◇CurrentTypeを反映させるタイミング◇◇◇◇◇")]
        private eAutoUpdate m_AutoUpdate;

        /// <summary>
        /// Each child's Type setter runs that child's own OnTypeChange, so changes cascade down
        /// through nested controllers.
        /// </summary>
        [SerializeField]
        [Header( "◇◇◇◇◇OnTypeChangeでまとめて表示更新する対象◇◇◇◇◇" )]
        private List<cMbUILayoutControllerBase> m_Child;

        [SerializeField]
        [Header( "◇◇◇◇◇表示タイプ◇◇◇◇◇" )]
        protected int m_CurrentType = 0;


        //----- method -----
        // ▽public ---------------------------

        public int Type {
            // Every assignment reapplies the layout, even when the value is unchanged.
            set {
                m_CurrentType = value;
                OnTypeChange();
            }

            get {
                return m_CurrentType;
            }
        }

        //------------------------------------------------------
        // 表示更新
        //------------------------------------------------------
        [ContextMenu("更新")]
        public virtual void OnTypeChange() {
            // Null entries are skipped. Subclasses decide whether children update before or after
            // their own changes by where they call this.
            foreach( var e in m_Child ) {
                if( e != null ) {
                    e.Type = m_CurrentType;
                }
            }
        }
		


        // △public ---------------------------
        // ▽private --------------------------
        void OnEnable()
        {
            if( m_AutoUpdate == eAutoUpdate.OnEnable ) {
                OnTypeChange();
            }
        }

        public override void Awake()
        {
            base.Awake();

            if( m_AutoUpdate == eAutoUpdate.Awake ) {
                OnTypeChange();
            }
        }

        private void Start()
        {
            if( m_AutoUpdate == eAutoUpdate.Start ) {
                OnTypeChange();
            }
        }

        private void Update()
        {
            // In Update mode the current type is reapplied every frame while the object is active.
            if( m_AutoUpdate == eAutoUpdate.Update ) {
                OnTypeChange();
            }
        }

        // △private --------------------------

    }
}
