/*
 * Two POST requests send mission progress to the game server: the daily call sends one mission and
 * the event call sends a list of cMissionParam. Each fixes its settings in static fields,
 * Serialize builds its JSON body by string concatenation, and a cApiSendMissionResponse is created
 * for the reply.
 */
using Samurai.Network;

namespace Samurai.Network
{
	/// <summary>
	/// Request for the "SendDailyMission" call. It posts one daily mission's progress.
	/// </summary>
	public class cApiSendDailyMissionRequest : aApiRequest
	{
		/// <summary>
		/// cNetworkRequest makes Math.Max(1, retryCount) attempts, so a count of 1 sends a
		/// retryable error straight to the error dialog.
		/// </summary>
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SendDailyMission" ;
		private static readonly string API_PATH = "api/v1/mission/daily_send" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		/// <summary>
		/// Because this is true, an Unauthorized reply gets a new access token and one more send.
		/// </summary>
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  return new cApiSendMissionResponse() ;
	  }

    public uint id { get; set; }
    public bool clear { get; set; }
    public int count { get; set; }

    public override string Serialize()
    {
        // clear goes out as the JSON literals true or false, not as bool's own True or False.
        return @"{" + @"""id"":" + id + @"," + @"""clear"":" + (clear ? "true" : "false") + @"," + @"""count"":" + count + @"," + @"}" ;
    }

    /// <summary>
    /// With a null query, cNetworkRequest.url is just the host plus API_PATH.
    /// </summary>
    public override string GetQueryString()
    {
        return null ;
    }
  }

	/// <summary>
	/// Request for the "SendEventMission" call. It posts the progress of every updated event mission.
	/// </summary>
	public class cApiSendEventMissionRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1 ;
		private static readonly string API_NAME = "SendEventMission" ;
		private static readonly string API_PATH = "api/v1/mission/event_send" ;
		private static readonly eServerType SERVER_TYPE = eServerType.Game ;
		private static readonly bool AUTH_CHECK = true ;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post ;

	  public override int retryCount {
		  get { return REQUEST_COUNT ;}
	  }
	  public override string apiName {
		  get { return API_NAME ;}
	  }
	  public override string apiPath {
		  get { return API_PATH ;}
	  }
	  public override eServerType serverType
	  {
		  get { return SERVER_TYPE ;}
	  }
	  public override bool authCheck {
		  get { return AUTH_CHECK ;}
	  }
	  public override eHttpMethod httpMethod {
		  get { return HTTP_METHOD ;}
	  }
	  public override aApiResponse createResponseData()
	  {
		  return new cApiSendMissionResponse() ;
	  }

    public cMissionParam[] missions { get; set; }

    public override string Serialize()
    {
        var items = new System.Collections.Generic.List<string>();
        // A null missions array throws here, and an empty one gives an empty Missions list.
        foreach (cMissionParam m in missions)
        {
            // These keys are capitalised as ID, Count, Clear, unlike the daily request's id,
            // clear, count.
            items.Add(@"{" + @"""ID"":" + m.ID + @"," + @"""Count"":" + m.Count + @"," + @"""Clear"":" + (m.Clear ? "true" : "false") + @"}");
        }
        return @"{" + @"""Missions"":[" + string.Join(",", items) + @"]," + @"}" ;
    }

    public override string GetQueryString()
    {
        return null ;
    }
  }
}
