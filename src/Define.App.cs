/*
 * Declares only enumerations and two delegate types, with no logic: dialog outcomes, headline
 * kinds, phases of the home-screen modes, quest entry inputs and callers, sort keys, friend-list
 * dialog modes and catalog kinds. Where members carry explicit numbers, those numbers are what an
 * int cast yields, so renumbering or reordering members changes every such cast. Alias members
 * such as Fix = None share the value they name and add no new state.
 */
using System;
using UnityEngine;
using Samurai;

/**
 * @file   Define.App.cs
 * @brief  ゲーム用の定義集
 */

namespace Samurai
{
    namespace App
    {
        namespace Generic
        {
            // Yes/Noダイアログの選択結果、リザルトクラスへ返却する
            // （注）リザルトクラス順番に注意（定数を追加する場合は、全てのリザルトに対応させなくてはならない）
            public enum eYesNoDialogState
            {
                /// <summary>
                /// None is 0, so an uninitialised eYesNoDialogState field reads as None; Active,
                /// Yes and No follow as 1, 2 and 3.
                /// </summary>
                None = 0,
                Active,
                Yes,
                No,
            }

            /// <summary>
            /// Both delegates have the same bool signature but are distinct types: a method group
            /// converts to either, but an instance of one cannot be assigned to a variable of the
            /// other without wrapping it.
            /// </summary>
            public delegate void    dYesNoDialogSubmitProcess(bool yes);
            public delegate void    dCommonDialogSubmitProcess(bool flag);

            // パーツヘッドライン
            public enum eHeadline
            {
                /// <summary>
                /// The four headlines are numbered 0 to 3, so Max is 4, the number of real
                /// headlines before it.
                /// </summary>
                DataDownload    = 0,
                Home            = 1,
				FgGID			= 2,
				Mission			= 3,
                Max,
            }

            // パーツヘッドラインポジション
            public enum eLineMessagePosition
            {
                /// <summary>
                /// Top is 0 and therefore the default position.
                /// </summary>
                Top,
                Center,
            }
        }

        namespace Home
        {
            // しろくじショップ
            // 扉画面
            public enum eHomeMarketPhase
            {
                /// <summary>
                /// This enum and eHomeStorePhase have identical names and values (Top 0, Buy 1,
                /// Update 2, Return 3), but they are separate types, so passing one where the other
                /// is expected needs an explicit cast.
                /// </summary>
                Top,
                Buy,
                Update,
                Return
            }

            /// <summary>
            /// These values match eQuestCommonResult only up to Party = 4. After that they diverge:
            /// PrevStory is 5 here but 6 there, so a numeric cast from this enum turns PrevStory
            /// into Story.
            /// </summary>
            public enum eMultiPlayCommonResult
            {
                Continue= 0,
                Prev    = 1,
                Next    = 2,
                Exit    = 3,
                Party   = 4,
                PrevStory = 5,
                NextStory = 6,
                Kunoichi = 7,
            }

            // クエスト共通(ストーリー・キャラ・イベント)
            public enum eQuestCommonResult
            {
                Continue        = 0,
                Prev            = 1,
                Next            = 2,
                Exit            = 3,
                Party           = 4,
                Story           = 5,
                PrevStory       = 6,
                NextStory       = 7,
                /// <summary>
                /// SafeSceneChange and FriendSelect have no counterpart in eMultiPlayCommonResult,
                /// whose highest value is Kunoichi = 7.
                /// </summary>
                SafeSceneChange = 8,
                FriendSelect	= 9
            }
            
            // クエスト・エントリ・入力
            public enum eQuestEntryInput
            {
                /// <summary>
                /// The values run contiguously from 0 to 12, and None = 0 is also the default of an
                /// unset field.
                /// </summary>
                None                            = 0,                                    // ★処理しない
                PrevParty                       = 1,                                    // ★前のパーティに移動
                NextParty                       = 2,                                    // ★次のパーティに移動
                PartyDetail                     = 3,                                    // ★パーティ詳細ボタン
                PartyOrganization               = 4,                                    // ★パーティ編成ボタン（全員）
                ShowSamuraiDetailPopup          = 5,                                    // ★侍パーツ交換関連情報押下（パーツの交換はパーティ編成にて実行）
                PartyOrganizationOne            = 6,                                    // ★パーティ編成ボタン（１人）
                QuestDetail                     = 7,                                    // ★クエスト詳細
                Entry                           = 8,                                    // ★エントリ
                WaveEntry                       = 9,                                    // ★連続周回エントリ
                SkipTicket                      = 10,                                   // ★スキップチケット
                FriendSelect					= 11,									// ★フレンド助っ人選択
                /// <summary>
                /// Close is the highest value, 12, and has no explanatory comment of its own.
                /// </summary>
                Close                           = 12,
            }

            // クエスト・エントリ・呼出元
            public enum eQuestEntryCaller
            {
                /// <summary>
                /// None and QuestSelect both carry the quest-select comment, but they are different
                /// values (0 and 1). A default-initialised caller is therefore None and does not
                /// compare equal to QuestSelect.
                /// </summary>
                None                            = 0,                                    // クエストセレクトからの呼出
                QuestSelect                     = 1,                                    // クエストセレクトからの呼出
                UnitDetail                      = 2,                                    // 九曜詳細からの呼出
                UnitDetailRankup                = 3,                                    // 九曜詳細からの呼出     ランクアップ
                UnitDetailAccessory             = 4,                                    // 九曜詳細からの呼出     九曜パーツ交換
                UnitDetailEvolution             = 5,                                    // 九曜詳細からの呼出     進化
                SmithEvolution                  = 6,                                    // 剣研ぎからの呼出       進化
                SmithDrill                      = 7,                                    // 剣研ぎからの呼出       穴ほり
            }

            /// <summary>
            /// Top is 0 and the default; see eHomeMarketPhase for the parallel values.
            /// </summary>
            public enum eHomeStorePhase
            {
                Top,
                Buy,
                Update,
                Return
            }

            // メダルストア
            // 扉画面
            public enum eHomeMedalStorePhase
            {
                /// <summary>
                /// Top 0, Content 1 and Back 2, with Top as the default.
                /// </summary>
                Top,
                Content,
                Back
            }

            // 剣研ぎ
            // 画面状態
            public enum eHomeSmithPhase
            {
                /// <summary>
                /// The members are numbered implicitly from SmithTop = 0 to GotoQuest = 15, for
                /// example CompositeDemo = 6 and Return = 13. Inserting a member in the middle
                /// shifts every later value.
                /// </summary>
                SmithTop,                           // スミスTOP
                Invest,                             // 投資

                CompositeBaseSelect,                // 素体選択
                CompositeMaterialsSelect,           // 元婦選択
                CompositeBaseChange,                // 素体選択へ戻る
                CompositeConfirmation,              // 潰して強化確認
                CompositeDemo,                      // 潰して強化デモ

                EvolutionBaseSelect,                // 進化剣選択
                EvolutionStandBy,                   // 素材確認

                EvolutionBaseChange,                // 進化剣選択へ戻る

                EvolutionDemo,                      // 進化デモ

                DrillingStandby,                    // 穴掘り確認
                DrillingDemo,                       // 穴掘りデモ

                Return,                             // モード終了
                ReEntry,                            // モード再開始

                GotoQuest,                          // 剣研ぎを終了してクエストモードへ
            }

            // 剣研ぎ
            // 剣ステータス周りの状態
            public enum eHomeSmithWeaponStatusMode
            {
                /// <summary>
                /// CompositeBase is 0, so an unset mode reads as the composite base weapon.
                /// </summary>
                CompositeBase,                      // 潰して強化の素体剣
                EvolutionBase,                      // 進化の素体剣
                TemporaryEvolResult                 // 進化の仮進化結果
            }

            // 薬局
            // 画面状態
            public enum eHomePharmacyPhase
            {
                /// <summary>
                /// The values run Top = 0 through Return = 6, with Top as the default.
                /// </summary>
                Top,                                // 画面最上位
                Compose,                            // 調合
                MaterialInfo,                       // 材料詳細
                ItemInfo,                           // 特薬詳細
                Invest,                             // 投資
                ReEntry,                            // 再起動
                Return                              // 薬局終了
            }

            
            // 画面状態
            // 道場
            public enum eHomeTrainingPhase
            {
                /// <summary>
                /// The values run Top = 0 through Return = 9, in declaration order.
                /// </summary>
                Top,                                // 道場TOP
                Status,                             // 現在状況
                CharaSelect,                        // パーツ候補
                SelectConfirm,                      // パーツ選択確認
                CancelConfirm,                      // 解任確認
                SamuraiDetail,                      // パーツ詳細
                ReturnAnim,                         // 復帰アニメ
                Result,                             // 結果
                GetBonus,                           // ボーナス取得
                Return,                             // 道場終了
            }

            // 道場
            // 枠の状態
            public enum eHomeTrainingStatusMode
            {
                /// <summary>
                /// Empty is 0, so a default-initialised slot state reads as Empty rather than Lock.
                /// </summary>
                Empty,                              // 空き
                Contain,                            // 使用中
                Lock,                               // ロック
            }

            // 道場
            // パーツの整列の仕方
            public enum eTrainingSamuraiSort
            {
                /// <summary>
                /// None is 0 and Favo is 9, so Max is 10, the count of members before it (None
                /// included).
                /// </summary>
                None = 0,
                Element,
                Rare,
                Type,
                Level,
                Cost,
                Luck,
                Rank,
                Grade,
                Favo,
                Max,

                /// <summary>
                /// Fix is declared after Max but set explicitly to None, so it does not shift Max.
                /// Because two names share 0, a switch may hold only one of them as a case label,
                /// and ToString on 0 may return either name.
                /// </summary>
                Fix = None,
            }

            // 詳細画面の返却値
            public enum eDetailResult
            {
                /// <summary>
                /// None 0, ChangeSamuraiPrev 1 and ChangeSamuraiNext 2; the default is None.
                /// </summary>
                None = 0,
                ChangeSamuraiPrev,
                ChangeSamuraiNext,
            }

			// 簿冊入力
			public enum eFriendListMode
			{
				/// <summary>
				/// FriendList 0, Requested 1 and Search 2. These line up by position with the first
				/// three members of eHomeFriendListPhase, but the two are distinct types.
				/// </summary>
				FriendList,							// 簿冊一覧
				Requested,							// 助を請われり
				Search,								// 探索
			}

			// 簿冊モード返却ステータス
			public enum eHomeFriendListPhase
			{
				/// <summary>
				/// Return is 3, the only member with no counterpart in eFriendListMode.
				/// </summary>
				FriendList,							// 簿冊一覧
				RequestedList,						// 助を請われり一覧
				SearchFriend,						// 探索
				Return,								// 返却
			}

			// 簿冊　確認ダイアログモード
			public enum eHomeFriendListConfirmDlgMode
			{
				/// <summary>
				/// The confirm modes are 0 to 3 (Remove, Agree, Reject, Request).
				/// </summary>
				RemoveConfirm,						// 排除確認ダイアログモード
				AgreeConfirm,						// 聞き入れ確認ダイアログモード
				RejectConfirm,						// 拒否確認ダイアログモード
				RequestConfirm,						// 助を請う確認ダイアログ
			}

			// 簿冊　結果ダイアログモード
			public enum eHomeFriendListResultDlgMode
			{
				/// <summary>
				/// The positions do not match eHomeFriendListConfirmDlgMode: AgreeFailed sits at 2,
				/// so RejectResult is 3 while RejectConfirm is 2. Mapping a confirm mode to its
				/// result mode by numeric cast gives the wrong member.
				/// </summary>
				RemoveResult,						// 排除結果ダイアログモード
				AgreeResult,						// 聞き入れ結果ダイアログモード
				AgreeFailed,						// 聞き入れ結果（条件を満たしていない・定員オーバー〜）ダイアログモード
				RejectResult,						// 拒否結果ダイアログモード
				NotFound,							// 未発見結果ダイアログモード
				RequestResult,						// 助を請う結果ダイアログ
			}

            // カタログメニュー入力
            public enum eCatalogMenuMode
            {
                /// <summary>
                /// The values run None = 0 through Exit = 16, for example Scenario = 2 and FirstDL
                /// = 8.
                /// </summary>
                None,
                Top,
                Scenario,
                Samurai,
                Weapon,
                KunoichiWeapon,
                Item,
                Enemy,
                FirstDL,
                StoryQuest,
                CharaQuest,
                EventQuest,
                StoryQuestPart,
                CharaQuestSub,
                EventQuestStage,
                StoryQuestStage,
                Exit,
            }

			// コレクションカタログ　フォルダ指定
			public enum eEventFolder
			{
				/// <summary>
				/// None is 0 and Max is 6, one past Event = 5.
				/// </summary>
				None = 0,
				Top,
				Kunoichi,
				Key,
				KeyItem,
				Event,
				Max,
			};

            // XRayボタンの状態
            public enum eFragBtnState
            {
                /// <summary>
                /// Default is 0 and therefore the initial state.
                /// </summary>
                Default,
                Add,
                AddForce,
            }

            namespace Catalog
            {
                // カタログの種類
                public enum eCatalogType
                {
                    /// <summary>
                    /// The names overlap with eCatalogMenuMode but the numbers differ, for example
                    /// Scenario is 1 here and 2 there, and FirstDL is 10 here and 8 there.
                    /// Converting between the two must go by name or switch, not by cast.
                    /// </summary>
                    None = 0,
                    Scenario,
                    Samurai,
                    Weapon,
                    KunoichiWeapon,
                    Item,
                    Enemy,
                    StoryQuest,
                    CharaQuest,
                    EventQuest,
                    FirstDL,
                }
            }
        }

        namespace UICommon
        {
            // 共通ステータスのパラメータ種類
            internal enum eCommonStatusParamType
            {
                /// <summary>
                /// This enum is internal, so only code in the same assembly can name it; Default is
                /// 0.
                /// </summary>
                Default,
                Cost,
                Critical,
                SamuraiLuck,
                Additive,
            }
        }
    }
}
