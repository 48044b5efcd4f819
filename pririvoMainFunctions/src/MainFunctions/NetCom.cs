using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using pririvo.Licensing;
using pririvo.Logging;
using pririvo.MainFunctions;
using Resources = pririvo.Resources;

namespace MainFunctions
{

    public class NetCom
    {

        #region "attributes"

        #region "online status check functions"

        private const int WINHTTP_ACCESS_TYPE_DEFAULT_PROXY = 0;
        private const int WINHTTP_ACCESS_TYPE_NAMED_PROXY = 3;

        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern IntPtr WinHttpOpen(
            [MarshalAs(UnmanagedType.LPWStr)] string pwszUserAgent,
            int dwAccessType,
            [MarshalAs(UnmanagedType.LPWStr)] string pwszProxyName,
            [MarshalAs(UnmanagedType.LPWStr)] string pwszProxyBypass,
            int dwFlags
            );

        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern IntPtr WinHttpConnect(
            IntPtr hSession,
            [MarshalAs(UnmanagedType.LPWStr)] string pswzServerName,
            Int16 nServerPort,
            int dwReserved
            );

        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern IntPtr WinHttpOpenRequest(
            IntPtr hConnect,
            [MarshalAs(UnmanagedType.LPWStr)] string pwszVerb,
            [MarshalAs(UnmanagedType.LPWStr)] string pwszObjectName,
            [MarshalAs(UnmanagedType.LPWStr)] string pwszVersion,
            [MarshalAs(UnmanagedType.LPWStr)] string pwszReferrer,
            ref byte[] ppwszAcceptTypes,
            int dwFlags
            );

        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern bool WinHttpSendRequest(
            IntPtr hRequest,
            string pwszHeaders,
            int dwHeadersLength,
            IntPtr lpOptional,
            uint dwOptionalLength,
            uint dwTotalLength,
            int dwContext
            );

        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern bool WinHttpCloseHandle(IntPtr hInternet);

        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern bool WinHttpSetTimeouts(IntPtr hInternet, int dwResolveTimeout, int dwConnectTimeout, int dwSendTimeout, int dwReceiveTimeout);

        /// <summary>
        /// Reads data for a specified request.
        /// </summary>
        /// <param name="hRequest">Handle to the request. This handle must be returned by WinHttpOpenRequest.</param>
        /// <param name="lpReserved">Reserved.</param>
        /// <returns>Returns TRUE if it succeeds, or FALSE if it does not.</returns>
        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern bool WinHttpReceiveResponse(IntPtr hRequest, int lpReserved);

        /// <summary>
        /// Returns the amount of data available to read.
        /// </summary>
        /// <param name="hRequest">Handle to the request. This handle must be returned by WinHttpOpenRequest</param>
        /// <param name="lpdwNumberOfBytesAvailable">LPDWORD</param>
        /// <returns>If WinHttpQueryDataAvailable is successful, the function returns TRUE.</returns>
        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern bool WinHttpQueryDataAvailable(IntPtr hRequest, ref uint lpdwNumberOfBytesAvailable);

        /// <summary>
        /// Reads data from a handle opened by the WinHttpOpenRequest function.
        /// </summary>
        /// <param name="hRequest">Handle to the request. This handle must be returned by WinHttpOpenRequest.</param>
        /// <param name="lpBuffer">Pointer to a buffer that receives the data.</param>
        /// <param name="dwNumberOfBytesToRead">Number of bytes to be read.</param>
        /// <param name="lpdwNumberOfBytesRead">Pointer to a variable that receives the number of bytes read.</param>
        /// <returns>Returns TRUE if it succeeds, or FALSE if it does not.</returns>
        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern bool WinHttpReadData(IntPtr hRequest, [Out] byte[] lpBuffer, uint dwNumberOfBytesToRead, ref uint lpdwNumberOfBytesRead);

        /// <summary>
        /// Gets the configured Internet Explorer proxy information for the calling application.
        /// </summary>
        /// <param name="pProxyConfig">Address of a WINHTTP_CURRENT_USER_IE_PROXY_CONFIG structure that receives the Internet Explorer proxy-related settings.</param>
        /// <returns></returns>
        [DllImport("winhttp.dll", SetLastError = true)]
        static private extern bool WinHttpGetIEProxyConfigForCurrentUser(ref WINHTTP_CURRENT_USER_IE_PROXY_CONFIG pProxyConfig);

        // <summary>
        /// Stores Internet Explorer proxy settings for the current user.
        /// <para>http://msdn.microsoft.com/en-us/library/windows/desktop/aa384253%28v=vs.85%29.aspx</para>
        /// </summary>
        public struct WINHTTP_CURRENT_USER_IE_PROXY_CONFIG
        {

            [MarshalAs(UnmanagedType.Bool)]
            /// <summary>
            /// If TRUE, the configuration of the Internet Explorer will be detected automatically.
            /// </summary>
            public bool AutoDetect;

            [MarshalAs(UnmanagedType.LPWStr)]
            /// <summary>
            /// The PAC file to use to resolve proxies.
            /// </summary>
            public string AutoConfigUrl;

            [MarshalAs(UnmanagedType.LPWStr)]
            /// <summary>
            /// The Web proxy server to use. You can specify the name of a single Web proxy server, use a format similar to the one used to declare proxy servers on a LAN, or specify different Web proxy servers for different protocols. For more information, see Remarks.
            /// </summary>
            public string Proxy;

            [MarshalAs(UnmanagedType.LPWStr)]
            /// <summary>
            /// A semicolon-separated list of optional strings that indicate which host names and IP addresses should be accessed as DIRECT connections instead of using the proxy server. The string can contain the word "<local>", which matches any host name without a period.
            /// </summary>
            public string ProxyBypass;

        }

        /// <summary>
        /// Describes status of network connections.
        /// <para>http://msdn.microsoft.com/en-us/library/windows/desktop/aa384702%28v=vs.85%29.aspx</para>
        /// </summary>
        /// <param name="Flags">Reference to a DWORD-value, which describes the type of the internet connection. The following values can be evaluated via a bit-wise operation: 
        /// Value      | Meaning
        /// -------    | -------
        /// MODEM 0x1  | Connection through a modem.
        /// LAN - 0x2  | Connection through a local area network (LAN).
        /// PROXY - 0x4| Connection through a proxy server.
        /// </param>
        /// <param name="ReservedValue">Reserved.</param>
        /// <returns>Returns TRUE or FALSE, depending on the availability of an active internet connection.</returns>
        [DllImport("wininet.dll")]
        static private extern bool InternetGetConnectedState(out int Flags, int ReservedValue);

        [FlagsAttribute]
        private enum ConnectionStates : int
        {
            Modem = 0x1,
            LAN = 0x2,
            Proxy = 0x4,
            RasInstalled = 0x10,
            Offline = 0x20,
            Configured = 0x40
        };

        #endregion

        #region "waithandle and net timeout"

        /// <summary>
        /// Wait handle to wait for the response.
        /// </summary>
        private static EventWaitHandle _waitHandle = null;

        /// <summary>
        /// Timeout for generell for httprequests
        /// </summary>
        private static int _netTimeoutGeneral = 3000; // in ms

        #endregion

        /// <summary>
        /// class containing data of current request
        /// </summary>
        private RequestState _requestState;

        /// <summary>
        /// Container containing the cookies of the current user
        /// </summary>
        private CookieContainer _cookieContainer;

        /// <summary>
        /// Contains the result for net authentification
        /// </summary>
        private bool _authenticationDone;

        /// <summary>
        /// Number of Retries to check for timout
        /// </summary>
        private int _retries = 5;

        /// <summary>
        /// Gets a value indicating whether the net authentication succeeded
        /// </summary>
        public bool AuthenticationDone
        {
            get { return this._authenticationDone; }
        }

        /// <summary>
        /// Variable to hold the Uri for Serial keys request
        /// </summary>
        private string _uriAcsRequest = NetConstants.sUriAcsRequest;

        /// <summary>
        /// Variable to hold the Uri for network authentification
        /// </summary>
        private string _uriAcsListRequest = NetConstants.sUriAcsListRequest;

        /// <summary>
        /// Variable to hold the Uri for network serialchecker
        /// </summary>
        private string _uriAuth = NetConstants.sUriAuth;

        /// <summary>
        /// Variable to hold the Uri for network serialchecker
        /// </summary>
        private string _uriSerialCheck = NetConstants.sUriSerialCheck;

        /// <summary>
        /// Variable to hold the Uri for network user registration
        /// </summary>
        private string _uriRegisterUser = NetConstants.sUriRegisterUser;

        /// <summary>
        /// Variable to hold the Uri for network user status checker
        /// </summary>
        private string _uriUsrStatusChk = NetConstants.sUriUserStatusCheck;

        /// <summary>
        /// Variable to hold the Uri for latest pm version check
        /// </summary>
        private string _uriLatestPMVersion = NetConstants.sUriLatestPMVersion;

        #endregion

        #region "public NetCom functions"

        /// <summary>
        /// Needs to be run after the authentication was successfull
        /// </summary>
        /// <param name="oResult">Object to store results</param>
        public void GetACSList( BackgroundWorker oBGWorker, object oResult )
        {
            if( oBGWorker == null )
                throw new ArgumentNullException( "oBGWorker" );

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            Logger.Log( LogSeverities.Info,
                        LogCategories.General,
                        () => Resources.Information.NetGetACSList );

            if( this._cookieContainer != null && this._cookieContainer.Count == 0 )
                throw new AuthenticationException();

            String oURI = CommonFunctions.CreateURL( _uriAcsListRequest,
                (new String[] {"1.0.1"}) );

            AsyncCallback oCallBack = new AsyncCallback( this.ReceivedACSList );

            this.RequestNetData( oBGWorker,
                oURI,
                oCallBack,
                oResult );

        } // GetACSList

        /// <summary>
        /// Needs to be run after the authentication was successfull
        /// </summary>
        /// <param name="oResult">Object to store results</param>
        private void ReceivedACSList( IAsyncResult oResult )
        {
            Logger.Log( LogSeverities.Info,
                        LogCategories.General,
                        () => Resources.Information.NetGotACSList );

            try
            {

                this.HandleXMLData( oResult, NetComDataType.ACSList );

            } catch( Exception e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotReceiveACSList,
                            (new String[] { e.Message }) );
            }

        } // ReceivedACSList()

        /// <summary>
        /// Needs to be run after the authentication was successfull
        /// </summary>
        /// <param name="oResult">Object to store results. Needs to be a List<Object></param>
        public void GetACSFiles( BackgroundWorker oBGWorker, List<ACSAppID> lApps, object oResult )
        {
            if( oBGWorker == null )
                throw new ArgumentNullException( "oBGWorker" );

            if( lApps == null )
                throw new ArgumentNullException( "lApps" );

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            if( this._cookieContainer != null && this._cookieContainer.Count == 0 )
            {
                Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Errors.NetNotSignedIn );

                throw new AuthenticationException();
            }

            AsyncCallback oCallBack = new AsyncCallback( this.ReceivedACSFiles );

            foreach( ACSAppID oApp in lApps )
            {

                Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetGetACSFiles,
                            new String[] { oApp.AppGUID } );

                // Check, whether in background mode and a cancel was requested...
                if( oBGWorker.CancellationPending )
                {

                    oResult = null;

                    throw new OperationCanceledException();

                } // END if(oBGWorker.CancellationPending)

                String oURI = CommonFunctions.CreateURL( _uriAcsRequest,
                    new String[] { oApp.AppGUID, oApp.AppRevision } );

                List<ACSDataExchange> l = oResult as List<ACSDataExchange>;
                int nCount = l.Count;

                this.RequestNetData( oBGWorker,
                    oURI,
                    oCallBack,
                    oResult );

                // Stamp only an entry that this request added
                if( l.Count > nCount )
                {
                    l[l.Count - 1].TimeStamp = oApp.AppTimeStamp;
                    l[l.Count - 1].GUID = oApp.AppGUID;
                }

            } // END foreach(...)

        } // GetACSFiles()

        /// <summary>
        /// Needs to be run after the authentication was successfull
        /// </summary>
        /// <param name="oResult">Object to store results. Needs to be a List<Object></param>
        private void ReceivedACSFiles( IAsyncResult oResult )
        {

            Logger.Log( LogSeverities.Info,
                        LogCategories.General,
                        () => Resources.Information.NetGotACSFile );

            this.HandleXMLData( oResult, NetComDataType.ACSFiles );

        } // ReceivedACSFiles()

        /// <summary>
        /// Authenticates on the server. Is used to setting up the session.
        /// </summary>
        /// <param name="sUser">Username</param>
        /// <param name="sPassword">Password</param>
        /// <param name="oResult">Object to store results. Needs to be a List<Object></param>
        public void Authenticate( BackgroundWorker oBGWorker, string sUser, string sPassword, object oResult )
        {

            if( oBGWorker == null )
                throw new ArgumentNullException( "oBGWorker" );

            if( string.IsNullOrEmpty( sUser ) )
                throw new ArgumentNullException( "sUser" );

            if( string.IsNullOrEmpty( sPassword ) )
                throw new ArgumentNullException( "sPassword" );

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            if( !this.CheckOnlineStatus() )
                throw new WebException( NetExceptionErrorCodes.sExceptionNoConnection );

            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetUserStatus );

            string s = CommonFunctions.CreateURL( _uriUsrStatusChk, new string[] { sUser,
                sPassword } );
            AsyncCallback oCallBack = new AsyncCallback( this.ReceivedUserStatus );
            this.RequestNetData( oBGWorker,
                s,
                oCallBack,
                oResult );

            List<ACSDataExchange> oDataEx = oResult as List<ACSDataExchange>;
            if( oDataEx == null || oDataEx.Count == 0 )
            {
                _waitHandle.Close();
                throw new WebException( NetExceptionErrorCodes.sExceptionUserStatus );
            }

            // if the user is not active...
            if( oDataEx[0].DataType == NetComDataType.Status && oDataEx[0].Status == NetComStatus.notactive )
            {
                _waitHandle.Close();
                throw new WebException( NetExceptionErrorCodes.sExceptionUserStatusNotActive );
            } // if


            // Check for unknown status
            if( oDataEx[0].DataType == NetComDataType.Status && oDataEx[0].Status == NetComStatus.unknown )
            {
                _waitHandle.Close();
                throw new WebException( NetExceptionErrorCodes.sExceptionUserStatusUnknown );
            } // if

            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetAuth );

            s = CommonFunctions.CreateURL( _uriAuth, new string[] { sUser,
                sPassword } );
            oCallBack = new AsyncCallback( this.ReceivedAuthResp );
            this.RequestNetData( oBGWorker,
                s,
                oCallBack,
                oResult );

            if( oDataEx.Count > 1 && oDataEx[1].DataType == NetComDataType.Status && oDataEx[1].Status == NetComStatus.failed )
            {
                _waitHandle.Close();
                throw new AuthenticationException();
            }


            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetAuthSuccess );

        } // Authenticate()

        /// <summary>
        /// Checks the online status by pinging the PM server
        /// </summary>
        /// <returns>True if online</returns>
        private bool CheckOnlineStatus()
        {

            return NetCom.CheckOnlineStatus( NetConstants.sOnlinePMCheck, true, NetConstants.sOnlinePMResponse );
        } // CheckOnlineStatus

        /// <summary>
        /// Gets the response
        /// </summary>
        /// <param name="oResult">IAsyncResult</param>
        private void ReceivedAuthResp( IAsyncResult oResult )
        {

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            RequestState state = (RequestState)oResult.AsyncState;

            HttpWebResponse oWReq = null;

            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetAuthResponse );

            try
            {
                oWReq = (HttpWebResponse)state.Request.EndGetResponse( oResult );
            } catch( WebException e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            } catch( SocketException e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            }

            System.IO.StreamReader reader = new System.IO.StreamReader( oWReq.GetResponseStream() );
            string s = reader.ReadToEnd();
            if( s == NetConstants.sNetLoginVld )
                this._authenticationDone = true;

            this._cookieContainer.Add( oWReq.Cookies );
            reader.Close();
            oWReq.Close();

            List<ACSDataExchange> oLD = state.Data as List<ACSDataExchange>;
            oLD.Add( new ACSDataExchange( ( s == NetConstants.sNetLoginVld ) ? NetComStatus.valid : NetComStatus.failed,
                NetComDataType.Status ) );

            // Check whether the click is not valid => rollback
            if( s != NetConstants.sNetLoginVld )
                this._cookieContainer = new CookieContainer();

            _waitHandle.Set();
        } // ReceivedAuthResp()

        /// <summary>
        /// Gets the response of the user Status
        /// </summary>
        /// <param name="oResult">IAsyncResult</param>
        private void ReceivedUserStatus( IAsyncResult oResult )
        {
            if( oResult == null )
                throw new ArgumentNullException( "oResult" );


            RequestState state = (RequestState)oResult.AsyncState;
            HttpWebResponse oWReq = null;

            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetUserStatusResponse );

            // Get Response from net...
            try
            {
                oWReq = (HttpWebResponse)state.Request.EndGetResponse( oResult );
            } catch( WebException e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            } catch( SocketException e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            }

            // Handle the response
            System.IO.StreamReader reader = new System.IO.StreamReader( oWReq.GetResponseStream() );
            string s = reader.ReadToEnd();
            reader.Close();
            oWReq.Close();

            List<ACSDataExchange> oLD = null;

            // If user is registered and activated...
            if( s == NetConstants.sNetUsrStatActive )
            {
                oLD = state.Data as List<ACSDataExchange>;
                // Ready to reveive more data => Set wait flag to false
                oLD.Add( new ACSDataExchange( NetComStatus.active,
                NetComDataType.Status ) );
                ( (RequestState)oResult.AsyncState ).Request = null;
                ( (RequestState)oResult.AsyncState ).Data = null;
                _waitHandle.Set();
                return;
            }// if
            else if( s == NetConstants.sNetUsrStatNotActive )
            {

                oLD = state.Data as List<ACSDataExchange>;
                oLD.Add( new ACSDataExchange( NetComStatus.notactive,
                NetComDataType.Status ) );
                ( (RequestState)oResult.AsyncState ).Request = null;
                ( (RequestState)oResult.AsyncState ).Data = null;
                _waitHandle.Set();
                return;
            }// else if
            else if( s == NetConstants.sNetUsrStatUnknown )
            {

                oLD = state.Data as List<ACSDataExchange>;
                oLD.Add( new ACSDataExchange( NetComStatus.unknown,
                NetComDataType.Status ) );
                ( (RequestState)oResult.AsyncState ).Request = null;
                ( (RequestState)oResult.AsyncState ).Data = null;
                _waitHandle.Set();
                return;
            }// else if

            (((RequestState)oResult.AsyncState)).Request = null;
            (((RequestState)oResult.AsyncState)).Data = null;
            _waitHandle.Set();
        } // ReceivedUserStatus()

        /// <summary>
        /// Checks an URI for its existance using an Winhttp based test. This test takes the system proxy into account.
        /// <para>http://msdn.microsoft.com/de-de/library/windows/desktop/aa382925%28v=vs.85%29.aspx</para>
        /// </summary>
        /// <param name="sURI">http-Address</param>
        /// <param name="bContentCheck">If true, it additionally checks, if the response matches some given data.</param>
        /// <param name="sData">The data, expected to be retrieved.</param>
        /// <returns></returns>
        public static bool CheckOnlineStatus( string sURI, bool bContentCheck, string sData )
        {

            if( string.IsNullOrEmpty( sURI ) ) throw new ArgumentNullException( "sURI" );

            if( bContentCheck && sData == null ) throw new ArgumentNullException( "sData" );


            int nFlags = 0;
            if( !InternetGetConnectedState( out nFlags, 0 ) )
                return false;


            // Microsofts Winhttp API
            WINHTTP_CURRENT_USER_IE_PROXY_CONFIG oProxySettings = new WINHTTP_CURRENT_USER_IE_PROXY_CONFIG();
            WinHttpGetIEProxyConfigForCurrentUser( ref oProxySettings );
            string sProxy = null;
            string sProxyByPass = null;
            int dwAcessType = WINHTTP_ACCESS_TYPE_DEFAULT_PROXY;
            if( oProxySettings.Proxy != null )
            {
                sProxy = oProxySettings.Proxy;
                sProxyByPass = oProxySettings.ProxyBypass;
                dwAcessType = WINHTTP_ACCESS_TYPE_NAMED_PROXY;
            }

            IntPtr hWinhttpRequest = IntPtr.Zero;
            IntPtr hWinhttpSession = IntPtr.Zero;
            IntPtr hWinhttpConnection = IntPtr.Zero;


            string sAddress = sURI;
            sAddress = sAddress.Contains( @"://" ) ? sAddress.Substring( sAddress.IndexOf( @"://" ) + @"://".Length ) : sAddress;
            sAddress = sAddress.StartsWith( "www." ) ? sAddress.Substring( sAddress.IndexOf( "www." ) + "www.".Length ) : sAddress;

            string sServer = sAddress.Contains( "/" ) ? sAddress.Substring( 0, sAddress.IndexOf( '/' ) ) : sAddress;
            string sSubserver = sAddress == sServer ? "" : sAddress.Substring( sServer.Length );

            try
            {

                // Session/Context anlegen
                hWinhttpSession = WinHttpOpen(
                    NetConstants.sPMAgent,
                    dwAcessType,
                    sProxy,
                    sProxyByPass,
                    0
                );

                if( hWinhttpSession == IntPtr.Zero )
                    return false;


                WinHttpSetTimeouts(
                    hWinhttpSession,
                    _netTimeoutGeneral, //ResolveTimeOut
                    _netTimeoutGeneral, //ConnectTimeOut
                    _netTimeoutGeneral, //SendTimeOut
                    _netTimeoutGeneral  //RecieveTimeOut
                );

                hWinhttpConnection = WinHttpConnect(
                    hWinhttpSession,
                    sServer,            // URI (Servername der Zielseite)
                    80,                 // HTTP
                    0
                );


                if( hWinhttpConnection == IntPtr.Zero )
                    return false;


                byte[] btAcceptTypes = null;

                hWinhttpRequest = WinHttpOpenRequest(
                    hWinhttpConnection,
                    NetConstants.sNetMethodGET,
                    sSubserver,     // Suburl an der Zielseite
                    null,
                    null,
                    ref btAcceptTypes,
                    0
                );


                if( !WinHttpSendRequest(
                        hWinhttpRequest,
                        null, 0, System.IntPtr.Zero, 0, 0, 0 ) )
                {
                    return false;
                }


                if( bContentCheck )
                {
                    if( !WinHttpReceiveResponse( hWinhttpRequest, 0 ) )
                    {
                        return false;
                    }


                    StringBuilder strBuilder = new StringBuilder();

                    uint uiBytesAvailable = 0;
                    uint uiBytesRead = 0;

                    do
                    {

                        uiBytesAvailable = 0;
                        if( !WinHttpQueryDataAvailable( hWinhttpRequest, ref uiBytesAvailable ) )
                        {
                            return false;
                        }


                        byte[] btBuffer = new byte[uiBytesAvailable];
                        if( !WinHttpReadData( hWinhttpRequest, btBuffer, uiBytesAvailable, ref uiBytesRead ) )
                        {
                            return false;
                        }


                        string s = String.Empty;
                        try
                        {
                            s = Encoding.ASCII.GetString( btBuffer );
                        } catch( Exception )
                        {
                            break;
                        }
                        strBuilder.Append( s );

                    } while( uiBytesAvailable > 0 );

                    if( sData.ToLower() != strBuilder.ToString().ToLower() )
                        return false;
                } // bContentCheck
            } finally
            {
                if( hWinhttpRequest != IntPtr.Zero )
                    WinHttpCloseHandle( hWinhttpRequest );

                if( hWinhttpConnection != IntPtr.Zero )
                    WinHttpCloseHandle( hWinhttpConnection );

                if( hWinhttpSession != IntPtr.Zero )
                    WinHttpCloseHandle( hWinhttpSession );
            }

            return true;
        } // CheckOnlineStatus


        /// <summary>
        /// Registers a new user on the server.
        /// </summary>
        /// <param name="sEmail">Email</param>
        /// <param name="sUserName">Username</param>
        /// <param name="sPassWord">Password</param>
        /// <param name="sFirstName">Firstname</param>
        /// <param name="sLastName">Lastname</param>
        /// <param name="bNewsLetter">Receive newsletter</param>
        /// <param name="oResult">Object to store results</param>
        public void RegisterUser( BackgroundWorker oBGWorker,
                                  string sEmail,
                                  string sUserName,
                                  string sPassWord,
                                  string sFirstName,
                                  string sLastName,
                                  bool bNewsLetter,
                                  string sLangLCID,
                                  object oResult )
        {

            if( oBGWorker == null )
                throw new ArgumentNullException( "oBGWorker" );

            if( string.IsNullOrEmpty( sUserName ) )
                throw new ArgumentNullException( "sUserName" );

            if( string.IsNullOrEmpty( sPassWord ) )
                throw new ArgumentNullException( "sPassWord" );

            if( string.IsNullOrEmpty( sEmail ) )
                throw new ArgumentNullException( "sEmail" );

            if( sFirstName == null )
                throw new ArgumentNullException( "sFirstName" );

            if( sLastName == null )
                throw new ArgumentNullException( "sLastName" );

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetRegisterUser,
                            new String[] { sUserName } );

            if( !this.CheckOnlineStatus() )
                throw new WebException( NetExceptionErrorCodes.sExceptionNoConnection );

            string s = CommonFunctions.CreateURL( _uriRegisterUser,
                new string[] { sEmail,
                    sUserName,
                    sPassWord,
                    sFirstName,
                    sLastName,
                    (bNewsLetter ? NetConstants.sNetTrueString : NetConstants.sNetFalseString),
                    sLangLCID } );
            AsyncCallback oCallBack = new AsyncCallback( this.ReceivedRegResp );
            this.RequestNetData( oBGWorker,
                s,
                oCallBack,
                oResult );

            List<ACSDataExchange> oDataEx = oResult as List<ACSDataExchange>;
            if( oDataEx == null || oDataEx.Count == 0 || ( oDataEx[0].DataType ==
                NetComDataType.Status && oDataEx[0].Status != NetComStatus.registered ) )
            {
                _waitHandle.Close();
                throw new WebException( NetExceptionErrorCodes.sExceptionRegFailed );
            } // if

        } // RegisterUser

        /// <summary>
        /// Receives the response from RegisterUser
        /// </summary>
        /// <param name="oResult">IAsyncResult</param>
        private void ReceivedRegResp( IAsyncResult oResult )
        {
            if( oResult == null )
                throw new ArgumentNullException( "oResult" );


            RequestState oRS = (RequestState)oResult.AsyncState;

            HttpWebResponse oHTTPResponse = null;

            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetRegisterUserResponse );

            try
            {
                oHTTPResponse = (HttpWebResponse)oRS.Request.EndGetResponse( oResult );
            } catch( WebException e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            } catch( SocketException e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            } catch( Exception e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            }

            System.IO.StreamReader reader = new System.IO.StreamReader( oHTTPResponse.GetResponseStream() );
            string s = reader.ReadToEnd();
            reader.Close();
            oHTTPResponse.Close();
            string[] saResponse = s.Split( NetConstants.cSeperator );

            List<ACSDataExchange> oLD = oRS.Data as List<ACSDataExchange>;

            if( oLD == null )
            {
                _waitHandle.Set();
                return;
            } // if

            if( Array.Find( saResponse, ( string str ) => str.Equals( NetConstants.sNetRegSuccess ) ) != null )
            {
                oLD.Add( new ACSDataExchange( NetComStatus.registered, NetComDataType.Status ) );
                _waitHandle.Set();
                return;
            } // if

            // Checking user and email exist already
            if( Array.Find( saResponse, ( string str ) => str.Equals( NetConstants.sNetRegEmailExists ) ) != null )
            {
                oLD.Add( new ACSDataExchange( NetComStatus.email_already_exists, NetComDataType.Status ) );
            } // if

            if( Array.Find( saResponse, ( string str ) => str.Equals( NetConstants.sNetRegUNameExists ) ) != null )
            {
                oLD.Add( new ACSDataExchange( NetComStatus.username_already_exists, NetComDataType.Status ) );
            } // if


            // Checking Fields compatible
            if( Array.Find( saResponse, ( string str ) => str.Equals( NetConstants.sNetRegPassNotComp ) ) != null )
            {
                oLD.Add( new ACSDataExchange( NetComStatus.password_not_compatible, NetComDataType.Status ) );
            } // if

            if( Array.Find( saResponse, ( string str ) => str.Equals( NetConstants.sNetRegUNameNotComp ) ) != null )
            {
                oLD.Add( new ACSDataExchange( NetComStatus.username_not_compatible, NetComDataType.Status ) );
            } // if

            if( Array.Find( saResponse, ( string str ) => str.Equals( NetConstants.sNetRegEmailNotComp ) ) != null )
            {
                oLD.Add( new ACSDataExchange( NetComStatus.email_not_compatible, NetComDataType.Status ) );
            } // if

            // If nothing aof this was done, an unknown error occured
            if( Array.Find( saResponse, ( string str ) => str.Equals( NetConstants.sNetRegFailed ) ) != null )
            {
                oLD.Add( new ACSDataExchange( NetComStatus.failed, NetComDataType.Status ) );
            } // if

            _waitHandle.Set();
        } // ReceivedRegResp()

        /// <summary>
        /// Checks the validity of the serialkeys over the net
        /// <para>This method BLOCK until the request result is given</para>
        /// </summary>
        /// <param name="loKeys">List of serialkeys which should be checked</param>
        /// <param name="oBGWorker">BackgroundWorker</param>
        /// <param name="oResult">Object to store results. Needs to be a List<Object></param>
        public void CheckSerials( BackgroundWorker oBGWorker, List<PMLicenseKey> loKeys, object oResult )
        {

            if( oBGWorker == null )
                throw new ArgumentNullException( "oBGWorker" );

            if( loKeys == null )
                throw new ArgumentNullException( "loKeys" );

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );


            // Messaging...
            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetCheckSerials );

            // Create Asynchronous request, which calls ReceivedSerialChkResp, when response is received.
            AsyncCallback oCallBack = new AsyncCallback( this.ReceivedSerialChkResp );

            List<ACSDataExchange> oLCL = oResult as List<ACSDataExchange>;

            if( oLCL == null )
                throw new ArgumentNullException( "oResult" );

            oLCL.Insert( 0, new ACSDataExchange( new Dictionary<String, String>(), NetComDataType.Serial ) );

            if( loKeys.Count == 0 )
            {

                Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsNoLicense );

                String sURI = CommonFunctions.CreateURL( this._uriSerialCheck, new String[] { String.Empty } );

                this.RequestNetData( oBGWorker,
                    sURI,
                    oCallBack,
                    oResult );
            } // if
            else
            {

                foreach( PMLicenseKey oKey in loKeys )
                {

                    // Check, whether in background mode and a cancel was requested...
                    if( oBGWorker.CancellationPending )
                    {

                        oResult = null;

                        throw new OperationCanceledException();

                    } // END if(oBGWorker.CancellationPending)


                    String sURI = CommonFunctions.CreateURL( this._uriSerialCheck, new String[] { oKey.SerialNumber } );

                    oLCL[0].Data = oKey;

                    this.RequestNetData( oBGWorker,
                        sURI,
                        oCallBack,
                        oResult );
                } // END foreach(...)
            } // END else

            _waitHandle.Set();

        } // CheckSerials()

        /// <summary>
        /// Obtains the Response of CheckSerials()
        /// </summary>
        /// <param name="oResult">IAsyncResult</param>
        private void ReceivedSerialChkResp( IAsyncResult oResult )
        {
            if( oResult == null )
                throw new ArgumentNullException( "oResult" );


            RequestState oS = (RequestState)oResult.AsyncState;

            Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Information.NetCheckSerialsResponse );


            HttpWebResponse oRespWebRequest = null;
            try
            {

                oRespWebRequest = (HttpWebResponse)oS.Request.EndGetResponse( oResult );
            } catch( WebException e )
            {
                Logger.Log( LogSeverities.Debug,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            } catch( SocketException e )
            {
                Logger.Log( LogSeverities.Debug,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            } catch( Exception e )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Set();
                return;
            } // catch

            System.IO.StreamReader reader = new System.IO.StreamReader( oRespWebRequest.GetResponseStream() );
            string s = reader.ReadToEnd();
            reader.Close();
            oRespWebRequest.Close();

            List<ACSDataExchange> oLD = oS.Data as List<ACSDataExchange>;

            if( oLD == null )
            {
                _waitHandle.Set();
                return;
            } // if

            PMLicenseKey oSCO = oLD[0].Data as PMLicenseKey;

            if( oSCO == null )
            {
                _waitHandle.Set();
                return;
            } // if

            ( oSCO ).Status = LicenseStatus.UNINITIALIZED;

            // Serial is expired...
            if( s == NetConstants.sNetSerialExpired )
            {// Serial expired ...

                if( oSCO != null )
                {
                    oSCO.Status = LicenseStatus.EXPIRED;

                    Logger.Log( LogSeverities.Warning,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsExpired,
                            new String[] { oSCO.SerialNumber } );
                } // if
                else
                {
                    Logger.Log( LogSeverities.Warning,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsAccountExpired );
                } // else

                _waitHandle.Set();

                return;
            } // if
            else if( s == NetConstants.sNetSerialBanned )
            {// Serial banned...

                oSCO.Status = LicenseStatus.BANNED;
                _waitHandle.Set();
                return;
            } // if
            else if( s == NetConstants.sNetSerialNoSerial )
            {
                Logger.Log( LogSeverities.Warning,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsNoSerial );
                _waitHandle.Set();
                return;

            } // else if
            else if( s == NetConstants.sNetSerialUnknown )
            {
                Logger.Log( LogSeverities.Warning,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsUnknown,
                            new String[] { oSCO.SerialNumber } );

                oSCO.Status = LicenseStatus.UNKNOWN;

                _waitHandle.Set();

                return;
            } // else if
            else if( s == NetConstants.sNetSerialDeactivated )
            {// Serial deactivated...

                Logger.Log( LogSeverities.Warning,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsDeactivated,
                            new String[] { oSCO.SerialNumber } );

                oSCO.Status = LicenseStatus.DEACTIVATED;

                _waitHandle.Set();

                return;
            } // if
            else if( s == NetConstants.sNetSerialValid )
            {// Serial is valid...

                Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsValid,
                            new String[] { oSCO.SerialNumber } );

                oSCO.Status = LicenseStatus.VALID;
            } // else if
            else if( s == NetConstants.sNetSerialEvalValid )
            {// Valid Eval Serial

                Logger.Log( LogSeverities.Info,
                            LogCategories.General,
                            () => Resources.Warnings.NetCheckSerialsEvalValidUser );


                oSCO.Status = LicenseStatus.VALID;

            }

            if( s == NetConstants.sNetSerialEvalExpired )
            {// Serial expired ...

                oSCO.Status = LicenseStatus.EXPIRED;

            }
            else if( s == NetConstants.sNetSerialEvalBanned )
            {// Serial banned...

                oSCO.Status = LicenseStatus.BANNED;
            }
            else if( s == NetConstants.sNetSerialEvalUnknown )
            {// Serial Unknown...

                oSCO.Status = LicenseStatus.UNKNOWN;

            }
            else if( s == NetConstants.sNetSerialEvalDeactivated )
            {// Serial deactivated...

                oSCO.Status = LicenseStatus.DEACTIVATED;
            }

            _waitHandle.Set();
            return;
        } // ReceivedSerialChkResp()


        #endregion

        #region "private functions"

        /// <summary>
        /// Async request to get the Net Data
        /// </summary>
        /// <param name="sRequestUri">RequestUri</param>
        /// <param name="oCallBack">AsyncCallback provides after completion the response</param>
        /// <param name="oResult">Storage for the read-in data</param>
        private void RequestNetData( BackgroundWorker oBGWorker, string sRequestUri, AsyncCallback oCallBack, object oResult )
        {

            if( string.IsNullOrEmpty( sRequestUri ) )
                throw new ArgumentNullException( "sRequestUri" );

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            if( oCallBack == null )
                throw new ArgumentNullException( "oCallBack" );

            _waitHandle = new ManualResetEvent( false );

            if( this._cookieContainer == null )
                this._cookieContainer = new CookieContainer();

            HttpWebRequest oWReq = null;

            // Catching errors while creating the request
            try
            {
                oWReq = (HttpWebRequest)WebRequest.Create( sRequestUri );
            } catch( Exception e )
            {

                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotConnect,
                            new String[] { sRequestUri.Split( '?' )[0], e.Message } );
                _waitHandle.Close();
                throw;
            }


            //1 cookie only, image for all users
            oWReq.CookieContainer = this._cookieContainer;
            //set method get
            oWReq.Method = NetConstants.sNetMethodGET;
            oWReq.UserAgent = NetConstants.sPMAgent;

            this._requestState = new RequestState( oWReq, oResult, sRequestUri );

            IAsyncResult oResultAsync = null;

            try
            {
                oResultAsync = oWReq.BeginGetResponse( new AsyncCallback( oCallBack.Invoke ),
                this._requestState );
            } catch( Exception e )
            {

                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { e.Message } );
                _waitHandle.Close();
                return;
            }// catch

            //wait for callback
            // use periodically check for cancel and wight each time
            int i = 0;
            while( !oResultAsync.IsCompleted )
            {
                // Check, whether in background mode and a cancel was requested...
                if( oBGWorker.CancellationPending )
                {

                    oResult = null;

                    throw new OperationCanceledException();

                } // END if(oBGWorker.CancellationPending)

                _waitHandle.WaitOne(); //Blocks the current thread until the current WaitHandle receives a signal.

                Application.DoEvents();

                //break when time out has reached...
                if( ( i = i + 1 ) == _retries )
                {
                    _waitHandle.Set();

                    _requestState.Request.Abort();
                    throw new TimeoutException();
                }
            }
        } // RequestNetData()

        /// <summary>
        /// Handles the XML Data structure
        /// </summary>
        /// <param name="oResult">IAsyncResult</param>
        private void HandleXMLData( IAsyncResult oResult, NetComDataType eType )
        {

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            System.IO.Stream streamResult = null;
            System.IO.StreamReader streamRead = null;
            string xmlContent = null;
            HttpWebResponse oWResp = null;

            try
            {
                // Get stream response from uri
                RequestState state = (RequestState)oResult.AsyncState;
                List<ACSDataExchange> oLD = state.Data as List<ACSDataExchange>;

                // Catching errors while getting the response
                try
                {
                    oWResp = (HttpWebResponse)state.Request.EndGetResponse( oResult );
                } catch( WebException e )
                {
                    Logger.Log( LogSeverities.Error,
                                LogCategories.General,
                                () => Resources.Errors.NetCouldNotGetResp,
                                new String[] { e.Message } );
                    return;
                } catch( SocketException e )
                {
                    Logger.Log( LogSeverities.Error,
                                LogCategories.General,
                                () => Resources.Errors.NetCouldNotGetResp,
                                new String[] { e.Message } );
                    return;
                }

                if( oWResp.Cookies.Count > 0 )
                    this._cookieContainer.Add( oWResp.Cookies );

                // Get the response as description of the applicationsets
                try
                {
                    streamResult = oWResp.GetResponseStream();
                    streamRead = new System.IO.StreamReader( streamResult );
                    xmlContent = streamRead.ReadToEnd();
                } catch( Exception e )
                {
                    Logger.Log( LogSeverities.Error,
                                LogCategories.General,
                                () => Resources.Errors.NetCouldNotReadStream,
                                new String[] { e.Message } );
                    return;
                }

                // Create xmldocument
                if( eType == NetComDataType.ACSList )
                {
                    try
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml( xmlContent );

                        oLD.Add( new ACSDataExchange( xmlDocument, eType ) );
                    } catch( Exception e )
                    {
                        Logger.Log( LogSeverities.Error,
                                    LogCategories.General,
                                    () => Resources.Errors.NetCouldNotHandleXML,
                                    new String[] { e.Message } );
                        return;
                    } // catch
                } // if
                else
                {
                    oLD.Add( new ACSDataExchange( xmlContent, eType ) );
                } // else

            } finally
            {

                if( streamResult != null )
                    streamResult.Close();

                if( streamRead != null )
                    streamRead.Close();

                _waitHandle.Set();
            } // finally

        } // HandleXMLData()

        #endregion

        #region "authentication handling"

        /// <summary>
        /// Resets the authentication and the cookie container. Needs to be done, when 
        /// user logs out or when a new user log in.
        /// </summary>
        public void ResetAuthentication()
        {
            this._authenticationDone = false;
            this._cookieContainer = null;

            if( this._requestState != null && this._requestState.Request != null )
            {
                this._requestState.Data = null;
                this._requestState.Request.Abort();
                this._requestState.Request = null;
                this._requestState = null;
            }
        } // ResetAuthentication()

        #endregion

        #region "function to get the latest PM version"

        /// <summary>
        /// Get the largest PM version available on the APAM.
        /// </summary>
        /// <param name="oBGWorker">BackgroundWorker</param>
        /// <param name="oResult"></param>
        public void GetLatestPMVersion( BackgroundWorker oBGWorker, object oResult )
        {
            if( oBGWorker == null )
                throw new ArgumentNullException( "oBGWorker" );
            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            if( this._cookieContainer != null && this._cookieContainer.Count == 0 )
                throw new AuthenticationException();

            AsyncCallback oCallBack = new AsyncCallback( this.ReceivedPMVersion );

            this.RequestNetData( oBGWorker,
                _uriLatestPMVersion,
                oCallBack,
                oResult );
        } // GetLatestPMVersion(...)


        private void ReceivedPMVersion( IAsyncResult oResult )
        {

            if( oResult == null )
                throw new ArgumentNullException( "oResult" );

            RequestState state = (RequestState)oResult.AsyncState;

            HttpWebResponse oWResp = null;

            try
            {
                oWResp = (HttpWebResponse)state.Request.EndGetResponse( oResult );
            } catch( WebException oWE )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { oWE.Message } );

                _waitHandle.Set();
                return;
            }
            catch( SocketException oSE )
            {
                Logger.Log( LogSeverities.Error,
                            LogCategories.General,
                            () => Resources.Errors.NetCouldNotGetResp,
                            new String[] { oSE.Message } );

                _waitHandle.Set();
                return;
            }


            System.IO.StreamReader reader = new System.IO.StreamReader( oWResp.GetResponseStream() );


            List<ACSDataExchange> oLD = state.Data as List<ACSDataExchange>;
            string s = reader.ReadToEnd();
            oLD.Add( new ACSDataExchange( s, NetComDataType.PMVersion ) );
            reader.Close();
            oWResp.Close();

            _waitHandle.Set();
        } // ReceivedPMVersion(...)


        #endregion
    }
}
