/*
 * Plays a three-cut weapon drill demo scene. Load fades to black and builds the status window. If
 * the shared demo pool has no materials, it fills in debug materials and a debug weapon. It then
 * queues one cState per cSceneCut found on m_Root and loads the new weapon's atlas into two
 * sprites. Exec builds material thumbnails, shows the UI, fades in and plays the states in order,
 * each until its IsEnd is set. It then waits for a tap on the ended final cut. Cut animations call
 * back into StateEnd, RepositionItem, ShowNewIcon and the sound methods, and End releases atlases
 * and thumbnails; Load must run first because it sets m_NumMaterial and the state list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.Sound;
using Galnovo.Demo;
using Galnovo.Demo.Common;
using Galnovo.Demo.Atlas;
using Galnovo.Demo.SceneWeaponDrill;
using Samurai.App.Demo;

namespace Samurai.App.Demo
{
    public class cMbDemoSceneweapon_drillCutmain : aMbDemoScene
    {
        [SerializeField]
        private GameObject m_Root;

        /// <summary>
        /// Chooses how a cut picks its variation: Switch takes the index from the weapon's rarity,
        /// and None always uses index 0.
        /// </summary>
        enum eSwitch{
            None,
            Switch,
        }

        /// <summary>
        /// Built in CreateStatus during Load; ShowStatus and ShowNewStatus depend on it already
        /// existing.
        /// </summary>
        cPrefabControllerHomeUIWeaponDetailStatus_Demo m_DetailStatus;
        [SerializeField]
        private GameObject m_StatusWindow;
        [SerializeField]
        private GalnovoDemoAtlasProcessing m_AtlasProcessing;
        cSoundManager m_SoundManager;

        /// <summary>
        /// Material count, taken from the pool array length in Load; it bounds the thumbnail array,
        /// RepositionItem and ShowThumb.
        /// </summary>
        Int32 m_NumMaterial;
        cThumbAtlasManager m_ThumbManager;
        [SerializeField]
        private UISprite m_EvolutionWeaponSprite;
        [SerializeField]
        private UISprite m_EvolutionWeaponShadowSprite;
        /// <summary>
        /// Sized to m_NumMaterial in CreateItem; ReleaseThumb walks its full Length.
        /// </summary>
        cPrefabControllerCommonItemThumb[] m_ThumbList;

        /// <summary>
        /// 疑似処理用のadebugスクリーンの変数
        /// </summary>
        [SerializeField]
        private Galnovo.Demo.SceneWeaponDrill.cDebug m_DemoSceneDebug;

        /// <summary>
        /// シーケンス
        /// </summary>
        private List<cState> m_SequenceCollection = new List<cState>();
        /// <summary>
        /// The state PlaySequence is running; StateEnd, InputHandler and JudgeEnd all read it, so
        /// it is null until Exec starts the sequence.
        /// </summary>
        private cState m_CurrentState;

        /// <summary>
        /// シーンの処理
        /// </summary>
        public override IEnumerator Load(aSceneController sceneController)
        {
            Debug.Log("Load");

            // The screen stays black through every yield below until Exec calls FadeIn.
            sceneController.GenericUI.FadeBlackOut();

            // シーンの再生に必要なデータを初期化
            cSceneCut[] cutCollection = m_Root.GetComponents<cSceneCut>();

            // アニメーション用に使用する cCutDrill1.cs に格納にされている データを得る
            cCutDrill1 cut1Script = cutCollection[0].Cut.GetComponent<cCutDrill1>();
            // Number of move-set slots on the first cut, which must carry cCutDrill1; it only
            // sizes the debug material list.
            Int32 materialMax = cut1Script.LengthMoveSet;

            // Runs to completion before any pool data is read, so the status window exists
            // whatever data follows.
            yield return cGameManager.StartCoroutine(CreateStatus(sceneController));

            // 手動で呼び出した時のために、デバッグ用のデータを挿入する
            if (GalnovoDemoDataPool.WeaponDrill_Materials == null)
            {
                // Reached when the pool has no materials, for example when the scene is opened on
                // its own; a Sword023 weapon is stored as the new parameter in the same branch.
                cItem[] materialList = DebugInitMaterialList(materialMax);
                GalnovoDemoDataPool.WeaponDrill_Materials = materialList;
                Debug.LogWarning("Cutweapon evolution error : GalnovoDemoDataPool.WeaponProgress_Materials is not found");

                cWeapon drillWeaponData = new cWeapon(eWeapon.Sword023, 0);
                GalnovoDemoDataPool.WeaponDrill_NewParam = drillWeaponData;
                Debug.LogWarning("Cutweapon evolution error : GalnovoDemoDataPool.WeaponProgress_NewParam is not found");
            }
            // In the debug branch this equals materialMax, not the debug MaterialCount, because
            // the array is created at full size.
            m_NumMaterial = GalnovoDemoDataPool.WeaponDrill_Materials.Length;

            // カットの初期化処理
            Func<cSceneCut, Func<int, Action<cSceneState>>> SetState = target =>
            {
                // Curried setter taking target, then variation index, then the state; it writes
                // target.IdVariation[id] as Current along with the target's Cut and Animator, so
                // id 0 selects IdVariation[0].
                return id =>
                {
                    int targetId = target.IdVariation[id];
                    return state =>
                    {
                        state.Current = targetId;
                        state.Cut = target.Cut;
                        state.Animator = target.Animator;
                    };
                };
            };
            // The debug rarity overrides the weapon's rarity unless the debug object is missing or
            // its Rare is None; the enum is cast across types by numeric value.
            Func<Galnovo.Demo.SceneWeaponDrill.cDebug, cWeapon, eRare> GetRare = (debug, weapon) =>
            {
                return debug == null || debug.Rare == Galnovo.Demo.SceneWeaponDrill.cDebug.eReality.None ? weapon.Rare : (eRare)debug.Rare;
            };
            // The rarity's numeric value is used directly as the IdVariation index, so a switching
            // cut needs an entry at every rarity value it can receive.
            Func<eRare, Int32> GetResultId = rare =>
            {
                return (Int32)rare;
            };
            // Each full call chain creates one fresh cState with its skip and touch modes, points
            // it at one cut and appends it to the list; the order of calls is the playback order.
            Func<cSceneState.eSkip, cState.eTouch, Func<eSwitch, Func<Galnovo.Demo.SceneWeaponDrill.cDebug, cWeapon, Func<cSceneCut, Action<List<cState>>>>>>
                InitState =
                (skip, touch) =>
                {
                    var state = new cState();
                    state.Skip = skip;
                    state.Touch = touch;
                    return modeSwitch =>
                    {
                        var flg = modeSwitch == eSwitch.Switch;
                        return (debug, weapon) =>
                        {
                            // For example, a Switch cut with debug Rare None and a weapon rarity
                            // worth 3 gets index 3. The three cuts are queued as: cut 0 with no
                            // skip or touch; cut 1 skippable and touch-ready; cut 2 touch-ready
                            // and rarity-switched.
                            Int32 index = !flg ? 0 : GetResultId(GetRare(debug, weapon));
                            return target =>
                            {
                                SetState(target)(index)(state);
                                return list => list.Add(state);
                            };
                        };
                    };
                };


            // 再生するデータ
            cWeapon demo_weapon = GalnovoDemoDataPool.WeaponDrill_NewParam;

            // 直線の場合
            // 最初のカット割
            InitState(cSceneState.eSkip.None, cState.eTouch.None)(eSwitch.None)(m_DemoSceneDebug, demo_weapon)(cutCollection[0])(m_SequenceCollection);
            // ２個目のカット割
            InitState(cSceneState.eSkip.Standby, cState.eTouch.Standby)(eSwitch.None)(m_DemoSceneDebug, demo_weapon)(cutCollection[1])(m_SequenceCollection);
            // ３個目のカット割
            InitState(cSceneState.eSkip.None, cState.eTouch.Standby)(eSwitch.Switch)(m_DemoSceneDebug, demo_weapon)(cutCollection[2])(m_SequenceCollection);

            // The same new weapon ID goes to both the main sprite and its shadow, each with the
            // "all" argument, one after the other.
            yield return cGameManager.StartCoroutine(m_AtlasProcessing.SetWeaponAtlas(sceneController, GalnovoDemoDataPool.WeaponDrill_NewParam.ID, m_EvolutionWeaponSprite, "all"));
            yield return cGameManager.StartCoroutine(m_AtlasProcessing.SetWeaponAtlas(sceneController, GalnovoDemoDataPool.WeaponDrill_NewParam.ID, m_EvolutionWeaponShadowSprite, "all"));
            yield return null;
        }

        /// <summary>
        /// デバッグ用のデータを処理する
        /// </summary>
        /// <param name="materialMax">素材の総数</param>
        /// <returns></returns>
        public cItem[] DebugInitMaterialList(int materialMax)
        {
            // The array always has materialMax slots; only the slots filled below hold items.
            cItem[] materialList = new cItem[materialMax];

            // Debug用の素材の作成
            if (m_DemoSceneDebug == null || m_DemoSceneDebug.MaterialCount > materialMax)
            {
                // 集めた素材の数が表示素材よりも少ない可能性
                cItem dummyItem = new cItem(eItemCategory.Samurai, 10);
                // With no debug object, or a debug count above the slot count, only slot 0 gets an
                // item: one Samurai item with a count of 10. For example, 5 slots and a count of 7
                // leave slots 1–4 null.
                materialList.SetValue(dummyItem, 0);
                return materialList;
            }
            for (Int32 i = 0; i < m_DemoSceneDebug.MaterialCount; i++)
            {
                // The category is the loop index plus one, so i = 0 gives category value 1, each
                // with a count of 1; slots from MaterialCount up to materialMax stay null.
                cItem dummyItem = new cItem((eItemCategory)i + 1, 1);
                materialList.SetValue(dummyItem, i);
            }
            return materialList;
        }

        public void ShowNewIcon(UISprite newIcon)
        {
            // The badge is active only when the new weapon's IsNew is true, and hidden otherwise.
            newIcon.gameObject.SetActive(GalnovoDemoDataPool.WeaponDrill_NewParam.IsNew);
        }

        /// <summary>
        /// Loads the status bundle, creates the demo status controller, parents it under
        /// m_StatusWindow, then unloads the bundle.
        /// </summary>
        public IEnumerator CreateStatus(aSceneController sceneController)
        {
            cResourceManager rm = sceneController.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Home/UIWeaponDetailStatus", false);
            m_DetailStatus = new cPrefabControllerHomeUIWeaponDetailStatus_Demo(sceneController);
            // Waits for Create to finish, because SetParent needs the created Object.
            yield return cGameManager.StartCoroutine(m_DetailStatus.Create(true, cPrefabControllerHomeUIWeaponDetailStatus.DispMode.Other));
            CSTransform.SetParent(m_DetailStatus.Object, m_StatusWindow, true);
            ab.Unload(false);
            yield return null;
        }
        /// <summary>
        /// 製造システムのため、アイテムの読み込み処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator CreateItem(aSceneController ParentScene)
        {
            // A fresh manager is made on each call; StartThumbManager and FinishThumbManager both
            // use this instance.
            m_ThumbManager = new cThumbAtlasManager();

            // 作成に必要となる素材.
            cItem[] materialList = GalnovoDemoDataPool.WeaponDrill_Materials;

            // 配列で素材要素数の基準が必要
            m_ThumbList = new cPrefabControllerCommonItemThumb[m_NumMaterial];
            // createArray fills the empty entries of m_ThumbList, which was sized to m_NumMaterial
            // just above.
            yield return cGameManager.StartCoroutine(
                cPrefabControllerCommonItemThumb.createArray(ParentScene, m_ThumbList,
                    eLayer.UI, 1, 0, true));

            // Thumbnail i shows material i; each gets a minimal look and input locked, and its
            // atlas is loaded before the next one starts.
            for (Int32 i = 0; i < m_NumMaterial; i++)
            {
                cItem item = materialList[i];
                // アイテムを操作する
                m_ThumbList[i].setItem(item, eItemThumbType.None);
                // データを与えた際に余計に触れないようにしておく
                // 選択待機状態にする.
                m_ThumbList[i].setVerySimple();
                // シーン表示までにボタンタップ判定をロック.
                m_ThumbList[i].setButtonMode(eBtnInputMode.NoInput);
                // 生成後に使用するAtlas読み込み.
                yield return cGameManager.StartCoroutine(m_ThumbList[i].loadAtlas());
            }

            // 仮素材アイコンの表示を開始する
            StartThumbManager();
        }

        /// <summary>
        /// 素材の配置場所を変更する
        /// </summary>
        /// <param name="moveSet"></param>
        /// <returns></returns>
        public void RepositionItem(GameObject[] moveSet)
        {
            // Called by a cut animation with its move set. Entry m_NumMaterial−1 is the layout for
            // that many materials: with 3 materials, moveSet[2] is shown, the others are hidden,
            // and its weapon_1 to weapon_3 children receive the thumbnails.
            GameObject[] materialSet = new GameObject[m_NumMaterial];

            // アニメーション上下のための値を与えます。
            GameObject targetMoved = moveSet[m_NumMaterial - 1];

            for (Int32 j = 0; j < moveSet.Length; j++)
            {
                if (j != m_NumMaterial - 1)
                {
                    moveSet[j].SetActive(false);
                }
                else
                {
                    moveSet[j].SetActive(true);
                }
            }

            for (Int32 i = 0; i < m_NumMaterial; i++)
            {
                // 与えられた素材数分だけ変形できるように変数を複数用意する
                String hashWeaponKey = "weapon_" + (i + 1);
                // Each child named weapon_1 to weapon_N must exist under the chosen entry; if one
                // is missing, FindChild returns null and .gameObject throws.
                materialSet[i] = targetMoved.transform.FindChild(hashWeaponKey).gameObject;
            }

            // Reparents each thumbnail under its slot while keeping its local transform, so it
            // follows the slot's animation.
            for (Int32 i = 0; i < m_NumMaterial; i++)
            {
                // 素材のトランスフォームの位置を張り直して移動する
                CSTransform.SetParentNoChangeLocalTransform(m_ThumbList[i].Object, materialSet[i], true);
            }
        }

        /// <summary>
        /// 製造システムのため、アイテムを位置の配置などを行うManager
        /// </summary>
        /// <returns></returns>
        public void StartThumbManager()
        {
            // Started without waiting; End later waits on the manager's finish coroutine.
            cGameManager.StartCoroutine(m_ThumbManager.execute());
        }

        /// <summary>
        /// 各シーンの処理
        /// </summary>
        /// <param name="sceneController"></param>
        /// <returns></returns>
        private IEnumerator PlaySequence(aSceneController sceneController)
        {
            // BGM is muted for the whole sequence and restored after the last state.
            MuteBGM(true);
            foreach (cState state in m_SequenceCollection)
            {
                state.Cut.SetActive(true);
                m_CurrentState = state;
                // Stepping the enumerator by hand runs PlayElement inside this coroutine, so each
                // state finishes before the next cut is activated.
                IEnumerator e = PlayElement(state);
                while (e.MoveNext())
                {
                    yield return e.Current;
                }
                // A cut stays active only if the last state has already ended, so earlier cuts are
                // hidden and only the final cut stays visible.
                state.Cut.SetActive(IsEndFinalState(m_SequenceCollection));
            }
            MuteBGM(false);
        }

        /// <summary>
        /// SE再生用処理
        /// </summary>
        /// <param name="queName"></param>
        public void PlaySoundEffect(String queName)
        {
            // Searches the sheets in order and plays the cue from the first sheet that has it; if
            // no sheet has it, nothing plays. m_SoundManager is set in Exec.
            foreach (String SheetName in SoundCueSheet)
            {
                if (m_SoundManager.HasCue(SheetName, queName))
                {
                    printf(string.Format("【SE】{0}を再生！！", queName));
                    PlaySE(SheetName, queName, false);
                    break;
                }
            }
        }
        /// <summary>
        /// Voice再生用処理
        /// </summary>
        /// <param name="queName"></param>
        public void PlaySoundVoice(String queName)
        {
            // Same search as PlaySoundEffect, including the same PlaySE call; only the log tag
            // differs.
            foreach (String SheetName in SoundCueSheet)
            {
                if (m_SoundManager.HasCue(SheetName, queName))
                {
                    printf(string.Format("【Voice】{0}を再生！！", queName));
                    PlaySE(SheetName, queName, false);
                    break;
                }
            }
        }

        /// <summary>
        /// 最終段階
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool IsEndFinalState(List<cState> list)
        {
            // Reads the last queued state; Load queues three, so the list is not empty here.
            int index = list.Count - 1;
            cState state = list[index];
            return state.IsEnd;
        }

        /// <summary>
        /// 再生中の段階
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private IEnumerator PlayElement(cSceneState state)
        {
            // Starts the state, then polls IsEnd once per frame; IsEnd is set by StateEnd from a
            // cut animation or by SkipEffect.
            state.PlayCurrentState();
            while (!state.IsEnd)
            {
                yield return null;
            }
            // A skipped state had SE muted by SkipEffect, and it is unmuted here once the state
            // ends; m_CurrentState is this state because PlaySequence set it first.
            if (m_CurrentState.Skip == cSceneState.eSkip.Done)
            {
                MuteSE(false);
            }
        }

        /// <summary>
        /// 現段階を終了させる手段
        /// </summary>
        public void StateEnd()
        {
            // Lets PlayElement's wait loop exit on its next frame.
            m_CurrentState.IsEnd = true;
        }

        /// <summary>
        /// シーンのメインの処理
        /// </summary>
        public override IEnumerator Exec(aSceneController sceneController)
        {
            // Must be set before the sequence starts, because the sound methods called by cut
            // animations use it.
            m_SoundManager = sceneController.SoundManager;
            yield return cGameManager.StartCoroutine(CreateItem(sceneController));

            // Thumbnails and both status views are shown while the screen is still black.
            ShowThumb();
            ShowStatus();
            ShowNewStatus();

            //　2.フェードイン
            sceneController.GenericUI.FadeIn(0.0f);

            //　3.演出シーケンス
            IEnumerator playSequence = PlaySequence(sceneController);
            while (playSequence.MoveNext())
            {
                yield return playSequence.Current;
            }

            Debug.Log("全アニメーション再生終了");

            //　4.終了判定
            while (!JudgeEnd())
            {
                // After all cuts have played, waits until the last state has ended and the player
                // has tapped it.
                yield return null;
            }

            yield return null;
        }

        /// <summary>
        /// 後片付けしてあげよう！
        /// </summary>
        public override IEnumerator End(aSceneController sceneController)
        {
            Debug.Log("End");

            // Atlasをパージします
            m_AtlasProcessing.PurgeAtlas();
            // Waits for the thumbnail manager to finish before the thumbnails' atlases are
            // released.
            yield return FinishThumbManager();

            // お掃除
            ReleaseThumb();

            // フェード処理
            sceneController.GenericUI.FadeBlackOut();
            yield return null;
        }

        /// <summary>
        /// 生成素材をAtlas解放させます。
        /// </summary>
        public void ReleaseThumb()
        {
            // Releases the atlas of every entry created in CreateItem.
            for (Int32 i = 0; i < m_ThumbList.Length; i++)
            {
                cPrefabControllerCommonItemThumb t = m_ThumbList[i];
                t.releaseAtlas();
            }
        }

        /// <summary>
        /// エンチャント選択オブジェクトのスキップ操作
        /// </summary>
        public void InputHandler()
        {
            // Once a state's touch is Done, further taps on it are ignored.
            if (m_CurrentState.Touch == cState.eTouch.Done)
            {
                return;
            }

            // 強制的にスキップする
            SkipEffect(m_CurrentState);

            // Touch is marked Done even when no skip happened, so a tap on the final,
            // non-skippable cut still satisfies JudgeEnd.
            m_CurrentState.Touch = cState.eTouch.Done;
        }
        /// <summary>
        /// スキップ演出の処理
        /// </summary>
        /// <param name="state"></param>
        private void SkipEffect(cState state)
        {
            // Only a Standby state can be skipped: None cannot be skipped, and Done has already
            // been skipped. Of the queued cuts, only the second is Standby.
            if (state.Skip == cSceneState.eSkip.None)
            {
                return;
            }
            if (state.Skip == cSceneState.eSkip.Done)
            {
                return;
            }
            state.IsEnd = true;	// シーケンスを強制的に終了させる
            state.Skip = cSceneState.eSkip.Done;	// 二度呼び出し防止
            // SE stays muted until PlayElement sees the state end and unmutes it.
            MuteSE(true);
        }

        /// <summary>
        /// タップした回数で素材アイコンを移動させる処理
        /// </summary>
        private Coroutine FinishThumbManager()
        {
            // Returns the Coroutine so that End can yield on it.
            return cGameManager.StartCoroutine(m_ThumbManager.finish());
        }

        /// <summary>
        /// ステータスバーの生成
        /// </summary>
        public void ShowNewStatus()
        {
            // The new weapon parameter is passed as both arguments.
            m_DetailStatus.SetDemoStatus(GalnovoDemoDataPool.WeaponDrill_NewParam, GalnovoDemoDataPool.WeaponDrill_NewParam);
        }

        /// <summary>
        /// 終了判定
        /// </summary>
        public bool JudgeEnd()
        {
            // True only when the last state has ended and the current state's touch is Done.
            return IsEndFinalState(m_SequenceCollection) && m_CurrentState.Touch == cState.eTouch.Done;
        }

        /// <summary>
        /// ステータスを表示する
        /// </summary>
        public void ShowStatus()
        {
            m_DetailStatus.Show(0f);
        }

        /// <summary>
        /// 素材を数分だけ、生成する
        /// </summary>
        public void ShowThumb()
        {
            for (Int32 i = 0; i < m_NumMaterial; i++)
            {
                // Shows each created thumbnail, passing 0f.
                m_ThumbList[i].Show(0f);
            }
        }

        /// <summary>
        /// maxCountで素材が終了したか
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool EndMaterial(eWeaponProgressItem item)
        {
            // True only for None, compared by numeric value.
            if ((Int32)item == (Int32)eWeaponProgressItem.None)
            {
                return true;
            }
            return false;
        }
    }
}
