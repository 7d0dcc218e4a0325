/*
 * Pops up floating battle figures and labels, such as damage, criticals, heals, misses and total
 * damage, at given screen positions. Awake collects one template object for each eDamageType slot,
 * plus an anchor node for the types that carry a figure, and then hides all templates. Play clones
 * the template for a type and, if NumberObject has been assigned, attaches a number instantiated
 * from it. It then shifts every tween delay and panel depth inside the clone and queues a
 * cNoticePlayer for the clone. Update advances the queued players and destroys the finished ones,
 * while Clear destroys them all at once.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;

using Debug = UnityEngine.Debug;

namespace Samurai.App.Battle
{
    /// ============================================================================================================================
    //ダメージや回復量などの数値演出を画面上に表示します
    /// ============================================================================================================================
    public class cPrefabControllerBattleUIDamage : aPrefabController
    {
        /// <summary>
        /// Number controller supplied from outside through NumberObject. While it is null, Play
        /// shows only the label template with no figure.
        /// </summary>
        private cPrefabControllerBattleUINumber m_Number;
        private cResourceManager m_ResourceManager;
        /// <summary>
        /// Templates indexed by (int)eDamageType. A slot left null makes Play return without
        /// showing anything for that type.
        /// </summary>
        private GameObject[] m_Damage = new GameObject[17];
        /// <summary>
        /// Number anchors, filled only for the types that display a figure. Miss, Stun, Down and
        /// the other label-only types stay null, so Play attaches no number for them.
        /// </summary>
        private GameObject[] m_Point = new GameObject[17];
        /// <summary>
        /// Live cNoticePlayer entries, one per Play call, removed when finished or by Clear. A
        /// non-empty list is what isDisplayDamage reports.
        /// </summary>
        private System.Collections.ArrayList m_List = new System.Collections.ArrayList();

        public cPrefabControllerBattleUIDamage(aSceneController parentScene)
            : base(parentScene)
        {
            // Every popup is instantiated through the scene's resource manager on the UI layer.
            m_ResourceManager = parentScene.ResourceManager;
        }

        // *************************************************************************************************************** //
        // 初期化
        // *************************************************************************************************************** //
        public override void Awake()
        {
            // The indexer maps node names in this prefab to objects, so the keys below must match
            // those names.
            cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Damage[(int)eDamageType.Normal] = Indexer.getGameObject("Normal");             //通常
            m_Damage[(int)eDamageType.Critical] = Indexer.getGameObject("Critical");         //クリティカル
            m_Damage[(int)eDamageType.Weak] = Indexer.getGameObject("Weak");                 //弱点
            m_Damage[(int)eDamageType.Cure] = Indexer.getGameObject("Cure");                 //回復
            m_Damage[(int)eDamageType.Miss] = Indexer.getGameObject("Miss");                 //ミス
            m_Damage[(int)eDamageType.Cancel] = Indexer.getGameObject("Cancel");             //キャンセル
            m_Damage[(int)eDamageType.Down] = Indexer.getGameObject("Down");                 //ダウン
            m_Damage[(int)eDamageType.Stun] = Indexer.getGameObject("Stun");                 //スタン
            m_Damage[(int)eDamageType.NoGuard] = Indexer.getGameObject("NoGuard");           //防御無視
            m_Damage[(int)eDamageType.DownCancel] = Indexer.getGameObject("DownCancel");     //ダウン解除
			m_Damage[(int)eDamageType.Invalid] = Indexer.getGameObject("Invalid");           //無効
			m_Damage[(int)eDamageType.Resist] = Indexer.getGameObject("Resist");             //耐性
			m_Damage[(int)eDamageType.Break] = Indexer.getGameObject("Break");               //耐性貫通
			m_Damage[(int)eDamageType.Absorption] = Indexer.getGameObject("Absorb");             //吸収
			m_Damage[(int)eDamageType.Reflex] = Indexer.getGameObject("Reflection");     //反射
			m_Damage[(int)eDamageType.Total] = Indexer.getGameObject("Total");               //合計ダメージ
			m_Damage[(int)eDamageType.CureCP] = Indexer.getGameObject("CureCP");             //回復CP

            // Play never uses these objects directly; it only checks them for null. It parents the
            // number under the clone's first child's first child, so these paths and that child
            // order must describe the same node.
            m_Point[(int)eDamageType.Normal] = Indexer.getGameObject("Normal/Base/Number");         //通常
            m_Point[(int)eDamageType.Critical] = Indexer.getGameObject("Critical/Base/Number");     //クリティカル
            m_Point[(int)eDamageType.Weak] = Indexer.getGameObject("Weak/Base/Number");             //弱点
            m_Point[(int)eDamageType.Cure] = Indexer.getGameObject("Cure/Base/Number");             //回復
            m_Point[(int)eDamageType.NoGuard] = Indexer.getGameObject("NoGuard/Base/Number");       //防御無視
			m_Point[(int)eDamageType.Resist] = Indexer.getGameObject("Resist/Base/Number");         //耐性
			m_Point[(int)eDamageType.Break] = Indexer.getGameObject("Break/Base/Number");           //耐性貫通
			m_Point[(int)eDamageType.Total] = Indexer.getGameObject("Total/Base/Number");           //合計ダメージ
			m_Point[(int)eDamageType.CureCP] = Indexer.getGameObject("CureCP/Base/Number");         //回復CP

            // Templates are hidden so that they act only as sources for cloning. The null check
            // skips slots with no template.
            for (int i = 0; i < m_Damage.Length; ++i)
            {
                if (m_Damage[i] == null)
                {
                    continue;
                }
                CSTransform.SetSafeActive(m_Damage[i], false);
            }

            ShowInit();
        }

        // *************************************************************************************************************** //
        // 開始
        // *************************************************************************************************************** //
        public override void Start()
        {
            InitializeEnd();
        }

        // *************************************************************************************************************** //
        // 更新
        // *************************************************************************************************************** //
        public override void Update()
        {
            // Nothing advances before InitializeEnd has run from Start, nor while IsPlaying is
            // set.
            if (!IsInitialize)
            {
                return;
            }
            if (IsPlaying)
            {
                return;
            }
            int i;
            // Iterating from the end lets RemoveAt drop finished entries without shifting the
            // entries still to be visited.
            for (i = m_List.Count - 1; i >= 0; --i)
            {
                cNoticePlayer Notice = (cNoticePlayer)m_List[i];
                Notice.Update();
                if (Notice.Finished)
                {
                    Notice.Destroy();
                    m_List.RemoveAt(i);
                }
            }
        }

        // *************************************************************************************************************** //
        // スクリーン座標を指定してダメージを表示
        // *************************************************************************************************************** //
        public void Play(float x, float y, eDamageType type, int damage, float delay, float scale = 1.0f, int depth = 0)
        {
            // The type is used as an array index into a 17-slot array. A slot without a template
            // returns before anything is created.
            GameObject prefab = m_Damage[(int)type];
            if (prefab == null)
            {
                return;
            }

            // The clone is named after its template, so the Critical template becomes "DamageDisp
            // Critical". x and y are applied as local coordinates.
            GameObject Parent = m_ResourceManager.InstantiatePrefab(prefab, Vector3.zero, Quaternion.identity, eLayer.UI, "DamageDisp " + prefab.name);
            Parent.transform.localPosition = new Vector3(x, y, 0.0f);
            // The z scale stays 1, so only the on-screen size changes.
            Parent.transform.localScale = new Vector3(scale, scale, 1.0f);

            // The shared number controller receives the value before its Object is instantiated,
            // so the clone is made from the damage set here.
            if (m_Number != null && m_Point[(int)type] != null)
            {
                m_Number.Align = cPrefabControllerCommonUINumber.eAlign.Center;
                m_Number.SetValue(damage, cPrefabControllerCommonUINumber.eOption.None, 1.0f);
                GameObject Object = m_ResourceManager.InstantiatePrefab(m_Number.Object, Vector3.zero, Quaternion.identity, eLayer.UI, "DamageNumber");
                // The number is nested two levels down in the popup and reset to zero position and
                // unit scale, so it follows that node's animation and the popup's scale.
                Object.transform.parent = Parent.transform.GetChild(0).GetChild(0);
                Object.transform.localPosition = Vector3.zero;
                Object.transform.localScale = Vector3.one;
                CSTransform.SetSafeActive(Object, true);
            }

            // DelayMax collects the largest tween delay in the clone after the shift. For example,
            // tweens with delays 0.1 and 0.4 and a delay argument of 0.5 become 0.6 and 0.9, so
            // DelayMax is 0.9.
            float DelayMax = 0.0f;
            CSTransform.GameObjectRecursiveProcessFromParent(Parent, delegate (GameObject gobj)
            {
                UITweener[] TweenerList = gobj.GetComponents<UITweener>();
                foreach (UITweener Tweener in TweenerList)
                {
                    // Adding rather than assigning keeps each tween's own stagger from the
                    // template. The change applies to the components of the clone.
                    Tweener.delay += delay;
                    if (DelayMax < Tweener.delay)
                    {
                        DelayMax = Tweener.delay;
                    }
                }
                UIPanel Panel = gobj.GetComponent<UIPanel>();
                if (Panel != null)
                {
                    // Panel depths are raised by depth, so a caller that passes increasing values
                    // stacks later popups above earlier ones.
                    Panel.depth += depth;
                }
            });

            CSTransform.SetSafeActive(Parent, true);
            // The player receives the last tween start plus 0.3 seconds; with DelayMax 0.9 it
            // receives 1.2.
            m_List.Add(new cNoticePlayer(Parent, DelayMax + 0.3f));
        }

        // *************************************************************************************************************** //
        // 再生を打ち切る
        // *************************************************************************************************************** //
        public void Clear()
        {
            // Destroys every queued popup, finished or not, and empties the list so Update has
            // nothing left to advance.
            foreach (cNoticePlayer Notice in m_List)
            {
                Notice.Destroy();
            }
            m_List.Clear();
        }

        // *************************************************************************************************************** //
        // 数値表示プレハブの設定
        // *************************************************************************************************************** //
        public cPrefabControllerBattleUINumber NumberObject
        {
            get { return m_Number; }
            set { m_Number = value; }
        }

        // *************************************************************************************************************** //
        // 表示中判定
        // *************************************************************************************************************** //
        public bool isDisplayDamage()
        {
            // True from a Play call until Update sees that popup finished or Clear runs.
            return m_List.Count > 0;
        }
    }
}
