/*
 * Shows a tutorial prompt that moves a chosen UI object into its own layer, points an arrow at it,
 * and waits until a condition supplied by the caller holds. Execute runs the whole sequence.
 * Create loads and instantiates the prefab. Awake looks up the message, the arrow and the target
 * parent, and Start marks initialization done. Execute then sets the text, shows the prompt and
 * moves the target under m_TargetObjParent. It waits for the show animation and the end condition,
 * hides the prompt, puts the target back under its first parent and destroys the instance.
 * Attaching and detaching share the state held in m_OriginParent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Samurai.UI;

namespace Samurai.App.Common {
    /// <summary>
    /// チュートリアル進行用のアクション。
    /// </summary>
    public class cPrefabControllerCommonUITutorialAction : aPrefabController {
        /// <summary>
        /// メッセージ要素を格納するオブジェクト。
        /// </summary>
        private GameObject m_MessageRoot;

        /// <summary>
        /// 説明メッセージ。
        /// </summary>
        private UILabel m_Message;

        /// <summary>
        /// 指差し矢印要素。
        /// </summary>
        private GameObject m_ArrowObj;

        /// <summary>
        /// 対象要素の親要素。
        /// </summary>
        private GameObject m_TargetObjParent;

        /// <summary>
        /// 対象要素。
        /// </summary>
        private GameObject m_TargetObj;

        /// <summary>
        /// 対象要素の移動前の親要素。
        /// </summary>
        private GameObject m_OriginParent;

        /// <inheritdoc />
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public cPrefabControllerCommonUITutorialAction(aSceneController parentScene) : base(parentScene) {
        }

        /// <summary>
        /// アクションの終了条件となるチェック処理を取得または設定。
        /// </summary>
        public Func<bool> CheckActionEnd { get; set; }

        /// <summary>
        /// 任意の対象を実行対象として設定する。
        /// </summary>
        /// <param name="target">対象。</param>
        /// <param name="arrowBaseObj">矢印の基礎となる座標を取得する要素。</param>
        public void AttachTargetObject(GameObject target, GameObject arrowBaseObj) {
            // Only one target is held at a time. A previous target goes back to its own parent
            // first, so m_OriginParent is not overwritten while that object is still moved.
            if (m_TargetObj != null) {
                this.DetachTargetObject();
            }
            
            this.m_TargetObj = target;
            // The parent is recorded before reparenting so that DetachTargetObject can restore it.
            this.m_OriginParent = m_TargetObj.GetParent();

            // The target is switched off during the move and switched on afterwards, so it ends up
            // active even if it was inactive before attaching.
            m_TargetObj.SetSafeActive(false);
            m_TargetObj.SetParent(m_TargetObjParent, true);

            // With no arrowBaseObj the arrow keeps its current position. Otherwise it takes the
            // base object's world position, not its local one.
            if (arrowBaseObj != null) {
                m_ArrowObj.transform.position = arrowBaseObj.transform.position;
            }
            
            m_TargetObj.SetSafeActive(true);
        }

        /// <summary>
        /// 現在設定中の実行対象を解除する。
        /// </summary>
        public void DetachTargetObject() {
            if (m_TargetObj == null) {
                return;
            }

            // This mirrors the attach step: the object goes back under the parent recorded in
            // AttachTargetObject and ends up active.
            m_TargetObj.SetSafeActive(false);
            m_TargetObj.SetParent(this.m_OriginParent, true);
            m_TargetObj.SetSafeActive(true);
        }

        /// <summary>
        /// メッセージの設定。
        /// </summary>
        /// <param name="text">本文。</param>
        /// <param name="offset">オフセット。</param>
        public void SetMessage(string text, Vector2 offset) {
            this.m_Message.text = text;
            // The offset is a local position of the message root, so it is relative to the
            // prompt's own root. The Vector2 converts with z set to zero.
            this.m_MessageRoot.transform.localPosition = offset;
        }

        /// <summary>
        /// 指定した要素がチュートリアル内で指定した条件を満たすまで指差し表示する。
        /// </summary>
        /// <param name="parentScene">親のシーン。</param>
        /// <param name="text">本文。</param>
        /// <param name="targetObj">指差し対象要素。</param>
        /// <param name="arrowBaseObj">矢印表示の基礎とする要素。</param>
        /// <param name="checkActionEnd">成功条件。</param>
        /// <param name="offset">メッセージのオフセット。</param>
        /// <returns></returns>
        public static IEnumerator Execute(aSceneController parentScene, string text,
            GameObject targetObj, GameObject arrowBaseObj, Func<bool> checkActionEnd, Vector2 offset) {
            // Each call builds its own instance and ends by destroying it, so callers only start
            // this coroutine and wait for it to finish.
            var instance = new cPrefabControllerCommonUITutorialAction(parentScene);
            yield return instance.Create();

            instance.CheckActionEnd = checkActionEnd;

            // The message is set before the initialization wait. This relies on Awake having
            // assigned m_Message while Create instantiated the prefab.
            instance.SetMessage(text, offset);

            // IsInitialize becomes true only after Start calls InitializeEnd.
            while (instance.IsInitialize == false) {
                yield return null;
            }

            instance.Show(0f);

            // The target is moved right after Show is called, while the show transition may still
            // be playing.
            instance.AttachTargetObject(targetObj, arrowBaseObj);

            // The end condition is not checked until the show transition has finished.
            while (instance.IsPlaying) {
                yield return null;
            }

            // WaitUntil checks the condition once per frame. The prompt stays up, holding the
            // target, until the condition returns true.
            yield return new WaitUntil(instance.CheckActionEnd);
            
            // The target stays under the prompt until the hide transition finishes, and is
            // returned only after that.
            instance.Hide(0f);

            while (instance.IsPlaying) {
                yield return null;
            }

            instance.DetachTargetObject();
            // Destroy comes last, after the target has left the prompt's hierarchy, so the
            // borrowed object is no longer among the prompt's children at that point.
            instance.Destroy(true);
        }

        /// <summary>
        /// このインスタンスの生成。
        /// </summary>
        /// <returns>The create.</returns>
        public IEnumerator Create() {

            //----------------------------------------------------------
            // AssetBundleの登録.
            cResourceManager rm = this.ParentScene.ResourceManager;
            var instanceAB = rm.Load("UI/Common/UITutorialAction");
            // The bundle is checked once per frame until loading ends, because instantiation needs
            // its loaded Object.
            while(instanceAB.IsLoading) {
                yield return null;
            }

            //----------------------------------------------------------
            // インスタンスの生成
            rm.InstantiatePrefabUI(instanceAB.Object, this, eLayer.Generic);

            // 生成したらもうAssetBundleはアンロードしていい.
            instanceAB.Unload(false);
        }

        public override void OnDestroy() {
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        public override void Awake() {
            // Parts are found through the indexer on the instantiated root, by the names given in
            // the prefab. SetMessage and AttachTargetObject depend on these fields.
            var indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            this.m_Message = indexer.getComponent<UILabel>("Message");
            this.m_MessageRoot = indexer.getGameObject("MessageRoot");
            this.m_ArrowObj = indexer.getGameObject("ArrowObj");
            this.m_TargetObjParent = indexer.getGameObject("TargetObjParent");

            // 基本データ表示
            this.ShowInit();
        }
        /// <summary>
        /// Start this instance.
        /// </summary>
        public override void Start() {
            // 初期化完了通知.
            InitializeEnd();
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public override void Update() {
            //----------------------------------------------------------
            // 初期化終了待ち.
            if (IsInitialize == false) {
                // Update does no per-frame work of its own; both checks only return early.
                return;
            }

            // ダイアログ遷移中は抜ける.
            if (IsPlaying == true) {
                return;
            }
        }
    }
}
