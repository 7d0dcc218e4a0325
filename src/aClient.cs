/*
 * Declares network enumerations (server kinds, web-view pages, HTTP method and header type, API
 * response codes) and a multiplay client listener interface, with no logic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai
{
    namespace Network
    {
        // サーバータイプ（アプリが通信を行う際に必要。必要に応じて変更する）
        public enum eServerType
        {
            Auth,
            Game,
            CDN,
            Banner,
            Chat,
            Multiplay,
        }

        // Webview URL.
        public enum eWebViewURL
        {
            Information,
            Help,
            Terms,
            Support,
            Ranking,
            FundsLow,
            BusinessLow,
            CopyRight,
        }

        // メソッドタイプ（アプリが通信を行う際に必要。必要に応じて変更する）
        public enum eHttpMethod
        {
            Get,
            Post,
        }

        // ヘッダータイプ（アプリが通信を行う際に必要。必要に応じて変更する）
        public enum eHttpHeaderType
        {
            Game,
            Auth,
            Get,
        }

        // レスポンスコード
        public enum eApiResponseCode
        {
            /// <summary>
            /// OK is 0 and the other codes run from 1 to CampaignApIsGone = 16.
            /// </summary>
            OK,
            FriendRequestNoCapacity,
            FriendRequestNoMyCapacity,
            FriendNoCapacity,
            FriendNoMyCapacity,
            SpaNoFreeTime,
            FriendAlreadyFriend,
            WeaponRepairFail,
            SamuraiPartsNotReached,
            QuestKunoichiLifeFew,
            SpaAlreadyWashed,
            FriendAlreadyRemoved,
            CampaignSuccessIsGone,
            CampaignDiscountIsGone,
            PvPOpponentNoBattle,
            QuestApFew,
            CampaignApIsGone,

            /// <summary>
            /// Success, SUCCESS and _BLANK all equal OK (0), so any of them compares equal to a
            /// success code.
            /// </summary>
            Success = OK,
            SUCCESS = OK,
            _BLANK = OK,
        }

        public interface iMultiplayClientListener
        {
            /// <summary>
            /// These are plain interface methods and run only when a caller invokes them. If
            /// ApplicationPause is written as an iterator, its body runs only as the returned
            /// enumerator is iterated, for example as a coroutine.
            /// </summary>
            void	            Update();
            IEnumerator         ApplicationPause(bool pauseStatus);
            void                ApplicationQuit();
        }
    }
}
