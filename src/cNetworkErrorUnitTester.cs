/*
 * Component derived from aMb that holds public flags, one per network error case: API responses,
 * forced download timeouts, resume errors, zip decompression errors and cache array copies. It
 * also keeps private "before" copies of the resume and zip flags, and GetInstance returns the
 * static g_instance. In the code shown here, Awake, OnDestroy, Update and scratch take no action
 * on these fields.
 */
using Samurai;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.SDebug;

public class cNetworkErrorUnitTester : aMb {

	/// <summary>
	/// Static field returned by GetInstance; this class's code never assigns it.
	/// </summary>
	private static cNetworkErrorUnitTester g_instance ;
	
	public bool m_ApiJsonMissing = false;
	public bool m_ApiAccessTokenInvalid = false;
	public bool m_ApiMaintenance = false;
	public bool m_ApiAppVersionInvalid = false;
	public bool m_ApiDlcVersionInvalid = false;
	public bool m_ApiCancelMessage = false;
	public bool m_Api5xx = false;
	public bool m_Api4xx = false;
	
	public bool m_WWW_TimeoutForcibly = false;
	
	/// <summary>
	/// Public resume and zip flags; each has a matching private "before" field below.
	/// </summary>
	public bool m_WWWResume_TimeoutRundomizer = false;
	public bool m_WWWResume_StatusCodeErrorRandomizer = false;
	public bool m_WWWResume_NotSupportedResumeRundomizer = false;
	public bool m_WWWResume_ExceptionRundomizer = false;
	public bool m_WWWResume_IOExceptionRundomizer = false;
	
	public bool m_ZipDecompress_IOExceptionRundomizer = false;
	
	/// <summary>
	/// One "before" field for each of the five resume flags and the zip flag, named after it.
	/// </summary>
	private bool m_beforeWWWResume_TimeoutRundomizer = false;
	private bool m_beforeWWWResume_StatusCodeErrorRandomizer = false;
	private bool m_beforeWWWResume_NotSupportedResumeRundomizer = false;
	private bool m_beforeWWWResume_ExceptionRundomizer = false;
	private bool m_beforeWWWResume_IOExceptionRundomizer = false;
	private bool m_beforeZipDecompress_IOExceptionRundomizer = false;
	
	/// <summary>
	/// Three numbered cache copy flags that stand apart from the randomizer group.
	/// </summary>
	public bool m_DataCacheErrorChecker_ArrayCopy1 = false;
	public bool m_DataCacheErrorChecker_ArrayCopy2 = false;
	public bool m_DataCacheErrorChecker_ArrayCopy3 = false;

	public cNetworkErrorUnitTester () {
	}
    public static cNetworkErrorUnitTester GetInstance () { return g_instance; }
	// Awake.
	public override void Awake () {
	}

	public override void OnDestroy () {
	}

	private void Update () {
	}

	public void scratch (cNetworkRequest request) {
	}
}
