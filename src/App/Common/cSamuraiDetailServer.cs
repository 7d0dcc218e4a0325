/*
 * Runs one server request at a time for a samurai (team change, weapon equip, equip-item creation,
 * equip-item set, grade-up) from a long-running coroutine. Each connectionOrder_ method stores its
 * arguments in shared fields, increments m_OrderNo and sets m_Process. Process checks m_Process
 * once per loop pass, calls the matching cGameServer coroutine and reads server.ResponseCode. It
 * then hands that code to finishedConnection, which runs the optional sync delegate and the
 * caller's callback. There is only one slot, so an order placed before the loop picks it up
 * replaces the earlier one. The caller must start Process, which runs until the scene controller
 * is destroyed or Stop is called.
 */
using UnityEngine;
using Network = Samurai.Network;
using System.Collections;

namespace Samurai.App.Common
{
    /**
     * サムライ詳細サーバー
     */
    public class cSamuraiDetailServer
    {
        /// <summary>
        /// Receives the server's response code once the request and any sync step have finished; it
        /// is called whatever the code is.
        /// </summary>
        public delegate void dNetworkProcessCallback(Network.eApiResponseCode responseCode);
        /// <summary>
        /// Started as a coroutine with m_Samurai after every request except TeamChange, before the
        /// finished callback runs.
        /// </summary>
        public delegate IEnumerator dSyncSamurai(cSamurai sam);

        /// <summary>
        /// Null means no sync step runs.
        /// </summary>
        private dSyncSamurai m_SyncSamuraiParam = null;
		private eProcess m_Process = eProcess.Idle;
		private bool m_Stop = false;
		private dNetworkProcessCallback m_finishedCallback;
		private cSamurai m_Samurai;
        private cSamurai m_SamuraiOld;
        private cWeapon m_Weapon;
        private eEquipItem m_EquipItemID;
        /// <summary>
        /// The order fields are read only by the case of the order that set them.
        /// </summary>
        private cItem m_consumeEquipItem;
        private int m_equipItemSlot;
        private int m_Team;
        /// <summary>
        /// m_OrderNo counts placed orders, and m_StartedOrderNo holds its value when a loop pass
        /// began. If order 3 is running and connectionOrder_Gradeup raises the count to 4,
        /// finishedConnection sees 4 != 3 and leaves m_Process as Gradeup, so the next pass runs
        /// it.
        /// </summary>
        private int m_OrderNo = 0;
        private int m_StartedOrderNo = 0;

        /// <summary>
        /// With the default null, no sync step runs after any request.
        /// </summary>
        public cSamuraiDetailServer(dSyncSamurai syncsamurai = null)
        {
            if (syncsamurai != null)
            {
                m_SyncSamuraiParam = syncsamurai;
            }
        }

        public void connectionOrder_TeamChange(cSamurai samurai, int team, dNetworkProcessCallback finishedCallback)
        {
            m_Samurai = samurai;
            m_Team = team;
            m_finishedCallback = finishedCallback;
            m_OrderNo++;
            m_Process = eProcess.TeamChange;
        }

        /// <summary>
        /// When samuraiold is given, its weapon is first cleared with a null equipWeapon call, and
        /// only then is the weapon equipped on samurai.
        /// </summary>
        public void connectionOrder_WeaponEquip(cSamurai samurai, cWeapon weapon, dNetworkProcessCallback finishedCallback, cSamurai samuraiold = null)
		{
            m_SamuraiOld = samuraiold;
			m_Samurai = samurai;
            m_Weapon = weapon;
			m_finishedCallback = finishedCallback;
			m_OrderNo++;
			m_Process = eProcess.WeaponEquip;
		}

        public void connectionOrder_CreateEquipItem(cSamurai samurai, eEquipItem itemID, dNetworkProcessCallback finishedCallback)
        {
            m_Samurai = samurai;
            m_EquipItemID = itemID;
            m_finishedCallback = finishedCallback;
            m_OrderNo++;
            m_Process = eProcess.CreateEquipItem;
        }

        public void connectionOrder_EquipItemSet(cSamurai samurai, cItem consumeEquipItem, int equipItemSlot, dNetworkProcessCallback finishedCallback)
        {
            m_Samurai = samurai;
            m_consumeEquipItem = consumeEquipItem;
            m_equipItemSlot = equipItemSlot;
            m_finishedCallback = finishedCallback;
            m_OrderNo++;
            m_Process = eProcess.EquipItemSet;
        }

        public void connectionOrder_Gradeup(cSamurai samurai, dNetworkProcessCallback finishedCallback)
        {
            m_Samurai = samurai;
            m_finishedCallback = finishedCallback;
            m_OrderNo++;
            m_Process = eProcess.Gradeup;
        }

        /// <summary>
        /// Stays true from the time an order is placed until finishedConnection resets to Idle,
        /// which happens after the callback has run.
        /// </summary>
        public bool IsProcessing
		{
			get{ return m_Process != eProcess.Idle; }
		}

		/// <summary>
		/// Ends the loop only when the while condition is next checked, so a request that is
		/// already running finishes and calls its callback first.
		/// </summary>
		public void Stop()
		{
			m_Stop = true;
		}

		/// <summary>
		/// Runs the optional sync first, then the callback, and only then returns to Idle
		/// unless a new order was placed in the meantime.
		/// IsProcessing therefore stays true until the caller has seen the result.
		/// </summary>
		private IEnumerator finishedConnection(Network.eApiResponseCode responseCode, bool sync = true)
		{
            // Skipped when sync is false (TeamChange) or when no sync delegate was supplied.
            if (sync && m_SyncSamuraiParam != null)
            {
                yield return cGameManager.StartCoroutine(m_SyncSamuraiParam(m_Samurai));
            }

            if (m_finishedCallback != null)
			{
				m_finishedCallback(responseCode);
			}

            if (m_OrderNo == m_StartedOrderNo)
            {
                m_Process = eProcess.Idle;
            }
		}

		public IEnumerator Process(aSceneController sceneController)
		{
			// The server object is fetched once, and every request in this loop uses it.
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;

			while (!sceneController.IsDestroy && !m_Stop)
			{
				// Records which order this pass serves, before the switch reads m_Process.
				m_StartedOrderNo = m_OrderNo;
				switch (m_Process)
				{
					// 何もない
					case eProcess.Idle:
						{
							// While Idle, the loop waits one frame and then checks m_Process
							// again.
							yield return null;
                        }
						break;

                    case eProcess.TeamChange:
                        {
                            yield return cGameManager.StartCoroutine(server.changeSamuraiTeam(m_Samurai, m_Team));

                            // 後へのレスポンス返し.
                            Network.eApiResponseCode responseCode = server.ResponseCode;
                            // TeamChange passes false, so no sync step runs after a team change.
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, false));
                        }
                        break;

                    case eProcess.CreateEquipItem:
                        {
                            // Only the item ID is sent, but the sync step after it still receives
                            // m_Samurai as the most recent order left it.
                            yield return cGameManager.StartCoroutine(server.createEquipItem(m_EquipItemID));

                            // 後へのレスポンス返し.
                            Network.eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));
                        }
                        break;

                    case eProcess.WeaponEquip:
						{
                            // Only the response code of the second equipWeapon call is read below.
                            if (m_SamuraiOld != null)
                            {
                                yield return cGameManager.StartCoroutine(server.equipWeapon(m_SamuraiOld, null));
                            }

							yield return cGameManager.StartCoroutine(server.equipWeapon(m_Samurai, m_Weapon));

                            // 後へのレスポンス返し.
                            Network.eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));
                        }
                        break;

                    case eProcess.EquipItemSet:
                        {
                            yield return cGameManager.StartCoroutine(server.setSamuraiEquipItem(m_Samurai, m_consumeEquipItem, m_equipItemSlot));

                            // 後へのレスポンス返し.
                            Network.eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));
                        }
                        break;

                    case eProcess.Gradeup:
                        {
                            yield return cGameManager.StartCoroutine(server.gradeupSamurai(m_Samurai));

                            // 後へのレスポンス返し.
                            Network.eApiResponseCode responseCode = server.ResponseCode;
                            yield return cGameManager.StartCoroutine(finishedConnection(responseCode, true));
                        }
                        break;
                }
			}
		}

        /// <summary>
        /// Idle (0) is the resting state; every other value selects one case in Process.
        /// </summary>
        private enum eProcess
        {
            Idle = 0,
            WeaponEquip = 1,
            TeamChange = 2,
            CreateEquipItem = 3,
            EquipItemSet = 4,
            Gradeup = 5,
        }
	}
}
