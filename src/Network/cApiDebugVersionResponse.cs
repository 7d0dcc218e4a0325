/*
 * Holds the "code" value returned by the debug version check. Code keeps its initial text until
 * Deserialize runs.
 */
namespace Samurai.Network
{
	using UnityEngine;
	using System.Collections.Generic;
	using Samurai;
	using Samurai.App;
	using LitJson;

	/// デバッグ用バージョン確認リクエストのレスポンス
	public class cApiDebugVersionResponse : aApiResponse
	{
		public string Code = "no initialize";


		public override void Deserialize( Dictionary<string, object> familyList )
		{
			this.Code = aParam.GetString( familyList, "code" );
		}
	}

}
