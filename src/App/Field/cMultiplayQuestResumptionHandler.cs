/*
 * Reconnects to, or leaves, a multiplayer quest when quest resumption runs. Process takes host,
 * port, room and IDs from the parameter manager and, when a quest is ongoing, replaces the IDs
 * with those from the local save data. It then resolves a gateway and authenticates through the
 * shared cMultiplayFieldController. Without cancel it keeps the first logins and enemies from
 * authentication and requests the chat list; with cancel it finishes the multiplay session after
 * authenticating.
 */
using UnityEngine;
using System.Collections;


using Samurai.Network;
using System;


namespace Samurai.App.Field {

	public class cMultiplayQuestResumptionHandler : cQuestResumptionHandler
    {
		private cMultiplayFieldController m_Multiplay = null;
		private global::Field.FieldRpc.MultiplayFieldPlayerLogin[] m_firstLogins;
		private global::Field.FieldRpc.MultiplayFieldEnemyUnit[] m_firstEnemies;
		
		private iMultiplayFieldControlListener m_fieldListener;
		
		public cMultiplayQuestResumptionHandler()
		{
			// Reuses the existing controller instance, or creates one if none exists.
			m_Multiplay = cMultiplayFieldController.GetInstance();
			if (m_Multiplay == null) {
				m_Multiplay = cMultiplayFieldController.Generate();
			}

		}
		
		
		public cMultiplayFieldController multiplay{ get { return m_Multiplay; } }
		public global::Field.FieldRpc.MultiplayFieldPlayerLogin[] firstLogins{ get { return m_firstLogins; } }
		public global::Field.FieldRpc.MultiplayFieldEnemyUnit[] firstEnemies{ get { return m_firstEnemies; } }

		public iMultiplayFieldControlListener fieldListener{ set { m_fieldListener = value; } get { return m_fieldListener; } }

		public override IEnumerator Process(bool cancel, Action<bool> breakCallback)
		{

			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			
			string host = pm.MultiplayFieldData.host;
			int port = pm.MultiplayFieldData.port;
			int room = (int)pm.MultiplayFieldData.room;
			int multiplayQuestID = pm.MultiplayFieldData.ID;
			uint questUniqueID = pm.FieldData.QuestUniqueID;
			
			// A missing local save ends resumption through breakCallback; a failed multiplay data
			// load shows the broken-quest dialog and aborts.
			if( IsOngoing )
			{
				cFieldLocalSaveData localSaveData = m_Data.LoadLocalStrage(true, false);
				
				if( localSaveData != null )
				{
						multiplayQuestID = localSaveData.multiplayQuestID;
						questUniqueID = localSaveData.questUniqueID;
				}
				else
				{
					cFieldData.DeleteLocalStrage( true );
					breakCallback(true);
					yield break;
				}
				
				if (!m_Data.LoadMultiplayData())
				{
					yield return cGameManager.StartCoroutine(QuestBrokenDialog());
					cGameManager.Abort();
					yield break;
				}
				// Read again after LoadMultiplayData so the connection uses the values the
				// parameter manager holds after that load.
				host = pm.MultiplayFieldData.host;
				port = pm.MultiplayFieldData.port;
			}
			else
			{
				// A quest that is not ongoing leaves no local save behind.
				cFieldData.DeleteLocalStrage( true );
			}
			string json = pm.MultiplayFieldData.MultiplayPlayerData;
			string playerId = pm.MultiplayFieldData.PlayerId;

			if(cancel)
			{
				// When cancelling, every retry request is answered false at once.
				m_Multiplay.OnRetry = delegate(Action<bool> callback){
					callback(false);
				};
			}

			cMultiplayGatewayInfo gateway = new cMultiplayGatewayInfo(host, port);
			yield return cGameManager.StartCoroutine( gateway.Get( cGameManager.GetInstance(), !cancel ) );
			
			// Exhausted retries clear the save and report a break, but execution continues to the
			// client check below.
			if (gateway.Retryout) {
				cFieldData.DeleteLocalStrage( true );
				breakCallback(true);
			}
			
			if (gateway.Client == null) {
				m_Multiplay.finish();
				yield break;
			}

			HostEndpoint hostEnd = gateway.Client.Field( pm.MultiplayFieldData.Data.QuestID, room);
			m_Multiplay.exitMulti = cancel;
			// The initial logins and enemies are kept only when authentication returned a result
			// and the call is not a cancel.
			yield return cGameManager.StartCoroutine(m_Multiplay.auth (hostEnd.Host, hostEnd.Port, playerId, multiplayQuestID, questUniqueID, json, m_fieldListener, delegate(RpcClient.Define.MultiplayAuthResult result){
				if (result != null && !cancel) {
					m_firstLogins = m_Multiplay.LastLogins;
					m_firstEnemies = m_Multiplay.LastField.Enemys;
				}
			}));

			// During maintenance the handler returns without finishing the session or requesting
			// chat.
			if( m_Multiplay.maintenance ) {
				yield break;
			}

			if (cancel) 
			{
				m_Multiplay.finish ();
			}


			if (!cancel) {
				m_Multiplay.RequestChatList (0L);
			}
		}


		
		
	}
}
