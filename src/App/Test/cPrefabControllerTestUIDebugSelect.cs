/*
 * Shows a debug list from which the player picks one of their samurai, one of their weapons, or a
 * PvP opponent, depending on the Mode passed to Create. Create stores the mode. In PvP mode it
 * also runs two server requests, the second of which fills m_PvpParam. It then loads and
 * instantiates the prefab. Awake clones the "Item" template once per entry into the grid, and
 * Update polls button releases every frame to record a choice. Execute shows the list and waits
 * until m_Result leaves its uint.MaxValue sentinel; callers then read Serial. In PvP mode, the
 * battle-start button runs BattleStart, which resolves an opponent, saves PvP data and changes
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Pvp;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.App.PVP;
using Samurai.App.Battle;

namespace Samurai.App.Test
{

    public class cPrefabControllerTestUIDebugSelect : aPrefabController
    {
        private cMbUIControlButton m_CancelButton;          // キャンセルボタン
        /// <summary>
        /// Indexed in step with m_Serial. In samurai and weapon modes only slots below m_ItemCount
        /// are filled.
        /// </summary>
        private cMbUIControlButton[] m_ItemButton;          // アイテム
        private cMbUIControlButton m_StartBattleButton;     // 戦闘開始ボタン

        private UILabel m_PlayerIDBox;                      // プレイヤーIDテキストボックス
        private UILabel m_PlayerNowName;                      // プレイヤーネームテキストボックス

        /// <summary>
        /// Holds the serial of the samurai or weapon shown at the same index in m_ItemButton. It is
        /// not filled in PvP mode.
        /// </summary>
        private uint[] m_Serial;                            // シリアルナンバー
        /// <summary>
        /// Number of items actually added. It can be smaller than the array length when samurai are
        /// skipped.
        /// </summary>
        private int m_ItemCount;                            // 生成数
        private cPlayer m_Player;                           // プレイヤーデータ
        private GameObject m_ItemObject;                    // アイテムオブジェクト
        private UIScrollView m_View;

        private UIGrid m_Grid;
        /// <summary>
        /// Stays uint.MaxValue while Execute waits. It becomes 0 on cancel, or the picked serial
        /// otherwise.
        /// </summary>
        private uint m_Result;

        /// <summary>
        /// 対象者戦闘用
        /// </summary>
        private cPvpPlayerListParam m_PvpParamTarget;
        /// <summary>
        /// Filled by GetPvpHistoryList. Its order matches the PvP item buttons, so a button index
        /// maps directly to an opponent.
        /// </summary>
        private List<cPvpPlayerListParam> m_PvpParam = new List<cPvpPlayerListParam>();

        private Mode m_Mode;

        // 戦闘開始が押された
        private bool m_IsBattleStart;

        public enum Mode
        {
            SamuraiSelect, // 使用するサムライの選択
            WeaponSelect,    // 使用する武器の選択
            PvpOpponentSelect,    // PVPの対象選択

        };

        // コンストラクタ
        public cPrefabControllerTestUIDebugSelect(aSceneController parentScene) : base(parentScene)
        {
            m_Player = GameManager.ParamManager.Player;
        }

        public IEnumerator Create(Mode mode)
        {
            // Awake branches on m_Mode, so it is assigned before any request or prefab
            // instantiation.
            m_Mode = mode;

            // PvP対戦者選択の場合
            if (mode == Mode.PvpOpponentSelect)
            {
                // 対戦相手のパラメータを取得する
                yield return cGameManager.StartCoroutine(GetPvpVSList());
                yield return null;
                // 最近偶の対戦履歴を取る
                yield return cGameManager.StartCoroutine(GetPvpHistoryList());
            }

            cAssetBundle ab = ResourceManager.Load("UI/Test/UIDebugSelect");
            while (ab.IsLoading) yield return null;
            ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);
        }

        public override void Awake()
        {
            m_View = SearchObjectFromName("Category").GetComponent<UIScrollView>();
            m_Grid = SearchObjectFromName("Grid").GetComponent<UIGrid>();

            m_ItemObject = SearchObjectFromName("Item");

            m_CancelButton = m_ItemObject.GetComponent<cMbUIControlButton>();
            m_StartBattleButton = SearchObjectFromName("BattleStart").GetComponent<cMbUIControlButton>();
            // Only PvP mode shows the ID and name labels and the battle-start button. Other modes
            // never assign m_PlayerIDBox or m_PlayerNowName.
            if(m_Mode == Mode.PvpOpponentSelect)
            {
                SearchObjectFromName("PlayerID").SetSafeActive(true);
                SearchObjectFromName("NowName").SetSafeActive(true);
                m_PlayerIDBox = SearchObjectFromName("PlayerID/Number").GetComponent<UILabel>();
                m_PlayerNowName = SearchObjectFromName("NowName/Label").GetComponent<UILabel>();
                m_StartBattleButton.gameObject.SetSafeActive(true);
            }
            else
            {
                SearchObjectFromName("PlayerID").SetSafeActive(false);
                SearchObjectFromName("NowName").SetSafeActive(false);
                m_StartBattleButton.gameObject.SetSafeActive(false);
            }


            // An unhandled mode keeps count at 0, which gives empty arrays and no items.
            int count = 0;

            switch (m_Mode)
            {
                case Mode.SamuraiSelect:
                    count = m_Player.SamuraiList.Count;    // サムライの数
                    break;
                case Mode.WeaponSelect:
                    count = m_Player.WeaponList.Count;     // 武器の数
                    break;
                case Mode.PvpOpponentSelect:
                    count = m_PvpParam.Count;
                    break;
                default:
                    break;
            }

            // The arrays are sized for every entry, even though SamuraiSelect may skip some.
            m_ItemButton = new cMbUIControlButton[count];
            m_Serial = new uint[count];

            m_ItemCount = 0;

            for (int i = 0; i < count; i++)
            {
                if (m_Mode == Mode.SamuraiSelect)
                {
                    cSamurai samurai = m_Player.getSamurai(i);

                    // A skipped samurai does not advance m_ItemCount, so the items stay packed.
                    // For example, with 5 samurai where the second has a feed type, 4 items land
                    // at 0–3, and m_Serial[1] holds the third samurai's serial.
                    if (samurai.Data.FeedType != eFeedType.None)
                        continue;

                    // The label is name, colon, numeric ID; for example, ID 12 appends ":12".
                    AddItem(m_ItemCount, samurai.Name + ":" + (int)(samurai.ID));
                    m_Serial[m_ItemCount] = samurai.Serial;
                }
                else if (m_Mode == Mode.WeaponSelect)
                {
                    cWeapon weapon = m_Player.getWeapon(i);
                    AddItem(m_ItemCount, weapon.Data.Name + ":" + (int)(weapon.ID));
                    m_Serial[m_ItemCount] = weapon.Serial;
                }
                else if (m_Mode == Mode.PvpOpponentSelect)
                {
                    // PvP entries are never skipped, so i equals m_ItemCount here, and no serial
                    // is stored.
                    AddItem(i, m_PvpParam[i].Name);
                }

                m_ItemCount++;
            }
            

            ShowInit();
        }

        // 対戦リストに項目を追加する
        private void AddItem(int index, string text)
        {
            // Each item is a copy of the template object found in Awake, parented under the grid.
            GameObject o = (GameObject)GameObject.Instantiate(m_ItemObject, Vector3.zero, Quaternion.identity);

            m_Grid.AddChild(o.transform);
            // Scale is reset to one after reparenting under the grid.
            o.transform.localScale = Vector3.one;

            UIDragScrollView drag = o.GetComponent<UIDragScrollView>();
            // Pointing the item's drag component at the list's scroll view lets dragging on an
            // item scroll the list.
            drag.scrollView = m_View;

            UILabel l = o.GetComponentInChildren<UILabel>();
            l.text = text;

            // Stores the copy's button at index, so Update can map a released button back to its
            // entry.
            m_ItemButton[index] = o.GetComponent<cMbUIControlButton>();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            // Input is ignored until initialization finishes and while an animation is playing.
            if (!IsInitialize) return;
            if (IsPlaying) return;

            // 戦闘が始まっていたら終了する
            if(m_IsBattleStart == true)
            {
                // Once BattleStart is running, all input is ignored; BattleStart clears the flag
                // only when it fails.
                return;
            }

            // Cancel is checked first and wins over any other button released in the same frame.
            if (m_CancelButton.State == eBtnState.Release)
            {
                m_Result = 0;
            }
            else if(m_Mode == Mode.PvpOpponentSelect)
            {
                // The flag is set before the coroutine starts, so later frames return early
                // instead of launching a second battle.
                if(m_StartBattleButton.State == eBtnState.Release)
                {
                    m_IsBattleStart = true;
                    cGameManager.StartCoroutine(BattleStart());
                }
                else
                {                   
                    // Takes the first item button in the released state; its index equals the
                    // opponent's index in m_PvpParam.
                    int index = m_ItemButton.FindIndex(x => x.State == eBtnState.Release);
                    if (index < 0)
                    {
                        return;
                    }

                    // 対戦者データ取得
                    m_PvpParamTarget = m_PvpParam[index];
                    // With a target now set, BattleStart skips the ID lookup and uses this
                    // opponent directly.
                    m_PlayerIDBox.text = m_PvpParamTarget.ID;
                    m_PlayerNowName.text = m_PvpParamTarget.Name;
                }
            }
            else 
            {
                // Only filled slots are scanned. If several items are released in one frame, the
                // last one wins.
                for (int i = 0; i < m_ItemCount; i++)
                {
                    if (m_ItemButton[i].State == eBtnState.Release)
                    {
                        m_Result = m_Serial[i];
                    }
                }
            }
        }

        public IEnumerator Execute()
        {
            while (!IsInitialize) yield return null;

            Show();
            m_Grid.Reposition();

            // uint.MaxValue marks "no choice yet". In PvP mode only cancel sets m_Result, so
            // Execute ends there only on cancel.
            m_Result = uint.MaxValue;
            while (m_Result == uint.MaxValue) yield return null;

            Hide();
        }

        /// <summary>
        /// Returns 0 after cancel, otherwise the chosen samurai or weapon serial.
        /// </summary>
        public uint Serial
        {
            get { return m_Result; }
        }


        // 対戦リストの情報を取得する API
        private IEnumerator GetPvpVSList()
        {
            cApiPvpGetParameterRequest api = new cApiPvpGetParameterRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api, false);
            // Polls once per frame until the request completes.
            while (!req.isDone)
            {
                yield return null;
            }

            cApiPvpGetParameterResponse res = (cApiPvpGetParameterResponse)req.getResponseData();
            eApiResponseCode resCode = (eApiResponseCode)res.code;
            if (resCode == eApiResponseCode.OK)
            {
            }
        }

        private IEnumerator GetPvpHistoryList()
        {
            cApiDebugPvpHistoryGetRequest api = new cApiDebugPvpHistoryGetRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api, false);
            while (!req.isDone)
            {
                yield return null;
            }

            cApiDebugPvpHistoryGetResponse res = (cApiDebugPvpHistoryGetResponse)req.getResponseData();
            eApiResponseCode resCode = (eApiResponseCode)res.code;
            if (resCode == eApiResponseCode.OK)
            {
                // Appends the opponents to the list. Any non-OK code leaves m_PvpParam unchanged,
                // which gives an empty PvP list on a first call.
                m_PvpParam.AddRange(res.OpponentPlayers);
            }
        }

        // 対戦情報を取るAPI
        private IEnumerator GetPvpSelect(uint id)
        {
            cApiDebugPvpSelectRequestRequest api = new cApiDebugPvpSelectRequestRequest();
            api.player_id = id;
            cNetworkRequest req = cNetworkManager.GetInstance().request(api, false);
            while (!req.isDone)
            {
                yield return null;
            }

            // Waits a further second after completion before reading the response.
            yield return new WaitForSeconds(1.0f);

            cApiDebugPvpSelectRequestResponse res = (cApiDebugPvpSelectRequestResponse)req.getResponseData();
            eApiResponseCode resCode = (eApiResponseCode)res.code;
            if (resCode == eApiResponseCode.OK)
            {
                // A non-OK code clears the target, which BattleStart treats as failure.
                m_PvpParamTarget = res.OpponentPlayer;
            }
            else
            {
                // 通信APIエラー
                m_PvpParamTarget = null;
            }
        }

        /// <summary>
        /// バトル開始！！！
        /// </summary>
        /// <returns></returns>
        private IEnumerator BattleStart()
        {
            // No opponent picked from the list, so the typed text in the ID label is parsed as a
            // numeric player ID and looked up on the server.
            if (m_PvpParamTarget == null)
            {
                uint shortId = 0;
                // A non-numeric ID logs a warning and aborts; m_IsBattleStart is cleared, so the
                // screen takes input again.
                if(uint.TryParse(m_PlayerIDBox.text, out shortId) == false)
                {
                    Debug.LogWarning("bad request!!cant convert string : " + m_PlayerIDBox.text);
                    m_IsBattleStart = false;
                    yield break;
                }
                yield return cGameManager.StartCoroutine(GetPvpSelect(shortId));
            }

            // Clearing the flag on a failed lookup lets Update take input again.
            if (m_PvpParamTarget == null)
            {
                m_IsBattleStart = false;
                yield break;
            }



            SoundManager.PlaySE("se1058");

            
            // The deck number and a fresh generic info object are saved before leaving the scene,
            // for the battle scene to use.
            GameManager.ParamManager.PvPData.SavePvPDeckNo();

            // ステージ情報の保存
            cPvPGenericInfo apiInfo = new cPvPGenericInfo();
            apiInfo.SaveResultData();
            cGameManager.GetInstance().ParamManager.PvPData.ApiInfo = apiInfo;

            // シーン遷移
            string NextScene = "BattleMain?Mode=PVP_STANDARD";
            // m_IsBattleStart stays true here, so this screen ignores input during the transition.
            SceneManager.NextScene(NextScene);
            yield break;
        }

        /// <summary>
        /// 戦闘計算
        /// </summary>
        /// <returns></returns>
        private cPvpDstInfo BattleCalc()
        {
            // Fills the PvP source info with the player's attack deck and the current target's
            // samurai, then runs the PvP calculation and returns its result.
            cPvPData pvp_data = GameManager.ParamManager.PvPData;
            cDeck AttckDeck = GameManager.ParamManager.Player.PvPAttackDeck;


            cPvpSrcInfo result = pvp_data.SrcInfo;

            cPvpPlayerListParam info = m_PvpParamTarget;
            // Builds one rival per samurai entry of the target.
            cSamurai[] rival_array = Enumerable.Range(0, info.Samurai.Length).Select(i =>
            {
                // サムライのパラメータ作成
                Samurai.Network.cSamuraiParam param = info.Samurai[i];
                cSamurai samurai = new cSamurai(param);

                // 武器
                foreach (cWeaponParam weapon_param in info.Weapon)
                {
                    // Attaches the first weapon whose serial matches the samurai's weapon field.
                    // With no match, the samurai has no weapon set here.
                    if (param.Weapon == weapon_param.Serial)
                    {
                        samurai.setWeapon(new cWeapon(weapon_param));
                        break;
                    }
                }
                return samurai;
            }).ToArray();

            //		 自分 
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i) result.setSamurai(i, AttckDeck.getSamurai(i));
            //		 相手 
            for (int i = 0; i < rival_array.Length; ++i) result.setRival(i, rival_array[i]);
            // Clears the rival slots after the last rival up to slot 3; for example, 3 rivals fill
            // slots 0–2 and null slot 3.
            for (int i = rival_array.Length; i < 4; ++i) result.setRival(i, null);

            pvp_data.SrcInfo = result;

            // CalcInit runs before Calc, and the outcome is read back from DstInfo.
            cBattleCalcPvp.CalcInit();
            cBattleCalcPvp.Calc(pvp_data);

            return pvp_data.DstInfo;
        }
    }
}
