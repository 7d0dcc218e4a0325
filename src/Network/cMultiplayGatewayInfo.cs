/*
 * Connects to a gateway server inside a coroutine and keeps retrying until it succeeds or the
 * player declines. Get steps each connect attempt and keeps the client on success. On failure it
 * either shows a retry/return dialog or, with dialogs off, gives up at once by setting Retryout.
 */
using System;
using UnityEngine;
using System.Collections;
using Samurai.App;

namespace Samurai.Network {

	public class cMultiplayGatewayInfo {

		public bool Retryout;
		public GatewayClient Client;
		private readonly string host;
		private readonly int port;

		public cMultiplayGatewayInfo(string host, int port) {
			this.host = host;
			this.port = port;
		}

		public IEnumerator Get(cGameManager gm, bool showDialog = true) {
			Retryout = false;

			GatewayClient client = new GatewayClient(host, port);
			while (true) {
				IEnumerator con = client.Connect(5000);
				while (con.MoveNext()) {
					yield return con.Current;
				}
				if (client.Success) {
					Client = client;
					break;
				}
				if (showDialog) {
					// リトライ回数は無限
					IEnumerator e = popupYesNo(gm, "MultiplayTimeoutTitle", "GatewayServerTimeout");
					while (e.MoveNext()) {
						yield return e.Current;
					}
				} else {
					Retryout = true;
				}

				//リトライ選択
				if (Retryout) {
					//リトライしない
					yield break;
				}
			}

			// This line is reached only after a successful connect, so it logs any exception the
			// client recorded along the way.
			if (client.Exception != null) {
				Debug.LogException(client.Exception);
			}
		}

		IEnumerator popupYesNo(cGameManager gm, string title, string text) {
			bool retry = false;
			bool done = false;

			title = Text.Get(title) ?? title;
			text = Text.Get(text) ?? text;

			// The callback sets both flags; the loop below waits one frame at a time until the
			// player answers, and choosing not to retry sets Retryout.
			gm.GenericUI.ShowRetryReturnDialog(title, text, delegate(bool r) {
				retry = r;
				done = true;
			});
			while (!done) {
				yield return null;
			}

			if (!retry) {
				Retryout = true;
			}
		}
	}
}
