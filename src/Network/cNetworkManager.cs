/*
 * Manages the client's server session. One static instance builds cNetworkRequest objects aimed at
 * the auth, game or CDN host, and either queues them for the apply coroutine or leaves them for
 * coroutine callers to run directly. MigrateRegister shows the call order the session needs:
 * RequestAuthRegister does the host lookup and one-time device registration, then
 * RequestAccessToken, then RequestGameStatusGet, whose responses decide which hosts later requests
 * use. The device ID and secret key live in PlayerPrefs and the UUID in the key chain, and
 * registration, token, migration and reset code all share them. Update must run regularly so the
 * token lifetime counts down, and static helpers own a single reusable web view object.
 */
namespace Samurai.Network
{

using System;
using System.Collections;
using System.Collections.Generic;

public class cNetworkManager
{
    /// <summary>
    /// Set by the constructor and cleared by DeleteInstance. The apply loop keeps running only
    /// while this is non-null.
    /// </summary>
    private static cNetworkManager g_instance = null;
    /// <summary>
    /// Created lazily by OpenWebView and dropped by CloseWebView or DeleteInstance. IsOpenWebView
    /// only tests this reference.
    /// </summary>
    private static cMbUniWebViewHelper g_WebViewComponent = null;
    
    /// <summary>
    /// Holds the cNetworkRequest objects registered by request(). apply runs the first one to
    /// completion and only then removes it, so the in-flight request still counts in RequestCount.
    /// </summary>
    private ArrayList m_NetworkRequestQueue = new ArrayList();
    
    private aMb m_mb;
    
    private string m_AccessToken = string.Empty;
    /// <summary>
    /// Remaining token lifetime in ticks. RequestAccessToken sets it, Update counts it down, and a
    /// negative value makes isAccessTokenValid false.
    /// </summary>
    private long m_ExpiresIn;
    /// <summary>
    /// Ticks at the previous Update. Zero means Update has not run yet, so no time is subtracted on
    /// that first call.
    /// </summary>
    private long m_preTime;
    
    /// <summary>
    /// True once a device ID and secret key are stored. RequestAuthRegister skips registration
    /// while this is true.
    /// </summary>
    private bool m_isRegister;
    private bool m_isSignupProcess;
    
    /// <summary>
    /// Last successful game status response. Null until RequestGameStatusGet succeeds, and the URL,
    /// signup and DLC properties fall back when it is null.
    /// </summary>
    private cApiGameStatusGetResponse m_GameStatus = null;
    /// <summary>
    /// Host lookup response from RequestHostGet. When present, it wins over the game status for the
    /// game, CDN and banner URLs.
    /// </summary>
    private cApiHostGetResponse m_HostGet = null;
    
    /// <summary>
    /// Replaced by a new list on every RequestSignIn. It is null before sign-in or after
    /// clearLoginBonus.
    /// </summary>
    private List<cLoginBonusParam> m_LoginBonus;
    
    public const int LoginBonusCampaignMax = 3;
    
    private cMaintenanceInfomation m_MaintenanceInfomation = null;
    
    
    /// <summary>
    /// Outcome flag shared by RequestPasscode and the two migration coroutines. Each resets it to
    /// false at the start, so callers read it after the coroutine ends.
    /// </summary>
    private bool m_Result;
    private string m_Passcode;
    private long m_PasscodeLimit;
    
    private List<string> m_validationError = new List<string>();
    
    public enum eDLCMode
    {
        DisableCache,
    }
    
    private enum eDialogType
    {
        /// <summary>
        /// Passed to ShowCommonDialog as its integer value, 3.
        /// </summary>
        Information = 3,
    }
    
    /// <summary>
    /// Registration state comes only from storage: both PlayerPrefs values must be non-empty. For
    /// example, a stored device ID with no secret key leaves m_isRegister false.
    /// </summary>
    public cNetworkManager(aMb mb)
    {
        g_instance = this;
        m_mb = mb;

        string deviceID = DeviceID;
        string secretKey = SecretKey;
        if(deviceID == string.Empty || secretKey == string.Empty)
        {
            m_isRegister = false;
        }
        else
        {
            m_isRegister = true;
        }
    }
    
    
    public string accessToken {
        get {
            return m_AccessToken;
        }
    }
    
    public long expiresIn {
        get {
            return m_ExpiresIn;
        }
    }
    
    public bool isRegister {
        get {
            return m_isRegister;
        }
    }
    
    
    public cApiGameStatusGetResponse GameStatus {
        get {
            return m_GameStatus;
        }
    }
    
    
    /// <summary>
    /// Precedence is host lookup first, then game status, then the static cServerSettings default.
    /// So after RequestAuthRegister the host lookup value wins even once the game status arrives.
    /// </summary>
    public string gameURL {
        get {
            if(m_HostGet != null) {
                return m_HostGet.Game;
            }
            if(m_GameStatus == null) {
                return cServerSettings.gameURL;
            }
            return m_GameStatus.Game;
        }
    }
    
    public string cdnURL {
        get {
            if(m_HostGet != null) {
                return m_HostGet.CDN;
            }
            if(m_GameStatus == null) {
                return cServerSettings.cdnURL;
            }
            return m_GameStatus.CDN;
        }
    }
    
    public string bannerURL {
        get {
            if(m_HostGet != null) {
                return m_HostGet.Banner;
            }
            if(m_GameStatus == null) {
                return cServerSettings.bannerURL;
            }
            return m_GameStatus.Banner;
        }
    }
    
    /// <summary>
    /// Unlike the URLs, the chat endpoint ignores the host lookup. It splits the game status Chat
    /// value through cServerSettings.GetIP, and chatPort does the same through GetPort.
    /// </summary>
    public string chatIP {
        get {
            if(m_GameStatus == null) {
                return cServerSettings.chatIP;
            }
            return cServerSettings.GetIP(m_GameStatus.Chat);
        }
    }
    
    public int chatPort {
        get {
            if(m_GameStatus == null) {
                return cServerSettings.chatPort;
            }
            return cServerSettings.GetPort(m_GameStatus.Chat);
        }
    }
    
    public bool isSignup {
        get {
            return GameStatus != null ? GameStatus.Exist : false;
        }
    }
    
    public bool isTerms {
        get {
            return GameStatus != null ? GameStatus.Terms : false;
        }
    }

    public bool isSignupProcess
    {
        get
        {
            return m_isSignupProcess;
        }
    }
    
    /// <summary>
    /// The token counts as valid while it is non-empty and the countdown has not gone below zero.
    /// The setter ignores the assigned value: any assignment clears both the token and the expiry.
    /// </summary>
    public bool isAccessTokenValid {
        get {
            return (m_AccessToken != string.Empty && m_ExpiresIn >= 0);
        }
        set {
            m_AccessToken = string.Empty;
            m_ExpiresIn = 0;
        }
    }
    
    public aMb mb {
        get {
            return m_mb;
        }
    }
    
    
    public string DlcVersion
    {
    	get
    	{
            return GameStatus != null ? GameStatus.DlcVersion : string.Empty;
        }
	}
    
    public string AppVersion
    {
    	get
    	{
            return cRevision.AppVersion;
        }
	}
    
    
    /// <summary>
    /// Reads the "bundleversion" text resource with CRLF and LF stripped, so a trailing newline in
    /// the file does not end up in the version. Without that resource it falls back to
    /// Application.version.
    /// </summary>
    public string BundleVersion
    {
    	get
    	{
            
            UnityEngine.TextAsset t = UnityEngine.Resources.Load<UnityEngine.TextAsset>("bundleversion");
            if( t != null )
            {
                return t.text.Replace("\r\n", string.Empty).Replace("\n", string.Empty);
            }
    		return UnityEngine.Application.version;
        }
	}
    
    public string DeviceID
    {
    	get
    	{
            return UnityEngine.PlayerPrefs.GetString("PLAYERPREFS_DEVICE_ID",string.Empty);
        }
    }
    
    public string SecretKey
    {
    	get
    	{
            return UnityEngine.PlayerPrefs.GetString("PLAYERPREFS_SECRET_KEY",string.Empty);
        }
    }
    
    public List<cLoginBonusParam> LoginBonus
    {
    	get
    	{
            return m_LoginBonus;
        }
    }
    
    public bool checkLoginBonus()
    {
        return m_LoginBonus != null && m_LoginBonus.Count > 0;
    }
    
    public void clearLoginBonus()
    {
        m_LoginBonus = null;
    }
    
    public bool Result
    {
    	get
    	{
            return m_Result;
        }
	}
    
    public string Passcode
    {
    	get
    	{
            return m_Passcode;
        }
	}
    
    public long PasscodeLimit
    {
    	get
    	{
            return m_PasscodeLimit;
        }
	}
    
    public cMaintenanceInfomation Maintenance
    {
        get
        {
            return m_MaintenanceInfomation;
        }
    }
    
    public static cNetworkManager GetInstance()
    {
        return g_instance;
    }
    
    /// <summary>
    /// Ending the instance also stops the apply loop at its next pass. The web view reference is
    /// dropped without hiding or destroying its object, so the next OpenWebView creates a new one.
    /// </summary>
    public static void DeleteInstance()
    {
        g_instance = null;
        g_WebViewComponent = null;
    }
    
    /// <summary>
    /// The server type picks the base address: Auth uses cServerSettings.authURL, Game uses
    /// gameURL, and CDN uses cdnURL. Any other type leaves it empty. Passing true for
    /// requestQueueNotRegistration keeps the request out of the queue, and the caller must then
    /// start request() itself.
    /// </summary>
    public cNetworkRequest request(aApiRequest request, bool requestQueueNotRegistration = false, Action<cApiErrorHandler> abortCallback = null)
    {
        string ip = string.Empty;
        
        switch( request.serverType )
        {
        case eServerType.Auth:
            ip = cServerSettings.authURL;
            break;
        case eServerType.Game:
            ip = gameURL;
            break;
        case eServerType.CDN:
            ip = cdnURL;
            break;
        default:
            break;
        }
        
        Action<cApiErrorHandler> a = abortCallback;
        cNetworkRequest n = new cNetworkRequest( this, request, ip, null, a );
        
        if( requestQueueNotRegistration == false ) {
            m_NetworkRequestQueue.Add(n);
        }

        return n;
    }
    
    /// <summary>
    /// Same host selection as the overload above, but it sends the given JSON body and gives no
    /// abort callback.
    /// </summary>
    public cNetworkRequest request(aApiRequest request, string json, bool requestQueueNotRegistration = false)
    {
        string ip = string.Empty;
        
        switch( request.serverType ) {
        case eServerType.Auth:
            ip = cServerSettings.authURL;
            break;
        case eServerType.Game:
            ip = gameURL;
            break;
        case eServerType.CDN:
            ip = cdnURL;
            break;
        default:
            break;
        }
        
        cNetworkRequest n = new cNetworkRequest( this, request, ip, json, null );
        
        if( requestQueueNotRegistration == false ) {
            m_NetworkRequestQueue.Add(n);
        }
        
        return n;
    }
    
    /// <summary>
    /// Runs one queued request per pass. It starts the request on the aMb from the resource
    /// manager, waits for it, removes it, then yields a frame, so requests run strictly one after
    /// another in queue order. The foreach breaks right after the first item so the queue is not
    /// modified while it is being enumerated.
    /// </summary>
    public IEnumerator apply()
    {
        while(g_instance != null)
        {
            cNetworkRequest requestDone = null;
            foreach(cNetworkRequest request in m_NetworkRequestQueue) {
                aMb mb = App.cResourceManager.GetMb();
                yield return mb.StartCoroutine( request.request() );
                requestDone = request;
                break;
            }
            
            if(requestDone != null) {
                m_NetworkRequestQueue.Remove( requestDone );
            }
            
            yield return null;
        }
    }
    
    /// <summary>
    /// Wipes the local identity: the key chain UUID, the stored device ID, secret key and player
    /// name, plus one further PlayerPrefs key. It then reinitializes the player option, samurai and
    /// weapon data. Clearing m_isRegister makes the next RequestAuthRegister register a fresh
    /// device.
    /// </summary>
    public void AccountReset()
    {
        Security.cKeyChain.Set("PLAYERPREFS_UUID", string.Empty);
        UnityEngine.PlayerPrefs.DeleteKey("PLAYERPREFS_SECRET_KEY");
        UnityEngine.PlayerPrefs.DeleteKey("PLAYERPREFS_DEVICE_ID");
        UnityEngine.PlayerPrefs.DeleteKey("PLAYERPREFS_PLAYER_NAME");
        UnityEngine.PlayerPrefs.DeleteKey("7f5f76952b93b82762372c034bb7bb6c");
        App.Common.cPlayerOption.Initialize();
        App.Common.cSamuraiData.Initialize();
        App.Common.cWeaponData.Initialize();

        m_AccessToken = string.Empty;
        m_ExpiresIn = 0;
        m_isRegister = false;
        m_isSignupProcess = false;

        Debug.SavePlayerSettings(string.Empty, string.Empty, string.Empty, gameURL);
    }
    
    /// <summary>
    /// Subtracts the ticks elapsed since the previous call from the token lifetime. For example,
    /// with m_preTime at 1,000 and now at 1,500, m_ExpiresIn drops by 500 ticks.
    /// </summary>
    public void Update()
    {
        System.Int64 now = DateTime.Now.Ticks;
        if(m_preTime != 0)
        {
            if(now > 0)
            {
                m_ExpiresIn -= (now - m_preTime);
            }
            else
            {
                m_ExpiresIn = -1;
            }
        }
        
        m_preTime = DateTime.Now.Ticks;
    }
    
    /// <summary>
    /// Runs outside the queue and keeps the response as m_HostGet. From then on gameURL, cdnURL and
    /// bannerURL take their values from this response.
    /// </summary>
    private IEnumerator RequestHostGet()
    {
        cApiHostGetRequest hostRequest = new cApiHostGetRequest();
        cNetworkRequest _request = request( hostRequest, true );
        yield return m_mb.StartCoroutine( _request.request() );
        
        while( !_request.isDone ) {
            yield return null;
        }
        
        m_HostGet = (cApiHostGetResponse)_request.getResponseData();
    }

    public IEnumerator RequestAuthRegister()
    {
        // The host lookup runs on every call, even when the device is already registered, so the
        // URL getters are refreshed before any later request.
        yield return m_mb.StartCoroutine( RequestHostGet() );

        if( m_isRegister == false )
        {
            //レジスタリクエスト発行
            cApiAuthRegisterRequest registerRequest = new cApiAuthRegisterRequest();
            registerRequest.udid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            // A new secret key is generated on the client. The UDID and this key go into storage
            // only after the response arrives, together with the device ID the server returned.
            registerRequest.secret_key = Security.cUUID.create();
            cNetworkRequest _request = request( registerRequest, true );
            yield return m_mb.StartCoroutine( _request.request() );
            
            //レスポンスが来てれば進みます
            while( !_request.isDone ) {
                yield return null;
            }
            
            cApiAuthRegisterResponse registerResponse = (cApiAuthRegisterResponse)_request.getResponseData();
            Security.cKeyChain.Set("PLAYERPREFS_UUID", registerRequest.udid);
            UnityEngine.PlayerPrefs.SetString("PLAYERPREFS_SECRET_KEY", registerRequest.secret_key);
            UnityEngine.PlayerPrefs.SetString("PLAYERPREFS_DEVICE_ID",registerResponse.device_id);

            Debug.SavePlayerSettings(registerRequest.udid, registerRequest.secret_key, registerResponse.device_id, gameURL);

            setDeviceIDToSmartBeat();

            Debug.Log(eTTY.Network, registerResponse.device_id);
            m_isRegister = true;
        }
    }
    
    /// <summary>
    /// Handed to the access-token request as a callback. It deletes every PlayerPrefs key,
    /// including the device ID and secret key that the constructor reads to decide m_isRegister.
    /// </summary>
    void UnauthorizedOfAccessTokenCallback()
    {
        UnityEngine.PlayerPrefs.DeleteAll();
        UnityEngine.PlayerPrefs.Save();
    }
    
    public IEnumerator RequestAccessToken()
    {
        // Only 90% of the server lifetime is used, so the token counts as expired before the
        // server's limit. For example, expires_in 3600 seconds gives 3600 × 10,000,000 =
        // 36,000,000,000 ticks, and m_ExpiresIn becomes 32,400,000,000 ticks, which is 3240
        // seconds.
        const float expireTimeReference = 0.9f;
        long ExpiresInMax = 0;
        
        //アクセストークン取得リクエスト発行
        cApiAuthAccessTokenRequest accesstokenRequest = new cApiAuthAccessTokenRequest();
        accesstokenRequest.device_id = DeviceID;
        accesstokenRequest.secret_key = SecretKey;
        cNetworkRequest _request = request( accesstokenRequest, true );
        yield return m_mb.StartCoroutine( _request.request(UnauthorizedOfAccessTokenCallback) );
        
        //レスポンスが来てれば進みます
        while( !_request.isDone ) {
            yield return null;
        }
        cApiAuthAccessTokenResponse accesstokenResponse = (cApiAuthAccessTokenResponse)_request.getResponseData();
        
        m_AccessToken = accesstokenResponse.access_token;
        ExpiresInMax = accesstokenResponse.expires_in * TimeSpan.TicksPerSecond;
        m_ExpiresIn = (long)(ExpiresInMax * expireTimeReference);
        
        Debug.Log(eTTY.Network, "m_AccessToken = " + (string.IsNullOrEmpty(m_AccessToken) ? "(empty)" : "***"));
        Debug.Log(eTTY.Network, "m_ExpiresIn\t= " + m_ExpiresIn);
    }

    /// <summary>
    /// Shows the error text in the common dialog, waits every frame until the dialog closes, then
    /// aborts the game through the game manager.
    /// </summary>
    private static IEnumerator ErrorCommonDialog(string errorCode)
    {
        App.cGameManager gmng = App.cGameManager.GetInstance();
        gmng.GenericUI.ShowCommonDialog( App.Text.Get("HttpErrorCode_CommonDialogTitle"), errorCode, (int)eDialogType.Information, false );
        while( gmng.GenericUI.IsShowDialog )
        {
            yield return null;
        }
        
        App.cGameManager.Abort();
    }

    public IEnumerator RequestGameStatusGet()
    {
        //サインアップ判定リクエスト発行
        cApiGameStatusGetRequest api = new cApiGameStatusGetRequest();
        cNetworkRequest req = request( api, true );
        // This coroutine reads the response as soon as the request coroutine returns, without the
        // isDone wait used elsewhere.
        yield return m_mb.StartCoroutine( req.request() );

        cApiGameStatusGetResponse res = (cApiGameStatusGetResponse)req.getResponseData();
        if(res.code == eApiResultCode.SUCCEEDED)
        {
            // Storing the status also switches the URL, chat, signup and DLC version getters to
            // its values wherever no host lookup overrides them.
            m_GameStatus = res;
            
            setDlcVersionToSmartBeat();
            
            //アカウントBANチェック
            if( res.Banned )
            {
                string errorstr = App.Text.Get("HttpErrorCode_Ban");
                yield return App.cGameManager.StartCoroutine( ErrorCommonDialog(errorstr+"\nPlayerID:"+res.ShortId) );
                App.cGameManager.Abort();
            }
            else if( res.Closed )
            {
                App.Common.cTime closeUntil = new App.Common.cTime(res.CloseUntil);
                // A temporary closure formats its end time as year, month, day, hour and minute
                // into the localized text. The player's ShortId is appended on a new line, as in
                // the ban case.
                string errorstr = string.Format(App.Text.Get("HttpErrorCode_BanTimed"), closeUntil.Year, closeUntil.Month, closeUntil.Day, closeUntil.Hour, closeUntil.Minute);
                yield return App.cGameManager.StartCoroutine( ErrorCommonDialog(errorstr+"\nPlayerID:"+res.ShortId) );
                App.cGameManager.Abort();
            }
            
        	// FgGID url/status更新
            FgGID fgg = FgGID.GetInstance();
            fgg.SetStatus( res.FgGstatus, res.FgGurl);
        }
        else
        {
            string errorstr = App.Text.Get("HttpErrorCode_InvalidCode");
            Samurai.ErrorLog.cLog.Get().PoolErrorLog( App.Text.Get("HttpErrorCode_InvalidCode")+" GameStatusGet Failed!","Invalid Error");
            yield return App.cGameManager.StartCoroutine( ErrorCommonDialog(errorstr) );
            App.cGameManager.Abort();
        }
    }
    
    /// <summary>
    /// メンテナンス情報を取得する
    /// </summary>
    public IEnumerator GetMaintenanceInfo()
    {
        // Created on first use and reused afterwards, so Maintenance stays non-null after the
        // first call. A failed request clears it rather than keeping old data.
        if(m_MaintenanceInfomation == null) {
            m_MaintenanceInfomation = new cMaintenanceInfomation();
        }
        
        cApiOfficialInfoMaintenanceRequest api = new cApiOfficialInfoMaintenanceRequest();
        cNetworkRequest req = request( api, true );
        yield return m_mb.StartCoroutine( req.request() );

        cApiOfficialInfoMaintenanceResponse res = (cApiOfficialInfoMaintenanceResponse)req.getResponseData();
        if(res.code == eApiResultCode.SUCCEEDED) {
            m_MaintenanceInfomation.Set(
                res.is_maintenance,
                res.hardware_maintenance,
                res.message_schedule,
                res.message_body
            );
        } else {
            m_MaintenanceInfomation.Clear();
        }
    }
    
    
    public IEnumerator RequestSignUp( string signupName )
    {
        // The escaped name is both sent and saved locally, so the stored name matches what the
        // server received.
        string signupName_escape = App.Common.Utility.EscapeString(signupName);
        //アカウント生成リクエスト発行
        cApiSignupRequest signupRequest = new cApiSignupRequest();
        signupRequest.name = signupName_escape;
        signupRequest.udid = Security.cKeyChain.Get("PLAYERPREFS_UUID", string.Empty);
        cNetworkRequest _request = request( signupRequest, true );
        yield return m_mb.StartCoroutine( _request.request() );
        
        //レスポンスが来てれば進みます
        while( !_request.isDone ) {
            yield return null;
        }
        cApiSignupResponse signupResponse = (cApiSignupResponse)_request.getResponseData();
        if(signupResponse.is_created)
        {
            Debug.Log(eTTY.Network, "signup ok!");
            UnityEngine.PlayerPrefs.SetString("PLAYERPREFS_PLAYER_NAME", signupName_escape);
            Debug.SavePlyaerSettingsName(signupName_escape, gameURL);
        }
        else
        {
            Debug.Log(eTTY.Network, "already signup!");
        }
        // Set whether or not the server created a new account. The game status is then refreshed
        // before the game manager's register initialization runs.
        m_isSignupProcess = true;
        yield return App.cGameManager.StartCoroutine( RequestGameStatusGet() );
        yield return App.cGameManager.StartCoroutine( App.cGameManager.GetInstance().initializeRegister() );
    }
    
    public IEnumerator RequestSignIn()
    {
        //ログインリクエスト発行
        cApiSigninRequest signinRequest = new cApiSigninRequest();
        cNetworkRequest _request = request( signinRequest, true );
        yield return m_mb.StartCoroutine( _request.request() );
        
        //レスポンスが来てれば進みます
        while( !_request.isDone ) {
            yield return null;
        }
        cApiSigninResponse signinResponse = (cApiSigninResponse)_request.getResponseData();

        //ログインボーナスキャンペーン
        m_LoginBonus = new List<cLoginBonusParam>();
        foreach(cLoginBonusParam param in signinResponse.bonuses){
            m_LoginBonus.Add(param);
        }
        Debug.Log(eTTY.Network, "player last_signed_in_at = " +signinResponse.last_signed_in_at);
        
        yield return App.cGameManager.StartCoroutine( App.cGameManager.GetInstance().initializeRegister() );
    }
    
    public string[] validationError {
        get {
            return m_validationError.ToArray();
        }
    }
    
    public void ClearValidationError() {
        m_validationError.Clear();
    }
    
    public void AddValidationError( string error ) {
        m_validationError.Add(error);
    }
    
    
    /// <summary>
    /// アカウント移行リクエスト試行
    /// </summary>
    /// <returns>The register.</returns>
    private IEnumerator MigrateRegister(string old_device_id)
    {
        // An empty old device ID skips the switch and leaves m_Result false. The register, token
        // and status requests still run.
        if( old_device_id != string.Empty )
        {
            // 古いdevice_idに差し変える
            UnityEngine.PlayerPrefs.SetString("PLAYERPREFS_DEVICE_ID", old_device_id);
            setDeviceIDToSmartBeat();
            
            UnityEngine.PlayerPrefs.DeleteKey("PLAYERPREFS_PLAYER_NAME");
            m_Result = true;

            string udid = Security.cKeyChain.Get("PLAYERPREFS_UUID", string.Empty);
            Debug.SavePlayerSettings(udid, SecretKey, DeviceID, gameURL);
        }
        yield return App.cGameManager.StartCoroutine(RequestAuthRegister());

        yield return App.cGameManager.StartCoroutine(RequestAccessToken());

        yield return App.cGameManager.StartCoroutine(RequestGameStatusGet());
    }
    
    /// <summary>
    /// 機種移行リクエスト
    /// </summary>
    /// <returns>The register.</returns>
	/// <param name="mailAdress">Email.</param>
	/// <param name="password">Password.</param>
    public IEnumerator RequestFgGIDMigrate(string mailAdress, string password)
    {
        // m_Result stays false on a request error or null response, which is how callers tell the
        // migration failed.
        m_Result = false;
        
        cApiAchievementMigrateRequest req = new cApiAchievementMigrateRequest();
        req.device_id = DeviceID;
        req.secret_key = SecretKey;
        
        req.email = App.Common.Utility.EscapeString(mailAdress);
        req.password = App.Common.Utility.EscapeString(password);
        
        cNetworkRequest _request = request( req, true );
        // NotAbort is set on this request, as in RequestMigrate. The isError check below then ends
        // the coroutine quietly.
        _request.NotAbort = true;
        yield return m_mb.StartCoroutine( _request.request() );
        
        while( !_request.isDone ) {
            yield return null;
        }
        
        if(_request.isError) {
            yield break;
        }
        
        cApiAchievementMigrateResponse res = (cApiAchievementMigrateResponse)_request.getResponseData();
        if( res != null )
        {
            yield return App.cGameManager.StartCoroutine( MigrateRegister(res.old_device_id) );
        }
    }
    
    /// <summary>
    /// 機種移行リクエスト
    /// </summary>
    /// <returns>The register.</returns>
	/// <param name="passcode">Passcode.</param>
    public IEnumerator RequestMigrate(string passcode)
    {
        m_Result = false;
        
        cApiAuthMigrateRequest req = new cApiAuthMigrateRequest();
        req.device_id = DeviceID;
        req.secret_key = SecretKey;
        
        req.passcode = passcode;
        
        cNetworkRequest _request = request( req, true );
        // Same flow as RequestFgGIDMigrate, but it identifies the account with a passcode instead
        // of an email and password.
        _request.NotAbort = true;
        yield return m_mb.StartCoroutine( _request.request() );
        
        while( !_request.isDone ) {
            yield return null;
        }
        
        if(_request.isError) {
            yield break;
        }
        
        cApiAuthMigrateResponse res = (cApiAuthMigrateResponse)_request.getResponseData();
        if( res != null )
        {
            yield return App.cGameManager.StartCoroutine( MigrateRegister(res.old_device_id) );
        }
    }
    
    /// <summary>
    /// パスコードを取得
    /// </summary>
    public IEnumerator RequestPasscode()
    {
        m_Result = false;

        cApiAuthPasscodeRequest req = new cApiAuthPasscodeRequest();
        req.device_id = DeviceID;
        req.secret_key = SecretKey;

        cNetworkRequest _request = request( req, true );
        yield return m_mb.StartCoroutine( _request.request() );

        while( !_request.isDone )
        {
            yield return null;
        }

        if( _request.isError )
        {
            yield break;
        }

        cApiAuthPasscodeResponse res = (cApiAuthPasscodeResponse)_request.getResponseData();
        // A passcode counts only when one is present with a positive expiry. Otherwise the
        // previous Passcode and PasscodeLimit stay and m_Result stays false.
        if( res.passcode != null && res.expires_in > 0 )
        {
            m_Passcode = res.passcode;
            m_PasscodeLimit = res.expires_in;
            m_Result = true;
        }
    }

    /// <summary>
    /// PlayerPrefs is written only when the name changed, but the debug settings save runs every
    /// time.
    /// </summary>
    public void SavePlayerName(string name)
    {
        string nameb = UnityEngine.PlayerPrefs.GetString("PLAYERPREFS_PLAYER_NAME", string.Empty);
        if (nameb != name)
        {
            UnityEngine.PlayerPrefs.SetString("PLAYERPREFS_PLAYER_NAME", name);
        }
        Debug.SavePlyaerSettingsName(name, gameURL);
    }
    
    /// <summary>
    /// Webビュー OPEN
    /// </summary>
    public static void OpenWebView( string url, bool toolBarShow = true, bool backButtonEnable = true, int aTop = 0, int aLeft = 0, int aBottom = 0, int aRight = 0, Action<string> nextSceneCallback = null)
    {
        // The web view object is built once from the "UniWebViewObject" prefab and then reused.
        // Each call only overwrites the insets, URL, toolbar, back button and callback settings
        // before showing it.
        if(g_WebViewComponent == null) { 
            UnityEngine.GameObject g =  UnityEngine.GameObject.Instantiate( UnityEngine.Resources.Load("UniWebViewObject") as UnityEngine.GameObject )as UnityEngine.GameObject;
            g_WebViewComponent = g.AddComponent<cMbUniWebViewHelper>();
        }
        cMbUniWebViewHelper uvc = g_WebViewComponent;

        uvc.aTop = aTop;
        uvc.aLeft = aLeft;
        uvc.aBottom = aBottom;
        uvc.aRight = aRight;
        uvc.url = url;
        uvc.toolBarShow = toolBarShow;
        uvc.backButtonEnable = backButtonEnable;
        uvc.nextSceneCallback = nextSceneCallback;

        uvc.Show();
    }
    
    public static bool IsOpenWebView()
    {
	    return g_WebViewComponent != null;
    }

    public static bool webviewReopenReserved { get; private set; }

    /// <summary>
    /// Webビュー CLOSE
    /// </summary>
    public static void CloseWebView(System.Action<cMbUniWebViewHelper> reopenCallback = null)
    {
        // The reserve flag is reset on every call and set again only when a reopen callback runs.
        // The callback receives the helper before it is hidden.
        webviewReopenReserved = false;

        if( IsOpenWebView() == false ) {
            return;
        }

        if (reopenCallback != null)
        {
            reopenCallback(g_WebViewComponent);
            webviewReopenReserved = true;
        }

        g_WebViewComponent.Hide();

        // The object is destroyed one second later, but the static reference is cleared right
        // away, so IsOpenWebView turns false immediately.
        UnityEngine.Object.Destroy( g_WebViewComponent.gameObject, 1f );
        g_WebViewComponent = null;
    }
    
    public void OpenStore()
    {
        UnityEngine.Application.OpenURL( App.Text.Get("Store_GooglePlay") );
    }
    
    public void setDlcMode(eDLCMode mode)
    {
    }
    
    public void clearRetryCount()
    {
    }
    
    public int RequestCount {
        get {
            return m_NetworkRequestQueue.Count;
        }
    }

    // Set device_id for SmartBeat
    private void setDeviceIDToSmartBeat()
    {
    	UnityEngine.GameObject obj = UnityEngine.GameObject.Find("SmartBeat");
		if(obj != null)
		{
			SmartBeat.SmartBeatBehaviour smartbeat = obj.GetComponent<SmartBeat.SmartBeatBehaviour>();
    		if(smartbeat != null)
			{
				smartbeat.setUserID(DeviceID != string.Empty ? DeviceID : "Unknown");
			}

			SmartBeat.SmartBeat.addExtraData("Version App/DLC", AppVersion + " / (no got)");
		}
    }

    // Set DLC version for SmartBeat
    private void setDlcVersionToSmartBeat()
    {
    	UnityEngine.GameObject obj = UnityEngine.GameObject.Find("SmartBeat");
		if(obj != null)
		{
			SmartBeat.SmartBeat.addExtraData("Version App/DLC", AppVersion + " / " + DlcVersion);
		}
    }
}

}
