/*
 * Debug UI behaviour for network versions. UpdateLocal copies the DLC and app versions from
 * cNetworkManager into labels; the labels stay unchanged if no manager exists. OnVersionCheck
 * starts a coroutine that sends the debug version request, waits until it is done, and shows the
 * returned code.
 */
using UnityEngine;
using System.Collections;
using Samurai;
using Samurai.Editor;

using Samurai.App;
using Samurai.Network;

using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class cDebugNetwork : aMb 
{
	[SerializeField] private Text dlcVersion;
	[SerializeField] private Text appVersion;
	[SerializeField] private Text response;

	// ローカル情報の更新
	private void UpdateLocal()
	{
		if( cNetworkManager.GetInstance() != null ){
			dlcVersion.text = "dlc version: "+cNetworkManager.GetInstance().DlcVersion;
			appVersion.text = "app version: "+cNetworkManager.GetInstance().AppVersion;
		}
	}

	/// <summary>
	/// バージョンチェックのリクエスト
	/// </summary>
	public void OnVersionCheck()
	{
		StartCoroutine( onVersionCheck() );
	}

	private IEnumerator onVersionCheck()
	{
		cNetworkManager	  manager = cNetworkManager.GetInstance();
		cApiDebugVersionRequest 	   api = new cApiDebugVersionRequest();
		cNetworkRequest     req = manager.request( api, false, null );
		yield return StartCoroutine( req.request( null ) );
		// Even after the request coroutine ends, the loop waits until isDone is set before reading
		// the response.
		while( !req.isDone ){ yield return null; }

		cApiDebugVersionResponse resp = (cApiDebugVersionResponse)req.getResponseData();

		response.text = "Code: " + resp.Code;
	}

}
