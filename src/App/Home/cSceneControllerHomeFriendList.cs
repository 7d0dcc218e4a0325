/*
 * Runs the friend screen as one coroutine-driven scene. Load preloads two asset bundle binders,
 * creates six UI controllers and fills the pending-request and friend lists from the game server.
 * Exec waits for every controller to initialize and builds the first list. It then loops on
 * m_Phase, handing control to ExecList or ExecSearch. Each of these polls buttons once per frame,
 * sets m_Phase and breaks out, so Exec can dispatch again. ExecConfirm is shared by both: it shows
 * the confirm dialog, calls the server through m_FriendList and updates the local lists that
 * ExecList indexes into.
 */
using Samurai.App.Common;
using Samurai.App.Generic;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// フレンドリストシーンコントローラクラス
    /// </summary>
    public class cSceneControllerHomeFriendList : aSceneController
    {
        /** フェーズ */
        eHomeFriendListPhase m_Phase;
        /** 確認ダイアログモード */
        eHomeFriendListConfirmDlgMode m_ConfirmDlgMode;
        /**  結果ダイアログモード */
        eHomeFriendListResultDlgMode m_ResultDlgMode;
        /** フレンドリスト */
        cFriendList m_FriendList;
        /** 選択したフレンド情報 */
        cFriend m_SelectFriend;
        /** 見つからなかったエラーコード */
        eSearchFriendError m_SearchErrorCode;
        /** 遷移シーン */
        string m_NextScene = string.Empty;
        /** プレイヤーのフレンドリスト */
        private System.Collections.Generic.List<cFriend> m_PlayerFriendList = new System.Collections.Generic.List<cFriend>();
        /** フレンドリクエストされているリスト */
        private System.Collections.Generic.List<cFriend> m_RequestedList = new System.Collections.Generic.List<cFriend>();
        /** フレンド情報一時保存用リスト */
        private System.Collections.Generic.List<cFriend> m_TmpFriendList = new System.Collections.Generic.List<cFriend>();
        /** 初回フラグ */
        private bool m_isFirst = true;

        /** アセットバンドルバインダ */
        cAssetBundleBinder m_binder;
        /// <summary>
        /// Holds the common bundles (Background, SamuraiThumb) requested in Load. Exec releases it
        /// together with m_binder once the first list is shown, and sets both to null so each is
        /// released only once.
        /// </summary>
        cAssetBundleBinder m_binder2;

        /// <summary>
        /// Created in Load. Exec shows it before the first list and hides it with the other
        /// controllers before changing scene.
        /// </summary>
        cPrefabControllerCommonBackground m_UIBackground;
        /** UI:フレンドリスト */
        cPrefabControllerHomeUIFriendList m_UIFriendList;
        /** UI:フレンドリスト共通 */
        cPrefabControllerHomeUIFriendListCommon m_UICommon;
        /** UI:フレンドリスト確認ダイアログ */
        cPrefabControllerHomeUIFriendListConfirmDlg m_UIConfirmDlg;
        /** UI:フレンドリスト検索ダイアログ */
        cPrefabControllerHomeUIFriendListSearchDlg m_UISearchDlg;
        /** UI:フレンドリスト結果ダイアログ */
        cPrefabControllerHomeUIFriendListResultDlg m_UIResultDlg;

        /// <summary>
        /// 一覧画面処理
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator ExecList()
        {
            //フレンドリスト作成
            if (m_isFirst == false)
            {
                // Runs only when m_isFirst is false, that is from the second entry on, because
                // Exec has already built the items for the first pass. Each later entry rebuilds
                // the items from both lists for the current m_Phase, so contents changed by the
                // previous phase show up.
                yield return cGameManager.StartCoroutine(m_UIFriendList.CreateItem(m_Phase, m_PlayerFriendList, m_RequestedList));
                yield return null;
                // SetUp receives the number of pending requests. It runs one frame after the item
                // coroutine finishes.
                m_UIFriendList.SetUp(m_RequestedList.Count);

                //フレンドリスト表示
                m_UIFriendList.ShowItems();
                m_UIFriendList.ShowList(true);

                m_UIFriendList.RepositionItem(true);
            }

            // Each call starts the thumbnail manager here and finishes it after the loop, so a
            // start is always paired with a finish, including when IsDestroy ends the loop.
            m_UIFriendList.StartThumbManager();

            m_SelectFriend = null;

            // From now on, every entry into ExecList rebuilds the items. Reload sets the flag back
            // to true so the next entry skips the rebuild.
            m_isFirst = false;

            while (IsDestroy == false)
            {
                // Reset to -1 each frame, meaning "not pressed". If several are pressed in one
                // frame, only one is handled, in the order remove, agree, reject.
                int removeIndex = -1;
                int agreeIndex = -1;
                int rejectIndex = -1;

                removeIndex = m_UIFriendList.PressRemove();
                agreeIndex = m_UIFriendList.PressAgree();
                rejectIndex = m_UIFriendList.PressReject();
                cSamurai sam = m_UIFriendList.PressSamuraiThumb();

                if (removeIndex != -1 || agreeIndex != -1 || rejectIndex != -1)
                {
                    if (removeIndex != -1)	//フレンド削除
                    {
                        // The remove index points into m_PlayerFriendList, while the agree and
                        // reject indices point into m_RequestedList. Item indices reported by the
                        // UI must therefore match the order of these lists.
                        m_SelectFriend = m_PlayerFriendList[removeIndex];
                        m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.RemoveConfirm;
                    }
                    else if (agreeIndex != -1)	//リクエスト承認
                    {
                        m_SelectFriend = m_RequestedList[agreeIndex];
                        m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.AgreeConfirm;
                    }
                    else if (rejectIndex != -1)	//リクエスト拒否
                    {
                        m_SelectFriend = m_RequestedList[rejectIndex];
                        m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.RejectConfirm;
                    }

                    // ExecConfirm reads m_ConfirmDlgMode and m_SelectFriend set just above. It
                    // makes the server call and adjusts the local lists itself; this method only
                    // removes the UI item.
                    yield return cGameManager.StartCoroutine(ExecConfirm());

                    // The item is deleted only when the user chose Yes and RequestFriendResult is
                    // OK. This check is made for all three actions, whereas ExecConfirm updates
                    // the lists for remove and reject based on m_FriendList.Result.
                    if (m_UIConfirmDlg.isSelectYes && m_FriendList.RequestFriendResult == eRequestFriendError.OK)
                    {
                        if (removeIndex != -1)
                        {
                            m_UIFriendList.DeleteListItem(removeIndex);
                        }
                        else if (agreeIndex != -1)
                        {
                            m_UIFriendList.DeleteListItem(agreeIndex);
                        }
                        else if (rejectIndex != -1)
                        {
                            m_UIFriendList.DeleteListItem(rejectIndex);
                        }
                        // Passing false here repositions the remaining items after a deletion.
                        // Initial display calls it with true.
                        m_UIFriendList.RepositionItem(false);
                    }
                }
                else if(sam != null)
                {
                    // The detail coroutine is yielded directly rather than through StartCoroutine,
                    // so this loop resumes only after the detail screen has been closed again.
                    yield return ExecSamuraiDetail(sam);
                }
                else if (m_UIFriendList.PressDenyAll == true)
                {
                    //全拒否ボタン
                    bool press_yes = false;
                    // The callback writes into the captured local press_yes. The loop below waits
                    // until the dialog closes before reading it.
                    dYesNoDialogSubmitProcess dialogCallBack = delegate (bool yes)
                    {
                        press_yes = yes;
                    };
                    GenericUI.ShowYesNoDialog(Text.Get("FriendListDlgTitleConfirm"), Text.Get("FriendListRejectAllFriendMes"), dialogCallBack);

                    while (GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }

                    //拒否する場合
                    if (press_yes == true)
                    {
                        // Gathers every pending request ID into one array. For example, three
                        // requests give a 3-element array, sent in a single acceptFriendList call
                        // with false to reject them all.
                        uint[] friends = new uint[m_RequestedList.Count];
                        for (int i = 0; i < m_RequestedList.Count; i++)
                        {
                            friends[i] = m_RequestedList[i].ID;
                        }

                        yield return cGameManager.StartCoroutine(ParamManager.GameServer.acceptFriendList(friends, false));

                        // The local list is cleared after the call returns. The break then leaves
                        // ExecList with m_Phase unchanged, so Exec calls it again and the items
                        // are rebuilt from the now-empty list.
                        m_RequestedList.Clear();
                        rejectIndex = -1;
                        break;//退出
                    }
                }
                else if (m_UIFriendList.PressFriendList)
                {
                    //フレンドリストボタン
                    m_Phase = eHomeFriendListPhase.FriendList;
                    // Leaving ends this coroutine. Exec's loop then dispatches on the new m_Phase
                    // on its next iteration.
                    break;//退出
                }
                else if (m_UIFriendList.PressRequestedList)
                {
                    //フレンド申請リストボタン
                    m_Phase = eHomeFriendListPhase.RequestedList;
                    break;//退出
                }
                else if (m_UIFriendList.PressSearch)
                {
                    //フレンド検索ボタン
                    m_Phase = eHomeFriendListPhase.SearchFriend;
                    break;//退出
                }
                else if (m_UICommon.PressReturn)
                {
                    //戻るボタン
                    m_Phase = eHomeFriendListPhase.Return;
                    break;//退出
                }
                else if (m_UICommon.PressMenu)
                {
                    //メニューボタン
                    GenericUI.ShowGenericMenu();
                }

                // Polled every frame whatever was pressed, because the generic menu can choose
                // another scene. Storing the name and switching to Return makes Exec go there
                // instead of the default HomeMain.
                string next_scene = GenericUI.GetNextSceneName();
                if (next_scene != string.Empty)
                {
                    m_NextScene = next_scene;
                    m_Phase = eHomeFriendListPhase.Return;
                    break;//退出
                }

                yield return null;
            }

            // Runs after any exit from the loop, whether by a button, a scene change or
            // destruction.
            yield return cGameManager.StartCoroutine(m_UIFriendList.FinishThumbManager());
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator ExecSearch()
        {
            //検索ダイアログ作成＆表示
            m_UISearchDlg.SetUp();
            // The search dialog is shown and the list hidden. The list becomes visible again when
            // ExecList rebuilds it after a phase change.
            m_UISearchDlg.Show(0.0f);

            //リスト非表示
            m_UIFriendList.ShowList(false);

            while (IsDestroy == false)
            {
                // Exports the player's own ID as text so it can be given to others to search for.
                if (m_UISearchDlg.PressCopy())
                {
                    //クリップボードにコピー
                    cClipboard.ExportText(GameManager.ParamManager.Player.ID.ToString());
                }
                else if (m_UISearchDlg.PressSearch())
                {
                    //IDでフレンド検索
                    string stringID = m_UISearchDlg.GetInputID();
                    // The typed text is parsed as an unsigned 32-bit ID. For example, "12345"
                    // gives 12345. "abc" throws FormatException, and "-1" or a value above
                    // 4294967295 throws OverflowException; both cases show NotFound. Null input
                    // ends the coroutine.
                    uint ID = 0;

                    bool success = true;
                    try
                    {
                        ID = uint.Parse(stringID);
                    }
                    catch (System.FormatException e)
                    {
                        Debug.LogException(e);
                        success = false;
                        m_ResultDlgMode = eHomeFriendListResultDlgMode.NotFound;
                        m_SearchErrorCode = eSearchFriendError.NotFound;
                    }
                    catch (System.OverflowException)
                    {
                        success = false;
                        m_ResultDlgMode = eHomeFriendListResultDlgMode.NotFound;
                        m_SearchErrorCode = eSearchFriendError.NotFound;
                    }
                    catch (System.ArgumentNullException e)
                    {
                        Debug.LogError("cSceneControllerHomeFriendList.ExecSearch() ... " + e.Message + ", " + e.Source);
                        Debug.Log("input string is null.");
                        success = false;
                        // Ends the whole search coroutine at once, so nothing after the loop runs.
                        // Exec then dispatches again on the unchanged m_Phase.
                        yield break;
                    }

                    if (success)
                    {
                        // SearchFriend fills m_TmpFriendList. When the result is OK, the first
                        // entry is taken as the found player.
                        yield return cGameManager.StartCoroutine(m_FriendList.SearchFriend(ID, m_TmpFriendList));
                        if (m_FriendList.GetSearchFriendResult == eSearchFriendError.OK)
                        {
                            m_SelectFriend = m_TmpFriendList[0];
                        }
                        else
                        {
                            m_SelectFriend = null;
                        }

                        if (m_SelectFriend != null)
                        {
                            // A found player goes to the request confirmation. Otherwise the
                            // NotFound result dialog receives the server's search error code.
                            m_ConfirmDlgMode = eHomeFriendListConfirmDlgMode.RequestConfirm;
                            yield return cGameManager.StartCoroutine(ExecConfirm());
                        }
                        else
                        {
                            m_ResultDlgMode = eHomeFriendListResultDlgMode.NotFound;
                            yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(m_ResultDlgMode, m_FriendList.GetSearchFriendResult, eRequestFriendError.OK));
                        }
                    }
                    else
                    {
                        yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(m_ResultDlgMode, m_SearchErrorCode, eRequestFriendError.OK));   //フレンド見つかりませんメッセージ
                        // Resets the stored code after the dialog, so the next parse failure sets
                        // it afresh.
                        m_SearchErrorCode = eSearchFriendError.OK;
                    }
                }
                else if (m_UIFriendList.PressFriendList)
                {
                    //フレンドリストボタン
                    m_Phase = eHomeFriendListPhase.FriendList;
                    break;//退出
                }
                else if (m_UIFriendList.PressRequestedList)
                {
                    //フレンド申請リストボタン
                    m_Phase = eHomeFriendListPhase.RequestedList;
                    break;//退出
                }
                else if (m_UICommon.PressReturn)
                {
                    //戻るボタン
                    m_Phase = eHomeFriendListPhase.Return;
                    break;//退出
                }
                else if (m_UICommon.PressMenu)
                {
                    //メニューボタン
                    GenericUI.ShowGenericMenu();
                }

                string next_scene = GenericUI.GetNextSceneName();
                if (next_scene != string.Empty)
                {
                    m_NextScene = next_scene;
                    m_Phase = eHomeFriendListPhase.Return;
                    break;//退出
                }

                yield return null;
            }

            // Hides the search dialog when the loop ends normally, whether by a phase change, a
            // scene change or destruction.
            m_UISearchDlg.Hide(0.0f);
        }

        /// <summary>
        /// 確認ダイアログ処理
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator ExecConfirm()
        {
            // The body always ends with the break below, so this runs at most once. The IsDestroy
            // check skips the dialog entirely if the scene is already being destroyed.
            while (IsDestroy == false)
            {
                SoundManager.PlaySE("se009");
                // Waits for the Yes/No choice. isSelectYes is read here and again by ExecList
                // after this coroutine returns.
                yield return cGameManager.StartCoroutine(m_UIConfirmDlg.Exec(m_ConfirmDlgMode, m_SelectFriend));

                if (m_UIConfirmDlg.isSelectYes)
                {
                    switch (m_ConfirmDlgMode)
                    {
                        case eHomeFriendListConfirmDlgMode.RemoveConfirm:   //フレンド削除
                            // The friend is removed from the local list only when Result is true.
                            // The result dialog is shown either way, with OK codes.
                            yield return cGameManager.StartCoroutine(m_FriendList.RemoveFriend(m_SelectFriend));
                            if (m_FriendList.Result)
                            {
                                m_PlayerFriendList.Remove(m_SelectFriend);
                            }
                            yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(eHomeFriendListResultDlgMode.RemoveResult, eSearchFriendError.OK, eRequestFriendError.OK));
                            break;
                        case eHomeFriendListConfirmDlgMode.AgreeConfirm:    //フレンド承認
                            // Approval is judged by RequestFriendResult. On OK, the friend moves
                            // from the requested list to the friend list after the result dialog.
                            // On failure, AgreeFailed is shown with the error code.
                            yield return cGameManager.StartCoroutine(m_FriendList.AcceptFriend(m_SelectFriend, true));
                            if (m_FriendList.RequestFriendResult == eRequestFriendError.OK)
                            {
                                yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(eHomeFriendListResultDlgMode.AgreeResult, eSearchFriendError.OK, eRequestFriendError.OK));
                                m_PlayerFriendList.Add(m_SelectFriend);
                                m_RequestedList.Remove(m_SelectFriend);
                            }
                            else //承認失敗
                            {
                                yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(eHomeFriendListResultDlgMode.AgreeFailed, eSearchFriendError.OK, m_FriendList.RequestFriendResult));
                            }
                            break;
                        case eHomeFriendListConfirmDlgMode.RejectConfirm:    //フレンド拒否
                            // Rejection is AcceptFriend with false. The request leaves the local
                            // list only when Result is true.
                            yield return cGameManager.StartCoroutine(m_FriendList.AcceptFriend(m_SelectFriend, false));
                            if (m_FriendList.Result)
                            {
                                m_RequestedList.Remove(m_SelectFriend);
                            }
                            yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(eHomeFriendListResultDlgMode.RejectResult, eSearchFriendError.OK, eRequestFriendError.OK));
                            break;
                        case eHomeFriendListConfirmDlgMode.RequestConfirm:  //フレンド申請
                            // Sending a request changes no local list. The result dialog gets
                            // RequestFriendResult so it can report the outcome.
                            yield return cGameManager.StartCoroutine(m_FriendList.RequestFriend(m_SelectFriend));
                            yield return cGameManager.StartCoroutine(m_UIResultDlg.Exec(eHomeFriendListResultDlgMode.RequestResult, eSearchFriendError.OK, m_FriendList.RequestFriendResult));
                            break;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// サムライ詳細実行
        /// </summary>
        /// <param name="samurai"></param>
        private IEnumerator ExecSamuraiDetail(cSamurai samurai)
        {
            // Fades out, hides both panels and waits until their animations stop, so the unit
            // detail screen opens over an empty view. The panels are restored and faded back in
            // after it returns.
            GenericUI.FadeOut(0.0f); yield return new WaitWhile(() => GenericUI.IsFadePlaying);
            m_UIFriendList.SafeHide(0f);
            m_UICommon.SafeHide(0f);
            while (m_UIFriendList.IsPlaying || m_UICommon.IsPlaying)
                yield return null;

            // Passes this controller as the owner of the detail screen and waits until the screen
            // finishes.
            yield return cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail(samurai, this);

            m_UIFriendList.SafeShow(0f);
            m_UICommon.SafeShow(0f);
            GenericUI.FadeIn(0.0f); yield return new WaitWhile(() => GenericUI.IsFadePlaying);
        }

        /// <summary>
        /// Awake
        /// </summary>
        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update()
        {
            // base.Update runs only once ExecWait is true.
            if (ExecWait)
            {
                base.Update();
            }
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator Load()
        {
            // The loading indicator stays up until all bundles, controllers and server lists are
            // ready, and is turned off just before LoadEnd.
            GenericUI.ShowLoading(true);

            while (LoadWait == false)
            {
                yield return null;
            }

            //NOTE:アセットバンドルプリロード
            {
                //フレンドリスト
                string[] asset_name = new string[] {
                "UIFriendList",
                "UIFriendListCommon",
                "UIFriendListConfirmDlg",
                "UIFriendListItem",
                "UIFriendListSearchDlg",
                "UIFriendListResultDlg" };
                // Requests six Home UI assets. Both binders load at the same time, and their
                // completion is waited for below.
                m_binder = ResourceManager.LoadBinder("UI/Home", asset_name);
            }

            {
                //バックグラウンド
                string[] asset_name = new string[] {
                "Background",
                "SamuraiThumb" };
                m_binder2 = ResourceManager.LoadBinder("UI/Common", asset_name);
            }


            // The prefab controllers are created only after both binders report that loading has
            // finished.
            while (m_binder.IsLoading)
            {
                yield return null;
            }

            while (m_binder2.IsLoading)
            {
                yield return null;
            }

            //バックグラウンド
            m_UIBackground = new cPrefabControllerCommonBackground(this);
            // Each controller's creation coroutine finishes before the next one starts.
            yield return cGameManager.StartCoroutine(m_UIBackground.create());

            //フレンドリスト
            m_UIFriendList = new cPrefabControllerHomeUIFriendList(this);
            yield return cGameManager.StartCoroutine(m_UIFriendList.Create());

            //フレンドリスト共通
            m_UICommon = new cPrefabControllerHomeUIFriendListCommon(this);
            yield return cGameManager.StartCoroutine(m_UICommon.Create());

            //確認ダイアログ
            m_UIConfirmDlg = new cPrefabControllerHomeUIFriendListConfirmDlg(this);
            yield return cGameManager.StartCoroutine(m_UIConfirmDlg.Create());

            //検索ダイアログ
            m_UISearchDlg = new cPrefabControllerHomeUIFriendListSearchDlg(this);
            yield return cGameManager.StartCoroutine(m_UISearchDlg.Create());

            //結果ダイアログ
            m_UIResultDlg = new cPrefabControllerHomeUIFriendListResultDlg(this);
            yield return cGameManager.StartCoroutine(m_UIResultDlg.Create());

            //プレイヤーのフレンドリストを取得
            Samurai.Network.cGameServer server = GameManager.ParamManager.GameServer;
            // Pending requests are fetched first, then friends. These two lists are the ones
            // ExecList indexes by item position.
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Requested, m_RequestedList));
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Normal, m_PlayerFriendList));

            //BGM再生
            if (cSceneControllerHomeMain.IsBgmPlaying == false)
            {
                // Starts the home BGM only if it is not already playing, so returning from this
                // scene keeps the music going.
                yield return cSceneControllerHomeMain.PlayHomeBgm(true);
            }

            GenericUI.ShowLoading(false);

            // Signals that loading is complete.
            LoadEnd();
        }

        /// <summary>
        /// Sets m_isFirst so the next ExecList skips rebuilding, returns to the FriendList phase
        /// and fetches both lists from the server again.
        /// </summary>
        public override IEnumerator Reload()
        {
            m_isFirst = true;
            m_Phase = eHomeFriendListPhase.FriendList;
            m_UIFriendList.reload();

            //プレイヤーのフレンドリストを取得
            Samurai.Network.cGameServer server = GameManager.ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Requested, m_RequestedList));
            yield return cGameManager.StartCoroutine(server.getFriendList(eFriendList.Normal, m_PlayerFriendList));
            LoadEnd();
        }

        /// <summary>
        /// 実行
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator Exec()
        {
            // Waits for ExecWait, then for each of the six controllers to report IsInitialize,
            // before anything is shown.
            while (ExecWait == false)
            {
                yield return null;
            }

            //UI初期化待ち
            while (m_UIBackground.IsInitialize == false)
            {
                yield return null;
            }
            while (m_UIFriendList.IsInitialize == false)
            {
                yield return null;
            }
            while (m_UICommon.IsInitialize == false)
            {
                yield return null;
            }
            while (m_UIConfirmDlg.IsInitialize == false)
            {
                yield return null;
            }
            while (m_UISearchDlg.IsInitialize == false)
            {
                yield return null;
            }
            while (m_UIResultDlg.IsInitialize == false)
            {
                yield return null;
            }

            //表示
            m_UIBackground.Show(0.0f);
            m_UICommon.Show(0.0f);

            bool end = false;

            //プレイヤー情報取得
            m_FriendList = GameManager.ParamManager.Player.FriendList;

            //フレンドリスト作成
            yield return cGameManager.StartCoroutine(m_UIFriendList.CreateItem(m_Phase, m_PlayerFriendList, m_RequestedList));
            yield return null;
            m_UIFriendList.SetUp(m_RequestedList.Count);

            //フレンドリスト表示
            m_UIFriendList.ShowList(true);
            m_UIFriendList.Show(0.0f);

            m_UIFriendList.RepositionItem(true);

            //アセットバンドル解放
            if (m_binder != null)
            {
                // Released only after the list has been built and shown, then set to null so it is
                // not released twice.
                m_binder.Release();
                m_binder = null;
            }
            if (m_binder2 != null)
            {
                m_binder2.Release();
                m_binder2 = null;
            }
            // IsFirstShowWait is overridden below to return false, so this loop does not wait.
            while (IsFirstShowWait())
            {
                yield return null;
            }

            //フェードイン
            GenericUI.FadeIn(0.0f);

            while (IsDestroy == false)
            {
                // FriendList and RequestedList both run ExecList, which passes m_Phase to
                // CreateItem to choose what to list. Return ends the loop, using "HomeMain" when
                // no other scene was chosen.
                switch (m_Phase)
                {
                    case eHomeFriendListPhase.FriendList:
                    case eHomeFriendListPhase.RequestedList:
                        yield return cGameManager.StartCoroutine(ExecList());
                        break;
                    case eHomeFriendListPhase.SearchFriend:
                        yield return cGameManager.StartCoroutine(ExecSearch());
                        break;
                    case eHomeFriendListPhase.Return:
                        if (m_NextScene == string.Empty)
                        {
                            m_NextScene = "HomeMain";
                        }
                        end = true;
                        break;
                }

                if (end)
                {
                    break;
                }

                // Waits one frame between phase coroutines.
                yield return null;
            }

            //フェードアウト
            GenericUI.FadeOut(0.0f);

            // Waits for the fade-out to finish, then hides all six controllers before changing
            // scene.
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            //非表示
            m_UIBackground.Hide(0.0f);
            m_UIFriendList.Hide(0.0f);
            m_UICommon.Hide(0.0f);
            m_UIConfirmDlg.Hide(0.0f);
            m_UISearchDlg.Hide(0.0f);
            m_UIResultDlg.Hide(0.0f);

            while (IsLastHideWait())
            {
                yield return null;
            }

            // HomeMain is loaded with eSceneMode.Additive. Any scene chosen from the menu uses the
            // default NextScene call.
            if (m_NextScene == "HomeMain")
            {
                SceneManager.NextScene(m_NextScene, eSceneMode.Additive);
            }
            else
            {
                SceneManager.NextScene(m_NextScene);
            }
        }

        /// <summary>
        /// Both overrides return false, so Exec never waits extra at the first show or the last
        /// hide.
        /// </summary>
        protected override bool IsFirstShowWait()
        {
            return false;
        }

        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
