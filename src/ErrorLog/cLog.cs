using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Samurai;
using Samurai.Network;
using Samurai.App;

namespace Samurai.ErrorLog
{
	/// <summary>
	/// Collects error reports in a static list and sends them to the server in batches.
	/// PoolErrorLog escapes the subject and body for JSON and queues them, dropping any report once
	/// three are waiting. Update, called per frame, sends the queue as one cApiErrorReportRequest
	/// after more than ten seconds, counted only while registration and signup are done.
	/// </summary>
	public class cLog
	{
		private const int thresholdCount = 3;
		private const int thresholdIntervalSecond = 10;
		private static List<cReportParam> reports = new List<cReportParam>();
		private static float spendTime;
		private static cLog instance;

		public static cLog Get ()
		{
			if (instance == null) {
				instance = new cLog();
			}
			return instance;
		}

		public void Update ()
		{
			cNetworkManager m = cNetworkManager.GetInstance();
			
			if( m == null ){
				return;
			}

			if (!m.isRegister || !m.isSignup) {
				return;
			}
			
			spendTime += UnityEngine.Time.deltaTime;
			
			if( spendTime > thresholdIntervalSecond ){
				spendTime = 0;
				if( reports.Count > 0 ){
					// The array copy is taken before Clear, so the batch in flight is unaffected
					// when new reports are queued.
					cGameManager.StartCoroutine( sendEnemerator( reports.ToArray() ) );
					reports.Clear();
				}
			}
		}

		public void PoolErrorLog (Exception e)
		{
			send (e.GetType().Name + " " + e.Message, e.StackTrace);
		}

		public void PoolErrorLog (string subject, string body, string stackTrace = null)
		{

			if (stackTrace == null) {
				StackTrace t = new StackTrace (true);
				// The trace begins in this method, so it also includes the callers that pooled the
				// report.
				stackTrace = t.ToString ();
			}
			
			send (subject, body + "\n" + stackTrace);
		}

		private void send (string subject, string body)
		{
			if (reports.Count >= thresholdCount) {
				return;
			}
			reports.Add(new cReportParam{ subject = cJsonLogic.EscapeJson(subject), body = cJsonLogic.EscapeJson(body) });

		}
		
		private IEnumerator sendEnemerator (cReportParam[] report)
		{
			cApiErrorReportRequest api = new cApiErrorReportRequest();
			api.report = report;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api, false, null);
			
			
			while (!req.isDone){
				yield return null;
			}
		}

	}
}
