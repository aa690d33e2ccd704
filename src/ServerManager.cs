using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Text;
using UnityEngine;
using System.IO;

/// <summary>
/// Manages dealing with the server in general and includes static methods from calling tests on the server.
/// </summary>
public class ServerManager : MonoBehaviour
{
    #region Leaderboard and Region Enums

    /// <summary>
    /// Leaderboards sent to the server to be updated. If you add more here, you must also add them to the leaderboard
    /// variable below.
    /// </summary>
    public enum LeaderboardId
    {
        /// <summary>
        /// Each value's number is also its index into leaderboardIdStrings. Adding, removing or
        /// reordering values without doing the same there sends the wrong leaderboard name to the
        /// server.
        /// </summary>
        TotalKills,
        Saves,
        Highscore,
        Kills25mm,  //25mm kills
        Kills40mm,  //40mm kills
        GrenadeLauncherKills,
        MortarKills,
        RailgunKills,
        RocketLauncherKills,
        AlienKills,
        ZombieKills,
        DroneKills,
        TeleporterKills,
        WalkerKills,
        HumanKills,
        FighterKills,
        RedeemerKills,
        DragonFireKills,
        Highscore2,
        Highscore3,
        Highscore4,
        BarrelKills,
        CrawlerKills,

        AccountUpgradedPlayerPrefs, // A weird one to store that the player upgraded their player prefs. This is not a true leaderboard.

        /// <summary>
        /// Max is both the count of real values and the "no leaderboard" result of the lookups
        /// below. Its string at index 24 is "-".
        /// </summary>
        Max
    }

    public enum RegionName
    {
        NoValue = -1, // No region chosen yet. Not a server region: it has no entry in the region name tables.
        /// <summary>
        /// Global is index 0 in regionNameIDs and regionNameFull, and each later value indexes both
        /// arrays the same way.
        /// </summary>
        Global,
        UnitedStates,
        Canada,
        UK,
        Australia,
        Europe,
        Asia,
        RestOfTheWorld
    }

    #endregion
    
    #region Fields

    /// <summary>
    /// The current user ID. This is used in sending requests to the server.
    /// </summary>
    private static string currUser;

    /// <summary>
    /// The password sent in the user header.
    /// </summary>
    private static string currPass;

    /// <summary>
    /// The header sent to the server. This is set when the current user ID is set and is always sent with requests.
    /// </summary>
    private static string currUserHeader;

    /// <summary>
    /// Server response variable. The result code of a failed request.
    /// </summary>
    private static string eResultCode;

    /// <summary>
    /// Server response variable. The error code of a failed request.
    /// </summary>
    private static string eErrorCode;

    /// <summary>
    /// Server response variable. A description of the error.
    /// </summary>
    private static string eMessage;

    /// <summary>
    /// Cached server address, shared by the blocking and asynchronous paths. The asynchronous DNS
    /// callback writes it from a thread-pool thread.
    /// </summary>
    private static IPAddress ipAddress;

    #endregion

    #region Const

    /// <summary>
    /// The IP address of the server. The environment variable GAME_SERVER_HOST, when set, points it elsewhere.
    /// </summary>
    private static string myServerIP = Environment.GetEnvironmentVariable( "GAME_SERVER_HOST" ) ?? "203.0.113.10";

    /// <summary>
    /// The port to send server requests to. The environment variable GAME_SERVER_PORT, when set, replaces it.
    /// </summary>
    private static int myPort = Int32.Parse( Environment.GetEnvironmentVariable( "GAME_SERVER_PORT" ) ?? "54321" );

    /// <summary>
    /// The application ID, used to identify RDS to the server.
    /// </summary>
    private static string appStringId = "|0.1|RDS|";

    /// <summary>
    /// The protocol version. If improcements were made to the server's communication protocol,
    /// this should be incremented. No two versions should be compatible.
    /// </summary>
    private static string protocolVersion = "1";

    #endregion

    #region Vars

    /// <summary>
    /// A debugging purposes.
    /// </summary>
    public static bool doDebug = false;

    /// <summary>
    /// Defines whether or not to use Game Center.
    /// </summary>
    public static bool usingGameCenter = false;

    /// <summary>
    /// Whether or not to use encrypted sockets
    /// </summary>
    public static bool usingEncryption = true;

    /// <summary>
    /// The encryption key.
    /// </summary>
    private static string encryptionKey = "<ENCRYPTION_KEY>";

    /// <summary>
    /// The leaderboard ID strings used in uploading requests.
    /// </summary>
    private static string[] leaderboardIdStrings = new string[]
        {
            //Players
            "Kills",
            "Saves",
            "Highscore",
            "25mmKills",
            "40mmKills",
            "GrenadeLauncherKills",
            "MortarKills",
            "RailgunKills",
            "RocketLauncherKills",
            "AlienKills",
            "ZombieKills",
            "DroneKills",
            "TeleporterKills",
            "WalkerKills",
            "HumanKills",
            "FighterKills",
            "RedeemerKills",
            "AfterBurnerKills",
            "Highscore2",
            "Highscore3",
            "Highscore4",
            "BarrelKills",
            "CrawlerKills",

            "AccountUpgraded", // A weird one to store that the player upgraded their player prefs. This is not a true leaderboard.
            
            "-",
        };

    /// <summary>
    /// The region name IDs used for uploading and retrieving.
    /// 
    /// BE SURE TO KEEP THESE IN SYNC WITH THE STRINGS ON THE SERVER!
    /// </summary>
    public static string[] regionNameIDs = new string[] 
        { 
            "*", 
            "US", 
            "CA", 
            "UK", 
            "AU", 
            "EU", 
            "AS", 
            "RE" 
        };

    /// <summary>
    /// The full region names, used for displaying in the UI.
    /// 
    /// BE SURE TO KEEP THESE IN SYNC WITH THE ENUM ABOVE!
    /// </summary>
    public static string[] regionNameFull = new string[] 
        { 
            "Global", 
            "USA", 
            "Canada", 
            "UK", 
            "Australia", 
            "Europe", 
            "Asia", 
            "RotW" 
        };

    /// <summary>
    /// The possible names to use when doing aggregate retrievals.
    /// </summary>
    public static string[] aggregateNames = new string[] 
        { 
            "C", 
            "S", 
            "A", 
            "M", 
            "X" 
        };

    /// <summary>
    /// The session code used to send during requests. This is only used for certain calls.
    /// </summary>
    private static string sessionCode = null;

    /// <summary>
    /// The list of game center submissions waiting to be sent off.
    /// </summary>
    private static List<GameCenterSubmission> gameCenterSubmissions = new List<GameCenterSubmission>();

    /// <summary>
    /// The game center submission currently being processed.
    /// </summary>
    private static GameCenterSubmission activeGameCenterSubmission = null;

    #endregion

    public enum AggregateType
    {
        /// <summary>
        /// The order here must match aggregateNames, because conversion in both directions is by
        /// index.
        /// </summary>
        Count,
        Sum,
        Average,
        Minimum,
        Maximum
    }

    #region Properties

    /// <summary>
    /// The version is currently the same for every user. The userId parameter is where a per-user
    /// choice would go.
    /// </summary>
    private static string GetProtocolVersion( string userId )
    {
        //Changes to the protocol version can be done here as necessary to differentiate based on the current uer's ID or name.

        return protocolVersion;
    }

    /// <summary>
    /// Initializes the user header. This must be called before trying to do anything with the server.
    /// </summary>
    /// <param name="userId">The user ID to log in as. Either set here in the server manager.</param>
    /// <param name="deviceID">The device ID to use.</param>
    public static void InitialiseServerManager( string userId, string deviceID )
    {
        currUser = userId;
        currPass = "x";

        // Worked value: with userId "u1" and deviceID "d1" the header is
        // "H|u1|x|d1|WEB|1.0|FB|0.1|RDS|1|". Fields are split on '|', so IDs containing '|' shift
        // every later field.
        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" + appStringId + 
            GetProtocolVersion( userId ) + "|";

        // Each call adds another subscription, so a second call makes every Game Center report run
        // each handler once more.
        GameCenterManager.reportScoreFinished += GameCenterScoreReportSuccess;
        GameCenterManager.reportScoreFailed += GameCenterScoreReportFailed;
    }

    /// <summary>
    /// A new array is built on each get. It covers every value except Max, in a different order
    /// from the enum. Keys and local score lists follow this order.
    /// </summary>
    public static LeaderboardId[] AllLeaderboards
    {
        get
        {
            return new LeaderboardId[] {
                LeaderboardId.TotalKills,
                LeaderboardId.Saves,
                LeaderboardId.Highscore,
                LeaderboardId.Highscore2,
                LeaderboardId.Highscore3,
                LeaderboardId.Highscore4,
                LeaderboardId.Kills25mm,
                LeaderboardId.Kills40mm,
                LeaderboardId.GrenadeLauncherKills,
                LeaderboardId.MortarKills,
                LeaderboardId.RailgunKills,
                LeaderboardId.RocketLauncherKills,
                LeaderboardId.BarrelKills,
                LeaderboardId.AlienKills,
                LeaderboardId.ZombieKills,
                LeaderboardId.DroneKills,
                LeaderboardId.TeleporterKills,
                LeaderboardId.WalkerKills,
                LeaderboardId.HumanKills,
                LeaderboardId.FighterKills,
                LeaderboardId.CrawlerKills,
                LeaderboardId.RedeemerKills,
                LeaderboardId.DragonFireKills,
                LeaderboardId.AccountUpgradedPlayerPrefs,
            };
        }
    }

    #endregion

    #region Public Methods

    #region Server Manager Statics

    /// <summary>
    /// Gets the string value of the passed in LeaderboardId.
    /// </summary>
    /// <param name="id">The LeaderboardId to get the string of.</param>
    /// <returns>The string value of the LeaderboardId.</returns>
    public static string GetStringFromLeaderboardId( LeaderboardId id )
    {
        // A cast enum value indexes the array directly. Any value outside 0..Max throws
        // IndexOutOfRangeException.
        return leaderboardIdStrings[ (int)id ];
    }

    /// <summary>
    /// Gets the GameCenter leaderboard equivelant string for the passed in LeaderboardId.
    /// 
    /// Be sure to sync the strings in this method with the strings in the Singleton Scene's iTunesConnect object!
    /// </summary>
    /// <param name="id">The LeaderboardId to get the GameCenter string of.</param>
    /// <returns>The string value of the LeaderboardId for the GameCenter leaderboard.</returns>
    public static string GetGameCenterStringFromLeaderboardId( LeaderboardId id )
    {
        // Only these five leaderboards have Game Center IDs. Every other value, including
        // Highscore4, gives null, and the submission code skips null.
        switch ( id )
        {
            case LeaderboardId.TotalKills:
                return "rds.kills";
            
            case LeaderboardId.Saves:
                return "rds.saves";

            case LeaderboardId.Highscore:
                return "rds.highscore1";

            case LeaderboardId.Highscore2:
                return "rds.highscore2";

            case LeaderboardId.Highscore3:
                return "rds.highscore3";

            default:
                return null;
        }
    }

    /// <summary>
    /// Gets the LeaderboardId from the passed in leaderboard string.
    /// </summary>
    /// <param name="idString">The leaderboard string to get the LeaderboardId of.</param>
    /// <returns>The LeaderboardId associated with the passed in leaderboard string.</returns>
    public static LeaderboardId GetLeaderboardIdFromString( string idString )
    {
        for ( int i = 0; i < leaderboardIdStrings.Length; i++ )
        {
            if ( idString == leaderboardIdStrings[ i ] )
            {
                return (LeaderboardId)i;
            }
        }

        // An unknown or null string falls back to Max. The string "-" also maps to Max, because it
        // sits at Max's index.
        return LeaderboardId.Max;
    }

    /// <summary>
    /// Gets the LeaderboardId associated with the passed in unit's type.
    /// </summary>
    /// <param name="unitType">The unit type to get the corresponding leaderboard id of.</param>
    /// <returns>The leaderboard id tracking the passed in unit type.</returns>
    public static LeaderboardId GetLeaderboardIdFromUnitType( Util.UnitType unitType )
    {
        // Unit types not listed map to Max, meaning they are not counted on any kill leaderboard.
        switch ( unitType )
        {
            case Util.UnitType.Alien:
            case Util.UnitType.Sniper:
                return LeaderboardId.AlienKills;

            case Util.UnitType.Zombie1:
            case Util.UnitType.Zombie2:
                return LeaderboardId.ZombieKills;

            case Util.UnitType.Drone:
                return LeaderboardId.DroneKills;

            case Util.UnitType.ChemicalWeapon:
                return LeaderboardId.TeleporterKills;

            case Util.UnitType.Walker:
                return LeaderboardId.WalkerKills;

            case Util.UnitType.Fighter:
                return LeaderboardId.FighterKills;

            case Util.UnitType.Human:
                return LeaderboardId.HumanKills;

            case Util.UnitType.Crawler:
                return LeaderboardId.CrawlerKills;

            default:
                return LeaderboardId.Max;
        }
    }

    /// <summary>
    /// Gets the LeaderboardId associated with the passed in weapon's type.
    /// </summary>
    /// <param name="weaponType">The weapon type to get the corresponding leaderboard id of.</param>
    /// <returns>The leaderboard id tracking the passed in weapon type.</returns>
    public static LeaderboardId GetLeaderboardIdFromWeaponType( WeaponTypes weaponType )
    {
        // Weapon types not listed map to Max. EngineBlast kills count on DragonFireKills.
        switch ( weaponType )
        {
            case WeaponTypes.AutoCannon:
                return LeaderboardId.Kills25mm;

            case WeaponTypes.Bofors:
                return LeaderboardId.Kills40mm;

            case WeaponTypes.Mortar:
                return LeaderboardId.MortarKills;

            case WeaponTypes.GrenadeLauncher:
                return LeaderboardId.GrenadeLauncherKills;

            case WeaponTypes.RocketLauncher:
                return LeaderboardId.RocketLauncherKills;

            case WeaponTypes.RailGun:
                return LeaderboardId.RailgunKills;

            case WeaponTypes.EngineBlast:
                return LeaderboardId.DragonFireKills;

            case WeaponTypes.Redeemer:
                return LeaderboardId.RedeemerKills;

            case WeaponTypes.Barrel:
                return LeaderboardId.BarrelKills;

            default:
                return LeaderboardId.Max;
        }
    }

    /// <summary>
    /// Get the full string for the passed in region. E.g. RegionName.UnitedStates will return "USA".
    /// </summary>
    /// <param name="region">The region to return the full name of.</param>
    /// <returns>The longer, for-display-in-the-UI name of the passed in region.</returns>
    public static string GetFullStringFromRegionName( ServerManager.RegionName region )
    {
        // RegionName.NoValue is -1, so it throws IndexOutOfRangeException here and must be
        // filtered out before calling.
        return regionNameFull[ (int)region ];
    }

    /// <summary>
    /// Get the string name of the passed in region. E.g. RegionName.UnitedStates will return "US".
    /// </summary>
    /// <param name="region">The region to return the name of.</param>
    /// <returns>The server ID name of the passed in region.</returns>
    public static string GetStringFromRegionName( ServerManager.RegionName region )
    {
        // The same rule applies: RegionName.NoValue indexes -1 and throws.
        return regionNameIDs[ (int)region ];
    }

    /// <summary>
    /// Gets the region that corresponds to the passed in string.
    /// </summary>
    /// <param name="regionID">The region ID associated with a RegionName to return.</param>
    /// <returns>The RegionName associated with the passed in regionID string. If an invalid string
    /// was passed in, it returns RegionName.Global.</returns>
    public static RegionName GetRegionFromString( string regionID )
    {
        for ( int i = 0; i < regionNameIDs.Length; i++ )
        {
            if ( regionID == regionNameIDs[ i ] )
            {
                return (RegionName)i;
            }
        }

        // Unknown, empty or null input gives Global. A region that was never saved therefore reads
        // back as Global.
        return RegionName.Global;
    }

    /// <summary>
    /// Gets the aggregate string that corresponds to the passed in AggregateType.
    /// </summary>
    /// <param name="aggregateType">The AggregateType to return the string of.</param>
    /// <returns>The string that corresponds to the passed in AggregateType.</returns>
    public static string GetStringFromAggregateType( AggregateType aggregateType )
    {
        return aggregateNames[ (int)aggregateType ];
    }

    /// <summary>
    /// Gets the AggregateType that corresponds to the passed in string.
    /// </summary>
    /// <param name="aggregateString">The string to return the AggregateType of.</param>
    /// <returns>The corresponding AggregateType, or AggregateType.Sum if no match was found.</returns>
    public static AggregateType GetAggregateTypeFromString( string aggregateString )
    {
        for ( int i = 0; i < aggregateNames.Length; i++ )
        {
            if ( aggregateString == aggregateNames[ i ] )
            {
                return (AggregateType)i;
            }
        }

        // An unmatched string gives Sum, not Count, the first value.
        return AggregateType.Sum;
    }

    #endregion
 
    #region Utility Methods

    /// <summary>
    /// Checks that the returned result from the server has a 'G' as its third character, indicating that there were
    /// no errors in handling the requested message.
    /// </summary>
    /// <param name="result">The result returned from the server.</param>
    /// <returns>True, if the result indicates that there were no errors. False, otherwise.</returns>
    private static bool IsResultOk( string result )
    {
        // A null result throws here, because Length is read directly. The blocking sender returns
        // a non-null string even when it cannot connect.
        if ( result.Length < 4 )
        {
            return false;
        }

        // Success depends on the single character at index 2. For example, "Connection failed" has
        // 'n' there and counts as a failure.
        if ( result[ 2 ] == 'G' )
        {
            return true;
        }

        //process errors
        string[] tempString = result.Split( '|' );

        // The error fields are only overwritten when the reply splits into at least five
        // '|'-separated parts. A shorter failure, such as "Connection failed" (one part), leaves
        // them holding the values from an earlier failed request.
        if ( tempString.Length >= 5 )
        {
            eResultCode = tempString[ 2 ];
            eErrorCode = tempString[ 3 ];
            eMessage = tempString[ 4 ];
        }

        return false;
    }

    /// <summary>
    /// Parses the server response for an error and returns a ServerError object if there is an error.
    /// </summary>
    /// <param name="serverResponse">The server response to parse.</param>
    /// <returns>A ServerError if there was an error, null otherwise.</returns>
    public static ServerError ParseServerError( string serverResponse )
    {
        if ( serverResponse != null )
        {
            string[] responseArray = serverResponse.Split( '|' );

            // This reads result, error ID and message from indices 0, 1 and 2. IsResultOk reads
            // its error fields from indices 2, 3 and 4, so the two do not interpret a given reply
            // the same way. Any reply with fewer than three parts, or null, gives null.
            if ( responseArray.Length >= 3 )
            {
                return new ServerError()
                {
                    m_ResultCode = responseArray[ 0 ],
                    m_ErrorID = responseArray[ 1 ],
                    m_ErrorMessage = responseArray[ 2 ],
                };
            }
        }

        return null;
    }

    #endregion

    #region Sockets Blocking

    /// <summary>
    /// Wrapper for make a socket connection using a server and port number. This is done in a blocking manner.
    /// The program will halt until a result is returned. Due to this blocking behaviour, the NonBlocking methods
    /// below should be used on platforms with less processing power and/or time to spare.
    /// 
    /// Note that if the current build is a Google Play build, then null is immediately returned. We want to request that 
    /// the player to connect online be prompted (if not connected online already) and don't want the server to track any 
    /// of their progress, therefore don't want to send requests.
    /// </summary>
    /// <param name="server">The server to connect to.</param>
    /// <param name="port">The port to connect to.</param>
    /// <returns>A socket connection an endpoint.</returns>
    private static Socket ConnectSocketBlocking( string server, int port )
    {
        // Google Play Games builds never open a connection. Every blocking request then returns
        // "Connection failed".
        if ( Util.IsGoogleGamesBuild )
        {
            return null;
        }

        Socket socket = null;
        IPHostEntry hostEntry = null;

        // The address is resolved once and then cached in the static field that the asynchronous
        // path also uses. A new GAME_SERVER_HOST value or a DNS change is not picked up until the
        // process restarts.
        if ( ipAddress == null )
        {
            //get host related information.
            IPAddress[] addresslist = Dns.GetHostAddresses( server );

            foreach ( IPAddress item in addresslist )
            {
                ipAddress = addresslist[ 0 ];
            }
        }

        // If the lookup gave no addresses, ipAddress stays null, no socket is made and the caller
        // reports "Connection failed".
        if ( ipAddress != null )
        {
            //used to connect to the remote device
            IPEndPoint ipEndPoint = new IPEndPoint( ipAddress, port );
            //create a TCP/IP  socket
            socket = new Socket( ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp );

            socket.Connect( ipEndPoint );
        }

        return socket;
    }

    /// <summary>
    /// Sends a request to the server and blocks until the full response has been received.
    /// </summary>
    /// <param name="request">The request to send to the server.</param>
    private static string SocketSendReceiveBlocking( string request )
    {
        string sendRequest = request;
        string sendRequestEncoded = request;
        byte[] byteData;
        if ( usingEncryption )
        {
            RC2EncryptDecrypt encryptor = new RC2EncryptDecrypt( encryptionKey );

            byteData = encryptor.encrypt( request );
            sendRequestEncoded = encryptor.convertToString( byteData );
        }
        else
        {
            byteData = Encoding.ASCII.GetBytes( request );
        }

        byte[] buffer = new byte[ 1024 ];

        // The socket is opened only after the request has been encoded. Connection failures are
        // reported through the fixed "Connection failed" reply rather than an exception.
        Socket socket = ConnectSocketBlocking( myServerIP, myPort );

        if ( null == socket )
        {
            // Both a Google Play Games build and an unresolved address end up here. IsResultOk
            // rejects this text, so the calling methods return false or null.
            return "Connection failed";
        }

        // The 5000 ms applies to each Receive call, not to the whole exchange. A server that keeps
        // trickling data can hold this blocking call far longer than five seconds.
        socket.ReceiveTimeout = 5000;

        try
        {
            // A failed send is swallowed, and the receive loop below still runs. It then ends on
            // the timeout or when the peer closes, and returns whatever arrived, possibly nothing.
            socket.Send( byteData, byteData.Length, 0 );
        } 
        catch ( SocketException )
        {
        }

        int bytesReceived = 0;
        string strReceived = string.Empty;
        List<byte> bytesReceivedPlusMe = new List<byte>();

        //receieve all the data.
        do
        {
            try
            {
                // Replies have no length prefix. The loop only ends when Receive returns 0 because
                // the server closed the connection, or when it throws, for example on the receive
                // timeout.
                bytesReceived = socket.Receive( buffer, buffer.Length, 0 );
            } 
            catch ( SocketException )
            {
                // A receive error is treated as end of data, so the loop stops with what was
                // already collected. The fresh buffer keeps stale bytes from being appended, since
                // zero bytes are taken from it anyway.
                bytesReceived = 0;
                buffer = new byte[ 1024 ];
            }
            strReceived += Encoding.ASCII.GetString( buffer, 0, bytesReceived );

            for ( int i = 0; i < bytesReceived; i++ )
            {
                bytesReceivedPlusMe.Add( buffer[ i ] );
            }
        }
        while( bytesReceived > 0 );

        socket.Close();

        // With encryption on, the ASCII text built in the loop is dropped. The raw bytes are
        // decrypted as one block only after the connection has closed, so all of the ciphertext is
        // present.
        if ( usingEncryption )
        {
            string result = strReceived;

            RC2EncryptDecrypt encryptor = new RC2EncryptDecrypt( encryptionKey );

            byte[] decryptedByteArray = encryptor.decrypt( bytesReceivedPlusMe.ToArray() );
            result = encryptor.convertToString( decryptedByteArray );
            
            return result;
        }

        return strReceived;
    }
    #endregion

    #region Sockets Nonblocking
    private static ServerStateObject SocketSendReceiveAsync( string request, ServerMessageType messageType, object requestData = null )
    {
        // This returns null with nothing queued, so callers waiting on ServerResponseQueue for
        // this request hear nothing. The same holds for the Google Play Games and missing-header
        // cases below.
        if ( Application.platform == RuntimePlatform.NaCl )     // Currently disabled for Native Client builds
        {
            return null;
        }

        if ( Util.IsGoogleGamesBuild )
        {
            return null;
        }
        
        // A request is only sent once InitialiseServerManager or one of the user methods has set
        // the header. A whitespace-only header also counts as missing.
        if ( String.IsNullOrEmpty( currUserHeader ) || String.IsNullOrEmpty( currUserHeader.Trim() ) )
        {
            return null;
        }

        // The request is encrypted even when usingEncryption is false. Those bytes are then used
        // only when encryption is on.
        RC2EncryptDecrypt encryptor = new RC2EncryptDecrypt(encryptionKey);
        byte[] bytesForServerPlus = encryptor.encrypt( request );
        string encodedServerPlus = encryptor.convertToString( bytesForServerPlus );

        ServerStateObject ourStateObject = new ServerStateObject();

        if ( usingEncryption )
        {
            ourStateObject.m_BytesToSend = bytesForServerPlus;
        }
        else
        {
            ourStateObject.m_BytesToSend = Encoding.ASCII.GetBytes( request );
        }

        ourStateObject.MessageType = messageType;
        ourStateObject.RequestString = request;
        ourStateObject.RequestData = requestData;

        // The state object returns to the caller at once, before DNS, connect or send have
        // happened. Results and errors arrive later through ServerResponseQueue.
        return SocketSendReceiveAsync( ourStateObject );
    }

    private static ServerStateObject SocketSendReceiveAsync( ServerStateObject so )
    {
        try
        {
            if ( null == ipAddress )
            {
                // The first request resolves the host asynchronously. Later requests connect
                // straight to the cached address.
                Dns.BeginGetHostAddresses( myServerIP, DNSResolutionComplete, so );
            }
            else
            {
                StartSocketConnection( so, ipAddress );
            }
        }
        catch ( Exception e )
        {
            string eMessage = e.Message;
           // This local eMessage shadows the static field, so the error fields read by other code
           // are left unchanged. The same applies in each callback below.
           ServerResponseQueue.AddNewServerResponseError( so, string.Empty, eMessage );
        }

        return so;
    }

    /// <summary>
    /// Called from the SocketSendReceiveAsync method, this is the beginning of the socket send and recieve.
    /// We use the remote host name to attempt to get the IP and begin a connection.
    /// </summary>
    /// <param name="result"></param>
    private static void DNSResolutionComplete( IAsyncResult result )
    {
        // Every callback gets its ServerStateObject back through AsyncState. Passing anything else
        // as the state makes so null here.
        ServerStateObject so = result.AsyncState as ServerStateObject;

        try
        {
            IPAddress[] addresslist = Dns.EndGetHostAddresses( result );

            if ( addresslist.Length > 0 )
            {
                // The address is cached before connecting. Parallel requests that started before
                // the cache was filled may each resolve and overwrite it.
                ipAddress = addresslist[ 0 ];
                StartSocketConnection( so, addresslist[ 0 ] );
            }
            else
            {
                string eMessage = "Cannot resolve host name!";
                ServerResponseQueue.AddNewServerResponseError( so, string.Empty, eMessage );
            }
        }
        catch ( Exception e )
        {
            string eMessage = "Error with dns resolution:\n" + e.Message;
            ServerResponseQueue.AddNewServerResponseError( so, string.Empty, eMessage );
        }
    }

    /// <summary>
    /// Starts the socket connection procedure.
    /// </summary>
    /// <param name="so">State object.</param>
    /// <param name="address">The address to connect to.</param>
    private static void StartSocketConnection( ServerStateObject so, IPAddress address )
    {
        try
        {
            // The socket is IPv4, so the resolved address must be IPv4. Any other family fails in
            // BeginConnect and is reported through the catch below.
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            so.m_Socket = socket;
            socket.BeginConnect(
                new IPEndPoint(address, myPort),
                new AsyncCallback(SocketConnected), so
                );
        }
        catch ( Exception e )
        {
            string eMessage = e.Message;
            ServerResponseQueue.AddNewServerResponseError( so, string.Empty, eMessage );
        }
    }

    /// <summary>
    /// Socket connected. Now begin writing to the network stream.
    /// </summary>
    /// <param name="result">The result from the aysncronous call.</param>
    private static void SocketConnected( IAsyncResult result )
    {
        ServerStateObject so = result.AsyncState as ServerStateObject;
        try
        {
            // The socket is only wrapped in a stream after the connect callback. The connect
            // result itself is not checked here, so a refused connection surfaces as an error when
            // writing.
            NetworkStream networkStream = new NetworkStream( so.m_Socket ); 

            so.m_NetworkStream = networkStream;

            so.m_NetworkStream.BeginWrite( 
                so.m_BytesToSend, 
                0, 
                so.m_BytesToSend.Length, 
                new AsyncCallback( SocketMessageSent ), 
                so
               );
        }
        catch ( Exception e )
        {
            string eMessage = "Error sending data! Probably because you cant connect to port " + myPort + "!\n" + e.Message + "\n" + e;
            ServerResponseQueue.AddNewServerResponseError( so, string.Empty, eMessage );
        }
    }

    /// <summary>
    /// The message has been sent to the server. Now listen for a response.
    /// </summary>
    /// <param name="result">The asynchronous result.</param>
    private static void SocketMessageSent( IAsyncResult result )
    {
        ServerStateObject so = result.AsyncState as ServerStateObject;

        try
        {
            so.m_NetworkStream.EndWrite( result );

            // The 1024 must not exceed the length of so.m_Buffer. Every read reuses the same
            // buffer.
            so.m_NetworkStream.BeginRead( so.m_Buffer, 0, 1024,
                new AsyncCallback( SocketMessageReceived ), so );
        }
        catch ( Exception e )
        {
            string eMessage = "Error receiving data!\n" + e.Message;
            ServerResponseQueue.AddNewServerResponseError( so, string.Empty, eMessage );
        }
    }

    /// <summary>
    /// A response has been received from the server.
    /// </summary>
    /// <param name="result">The asynchronous result from last sent action.</param>
    private static void SocketMessageReceived( IAsyncResult result )
    {
        ServerStateObject so = result.AsyncState as ServerStateObject;

        int bytesReceived;
        try
        {
            // If EndRead throws, both the stream and the socket are closed here. The normal
            // end-of-data path below closes only the stream.
            bytesReceived = so.m_NetworkStream.EndRead( result );
        }
        catch ( Exception e )
        {
            ServerResponseQueue.AddNewServerResponseError( so, string.Empty, "Error receiving data!\n" + e.Message );
            so.m_NetworkStream.Close();
            so.m_Socket.Close();
            return;
        }

        if ( bytesReceived > 0 )
        {
            string test = "Bytes received: ";
            for ( int i = 0; i < bytesReceived; i++ )
            {
                test += so.m_Buffer[ i ] + ", ";
            }

            // The bytes must be copied out before the next BeginRead, because that read overwrites
            // so.m_Buffer.
            for ( int i = 0; i < bytesReceived; i++ )
            {
                so.m_AllBytesReceived.Add( so.m_Buffer[ i ] );
            }

            so.m_StringBuilder.Append( Encoding.ASCII.GetString( so.m_Buffer, 0, bytesReceived ) );

            // This keeps reading until the server closes the connection. There is no length field
            // that could end the reply sooner.
            so.m_NetworkStream.BeginRead( so.m_Buffer, 0, 1024,
                new AsyncCallback( SocketMessageReceived ), so );
        }
        else
        {
            // The builder length decides whether anything arrived, even in encrypted mode where
            // its text is then replaced by the decrypted bytes.
            if ( so.m_StringBuilder.Length > 0 )
            {
                string serverResponse = so.m_StringBuilder.ToString();

                if ( usingEncryption )
                {
                    RC2EncryptDecrypt encryptor = new RC2EncryptDecrypt( encryptionKey );

                    // All received bytes are decrypted at once, only after the server has closed
                    // the connection.
                    byte[] decryptedBytes = encryptor.decrypt( so.m_AllBytesReceived.ToArray() );
                    serverResponse = encryptor.convertToString( decryptedBytes );
                    
                    string debugStrReceivedEncoded = string.Empty ;
                    for ( int i = 0; i < so.m_AllBytesReceived.Count; i++ )
                    {
                        debugStrReceivedEncoded += "[" + so.m_AllBytesReceived[ i ] + "] ";
                    }

                    string debugBytesDecrypted = string.Empty;
                    for ( int i = 0; i < decryptedBytes.Length; i++ )
                    {
                        debugBytesDecrypted += "[" + decryptedBytes[ i ] + "] ";
                    }
                }

                // IsResultOk fills the static error fields as a side effect. The failure branch
                // below reads the static eMessage right after it.
                if ( IsResultOk( serverResponse ) )
                {
                    ServerResponseQueue.AddNewServerResponse( so, serverResponse );
                }
                else
                {
                    // If the failed reply had fewer than five '|' parts, eMessage still holds an
                    // older error, or null.
                    ServerResponseQueue.AddNewServerResponseError( so, serverResponse, eMessage );
                }
            }
            else
            {
                ServerResponseQueue.AddNewServerResponseError( so, string.Empty, "No data received" );
            }

            // The stream is closed only after the response has been queued.
            so.m_NetworkStream.Close();
        }
    }

    #region And, awaaaay we go...

    #region User

    /// <summary>
    /// Attempts to log the passed in user into the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.5
    /// </summary>
    /// <param name="userId">The ID of the user to login ass.</param>
    /// <param name="userName">The name of the user being logged in as.</param>
    /// <param name="deviceID">The device ID to use.</param>
    /// <returns>True, if the login was successful, false otherwise. Still in testing.</returns>
    public static ServerStateObject LoginUserAsync( string userId, string userName, string deviceID )
    {
        // The static user and header are replaced before sending, even if the login then fails.
        // All later requests go out as this user.
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" + 
            appStringId + GetProtocolVersion( userId ) + "|";
        // "U3||x|name|" has an empty first field, then the password and the name. The update
        // method below sends the same string under a different message type.
        string u3String = currUserHeader + "U3||" + currPass + "|" + userName + "|";

        return SocketSendReceiveAsync( u3String, ServerMessageType.UserLogin );
    }

    /// <summary>
    /// Attempts to create a new user with the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.1
    /// </summary>
    /// <param name="userId">The user name.</param>
    /// <param name="deviceID">The device ID to use.</param>
    /// <returns>True, if the user was created successfully, false otherwise. Still in testing.</returns>
    public static ServerStateObject CreateNewUserAsync( string userId, string userName, string deviceID )
    {
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" +
            appStringId + GetProtocolVersion( userId ) + "|";
        // Unlike U3, U1 sends the user ID in its own field before the name.
        string u1String = currUserHeader + "U1|" + currUser + "|" + userName + "|";

        return SocketSendReceiveAsync( u1String, ServerMessageType.UserCreate );
    }

    /// <summary>
    /// Attempts to update the passed in user to have the new user name. 
    /// </summary>
    /// <param name="userId">The user ID to update.</param>
    /// <param name="userName">The new user name for the passed in user.</param>
    /// <returns>True, if the update was successful. False otherwise. Still in testing.</returns>
    public static ServerStateObject UpdateUserAsync( string userId, string userName, string deviceID )
    {
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" + 
            appStringId + GetProtocolVersion( userId ) + "|";
        string u3String = currUserHeader + "U3||" + currPass + "|" + userName + "|";

        return SocketSendReceiveAsync( u3String, ServerMessageType.UserUpdate );
    }

    #endregion

    #region Leaderboard

    /// <summary>
    /// Attempts to submit a leaderboard score to the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.3
    /// </summary>
    /// <param name="leaderboardSubmission">The leaderboard to submit.</param>
    /// <returns>True, if the submit request was successful, false otherwise. Still in testing.</returns>
    public static ServerStateObject SubmitScoresAsync( LeaderboardSubmit leaderboardSubmission )
    {
        LeaderboardSubmit[] submissions = new LeaderboardSubmit[] { leaderboardSubmission, };
        return SubmitScoresAsync( submissions );
    }

    /// <summary>
    /// Attempts to submit the passed in leaderboard scores to the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.3
    /// </summary>
    /// <param name="leaderboardSubmissions">The leaderboard submissions to submit to the server.</param>
    /// <returns>True, if the request to sucessfully submit the scores was successful, false otherwise. Still in testing.</returns>
    public static ServerStateObject SubmitScoresAsync( LeaderboardSubmit[] leaderboardSubmissions )
    {
        // No new scores to submit? Add an error to the server queue and return null
        if ( leaderboardSubmissions == null || leaderboardSubmissions.Length <= 0 )
        {
            // A temporary state object tagged LeaderboardSet carries the error, so listeners on
            // the queue still see this failure. The caller gets null.
            ServerStateObject errorStateObject = new ServerStateObject();
            ServerRequestData submitRequestError = new ServerRequestData();
            submitRequestError.m_MessageType = ServerMessageType.LeaderboardSet;
            errorStateObject.m_ServerRequestData = submitRequestError;

            ServerResponseQueue.AddNewServerResponseError( errorStateObject, string.Empty, "Error submitting leaderboard scores. There are no scores to submit." );
            return null;
        }

        // Save the player's submitted scores locally.
        SaveScoresLocally( leaderboardSubmissions );

        // Submit to game center
        if ( usingGameCenter )
        {
            SubmitScoresToGameCenter( leaderboardSubmissions );
        }

        // By this point the scores are already saved locally and, when enabled, queued for Game
        // Center, so they are kept even if the send fails. Worked example for one submission:
        // "L1|1|D|Kills|500|US|a|b|". The count after L1 must equal the number of D records.
        string l1String = currUserHeader + "L1|" + leaderboardSubmissions.Length + "|";

        for ( int i = 0; i < leaderboardSubmissions.Length; i++ )
        {
            l1String += "D|" + GetStringFromLeaderboardId( leaderboardSubmissions[ i ].m_Leaderboard ) + "|" +
                        leaderboardSubmissions[ i ].m_Score + "|" +
                        leaderboardSubmissions[ i ].m_Segment1 + "|" +
                        leaderboardSubmissions[ i ].m_Segment2 + "|" +
                        leaderboardSubmissions[ i ].m_Segment3 + "|";
        }

        return SocketSendReceiveAsync( l1String, ServerMessageType.LeaderboardSet, leaderboardSubmissions );
    }
    
    #region Leaderboard Retrieval

    /// <summary>
    /// Attempts to retrieve the scores of the user logged into the server for the given leaderboards.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to recieve the scores of.</param>
    public static ServerStateObject RetrieveMyScoresAsync( LeaderboardId[] leaderboards )
    {
        return RetrieveFriendScoresAsync( leaderboards, currUser );
    }

    /// <summary>
    /// Attempts to retrieve the scores of the user logged into the server for the given leaderboard.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to recieve the scores of.</param>
    public static ServerStateObject RetrieveMyScoresAsync( LeaderboardId leaderboard )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveMyScoresAsync( leaderboards );
    }

    /// <summary>
    /// Attempts to get the leaderboard scores for the passed in user on the passed in leaderboard.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to retrieve the scores from.</param>
    /// <param name="userID">The user ID to get the leaderboard scores of.</param>
    /// <returns>An array of leaderboard entries for the passed in leaderboard and user.</returns>
    public static ServerStateObject RetrieveFriendScoresAsync( LeaderboardId leaderboard, string userID )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveFriendScoresAsync( leaderboards, userID );
    }

    /// <summary>
    /// Attempts to get the leaderboard scores for the passed in user on the passed in leaderboards.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="userID">The user ID to get the leaderboard scores of.</param>
    /// <returns>An array of leaderboard entries for the passed in leaderboards and user.</returns>
    public static ServerStateObject RetrieveFriendScoresAsync( LeaderboardId[] leaderboards, string userID )
    {
        LeaderboardRetrievalRequest retrievalRequest = new LeaderboardRetrievalRequest()
        {
            m_Leaderboards = leaderboards,
            m_IsRetrievingSingleUser = true,
            m_TargetUserId = userID
        };

        return RetrieveFriendScoresAsync( retrievalRequest );
    }

    /// <summary>
    /// Attempts to get scores from the server. Typical scores fetched are your friend's scores.
    /// -OR- Attempts to get the scores of the passed in user.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboardRequest">The retrieval request describing the leaderboards and user to retrieve.</param>
    /// <returns>An array of the retrieved leaderboard entries.</returns>
    public static ServerStateObject RetrieveFriendScoresAsync( LeaderboardRetrievalRequest leaderboardRequest )
    {
        // Leaderboard names are joined with ';', for example TotalKills and Saves give
        // "Kills;Saves". An empty array leaves the field empty, and a null one throws.
        string l2String = currUserHeader + "L2|";

        for ( int i = 0; i < leaderboardRequest.m_Leaderboards.Length; i++ )
        {
            l2String += GetStringFromLeaderboardId( leaderboardRequest.m_Leaderboards[ i ] );

            if ( i < leaderboardRequest.m_Leaderboards.Length - 1 )
            {
                l2String += ";";
            }
        }

        // "U" asks for a single user's scores, with the user ID in the next field.
        l2String += "|U|" + leaderboardRequest.m_TargetUserId + "|1|1|" +
            leaderboardRequest.m_Segment1 + "|" + leaderboardRequest.m_Segment2 + "|" +
            leaderboardRequest.m_Segment3 + "|";

        return SocketSendReceiveAsync( l2String, ServerMessageType.LeaderboardGet, leaderboardRequest );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for all regions.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <returns>The top number of results on the passed in leaderboard, regardless of region.</returns>
    public static ServerStateObject RetrieveAllScoresGloballyAsync(LeaderboardId leaderboard, int numResults)
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegionAsync(leaderboards, numResults, ServerManager.RegionName.Global);
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboard in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionAsync( LeaderboardId leaderboard, int numResults, RegionName region )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegionAsync( leaderboards, numResults, GetStringFromRegionName( region ) );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboard in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionAsync( LeaderboardId leaderboard, int numResults, string region )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegionAsync( leaderboards, numResults, region );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboards for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboards in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionAsync( 
            LeaderboardId[] leaderboards, int numResults, RegionName region )
    {
        return RetrieveAllScoresByRegionAsync( leaderboards, numResults, GetStringFromRegionName( region ) );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboards for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboards in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionAsync(
            LeaderboardId[] leaderboards, int numResults, string region )
    {
        LeaderboardRetrievalRequest retrievalRequest = new LeaderboardRetrievalRequest()
        {
            m_Leaderboards = leaderboards,
            m_IsRetrievingSingleUser = false,
            m_NumResults = numResults,
            m_Segment1 = region,
        };

        return RetrieveAllScoresByRegionAsync( retrievalRequest );
    }

    public static ServerStateObject RetrieveAllScoresByRegionAsync( LeaderboardRetrievalRequest leaderboardRequest )
    {
        string l2String = currUserHeader + "L2|";

        for ( int i = 0; i < leaderboardRequest.m_Leaderboards.Length; i++ )
        {
            l2String += GetStringFromLeaderboardId( leaderboardRequest.m_Leaderboards[ i ] );

            if ( i < leaderboardRequest.m_Leaderboards.Length - 1 )
            {
                l2String += ";";
            }
        }

        // "A" with an empty user field asks for the top entries, with m_NumResults as the count
        // and m_Segment1 carrying the region ID.
        l2String += "|A||" + leaderboardRequest.m_NumResults + "|1|" + leaderboardRequest.m_Segment1 + "|" +
            leaderboardRequest.m_Segment2 + "|" + leaderboardRequest.m_Segment3 + "|";
                                 
        return SocketSendReceiveAsync( l2String, ServerMessageType.LeaderboardGet, leaderboardRequest );
    }

    /// <summary>
    /// Attempts to retrieve the scores of the user logged into the server for the given leaderboards
    /// with the team name attached to the scores.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to recieve the scores of.</param>
    public static ServerStateObject RetrieveMyScoresWithTeamsAsync( LeaderboardId[] leaderboards )
    {
        return RetrieveFriendScoresWithTeamsAsync( leaderboards, currUser );
    }

    /// <summary>
    /// Attempts to retrieve the scores of the user logged into the server for the given leaderboard
    /// with the team name attached to the scores.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to recieve the scores of.</param>
    public static ServerStateObject RetrieveMyScoresWithTeamsAsync( LeaderboardId leaderboard )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveMyScoresWithTeamsAsync( leaderboards );
    }

    /// <summary>
    /// Attempts to get the leaderboard scores for the passed in user on the passed in leaderboard
    /// with the team name attached to the scores.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to retrieve the scores from.</param>
    /// <param name="userID">The user ID to get the leaderboard scores of.</param>
    /// <returns>An array of leaderboard entries for the passed in leaderboard and user.</returns>
    public static ServerStateObject RetrieveFriendScoresWithTeamsAsync( LeaderboardId leaderboard, string userID )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveFriendScoresWithTeamsAsync( leaderboards, userID );
    }

    /// <summary>
    /// Attempts to get the leaderboard scores for the passed in user on the passed in leaderboards
    /// with the team name attached to the scores.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="userID">The user ID to get the leaderboard scores of.</param>
    /// <returns>An array of leaderboard entries for the passed in leaderboards and user.</returns>
    public static ServerStateObject RetrieveFriendScoresWithTeamsAsync( LeaderboardId[] leaderboards, string userID )
    {
        LeaderboardRetrievalRequest retrievalRequest = new LeaderboardRetrievalRequest()
        {
            m_Leaderboards = leaderboards,
            m_IsRetrievingSingleUser = true,
            m_TargetUserId = userID
        };

        return RetrieveFriendScoresWithTeamsAsync( retrievalRequest );
    }

    /// <summary>
    /// Attempts to get scores from the server with the team name attached. Typical scores fetched are your friend's scores.
    /// -OR- Attempts to get the accumulative scores of the passed in team.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboardRequest"></param>
    /// <returns></returns>
    public static ServerStateObject RetrieveFriendScoresWithTeamsAsync( LeaderboardRetrievalRequest leaderboardRequest )
    {
        string l6String = currUserHeader + "L6|";

        for ( int i = 0; i < leaderboardRequest.m_Leaderboards.Length; i++ )
        {
            l6String += GetStringFromLeaderboardId( leaderboardRequest.m_Leaderboards[ i ] );

            if ( i < leaderboardRequest.m_Leaderboards.Length - 1 )
            {
                l6String += ";";
            }
        }

        l6String += "|U|" + leaderboardRequest.m_TargetUserId + "|1|1|" +
            leaderboardRequest.m_Segment1 + "|" + leaderboardRequest.m_Segment2 + "|" +
            leaderboardRequest.m_Segment3 + "|";

        // With no team filter, a lone '|' leaves an empty filter field. Otherwise names are joined
        // with ','. For example, "Red" and "Blue" give "Red,Blue|".
        if ( leaderboardRequest.m_TeamNamesToFilterBy == null ||
             leaderboardRequest.m_TeamNamesToFilterBy.Count == 0 )
        {
            l6String += "|";
        }
        else
        {
            for ( int i = 0; i < leaderboardRequest.m_TeamNamesToFilterBy.Count; i++ )
            {
                l6String += leaderboardRequest.m_TeamNamesToFilterBy[ i ];

                if ( i < leaderboardRequest.m_TeamNamesToFilterBy.Count - 1 )
                {
                    l6String += ",";
                }
            }

            l6String += "|";
        }

        return SocketSendReceiveAsync( l6String, ServerMessageType.LeaderboardGetWithTeams, leaderboardRequest );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for all regions,
    /// with the team attached to the score.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <returns>The top number of results on the passed in leaderboard, regardless of region.</returns>
    public static ServerStateObject RetrieveAllScoresGloballyWithTeamsAsync( LeaderboardId leaderboard, int numResults )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegionWithTeamsAsync( leaderboards, numResults, ServerManager.RegionName.Global );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for the passed in region,
    /// with the team attached to the score.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboard in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionWithTeamsAsync( LeaderboardId leaderboard, int numResults, RegionName region )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegionWithTeamsAsync( leaderboards, numResults, GetStringFromRegionName( region ) );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for the passed in region,
    /// with the team attached to the score.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboard in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionWithTeamsAsync( LeaderboardId leaderboard, int numResults, string region )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegionWithTeamsAsync( leaderboards, numResults, region );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboards for the passed in region,
    /// with the teams attached to the score.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboards in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionWithTeamsAsync( LeaderboardId[] leaderboards, int numResults, RegionName region )
    {
        return RetrieveAllScoresByRegionWithTeamsAsync( leaderboards, numResults, GetStringFromRegionName( region ) );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboards for the passed in region,
    /// with the teams attached to the score.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboards in the passed in region.</returns>
    public static ServerStateObject RetrieveAllScoresByRegionWithTeamsAsync( LeaderboardId[] leaderboards, int numResults, string region )
    {
        LeaderboardRetrievalRequest retrievalRequest = new LeaderboardRetrievalRequest()
        {
            m_Leaderboards = leaderboards,
            m_IsRetrievingSingleUser = false,
            m_NumResults = numResults,
            m_Segment1 = region,
        };

        return RetrieveAllScoresByRegionWithTeamsAsync( retrievalRequest );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboards for the passed in region,
    /// with the teams attached to the score. Also filters based on teams, but the filter
    /// is already setup in the leaderboard retrieval request.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboardRequest"></param>
    /// <returns></returns>
    public static ServerStateObject RetrieveAllScoresByRegionWithTeamsAsync( LeaderboardRetrievalRequest leaderboardRequest )
    {
        string l6String = currUserHeader + "L6|";

        for ( int i = 0; i < leaderboardRequest.m_Leaderboards.Length; i++ )
        {
            l6String += GetStringFromLeaderboardId( leaderboardRequest.m_Leaderboards[ i ] );

            if ( i < leaderboardRequest.m_Leaderboards.Length - 1 )
            {
                l6String += ";";
            }
        }

        l6String += "|A||" + leaderboardRequest.m_NumResults + "|1|" + leaderboardRequest.m_Segment1 + "|" +
            leaderboardRequest.m_Segment2 + "|" + leaderboardRequest.m_Segment3 + "|";

        if ( leaderboardRequest.m_TeamNamesToFilterBy == null || 
             leaderboardRequest.m_TeamNamesToFilterBy.Count == 0 )
        {
            l6String += "|";
        }
        else
        {
            for ( int i = 0; i < leaderboardRequest.m_TeamNamesToFilterBy.Count; i++ )
            {
                l6String += leaderboardRequest.m_TeamNamesToFilterBy[ i ];

                if ( i < leaderboardRequest.m_TeamNamesToFilterBy.Count - 1 )
                {
                    l6String += ",";
                }
            }

            l6String += "|";
        }

        return SocketSendReceiveAsync( l6String, ServerMessageType.LeaderboardGetWithTeams, leaderboardRequest );
    }

    /// <summary>
    /// Attempts to retrieve the leaderboard aggregates of the passed in leaderboard aggregate request
    /// from the server.
    /// </summary>
    /// <param name="leaderboardAggregateRequest">The leaderboard aggregate request to get the corresponding leaderboard 
    /// aggregates from.</param>
    /// <returns>An array of leaderboard aggregates that correspond to the provided leaderboard aggregate request.</returns>
    public static ServerStateObject RetrieveLeaderboardAggregateAsync( LeaderboardAggregateRequest leaderboardAggregateRequest )
    {
        string l5String = currUserHeader + "L5|";

        l5String += GetStringFromLeaderboardId( leaderboardAggregateRequest.m_Leaderboard ) + "|" +
               leaderboardAggregateRequest.m_TeamID;

        l5String += "|" + leaderboardAggregateRequest.m_Segment1 + "|" + leaderboardAggregateRequest.m_Segment2 + "|" +
            leaderboardAggregateRequest.m_Segment3 + "|";

        l5String += GetStringFromAggregateType( leaderboardAggregateRequest.m_AggregateType ) + "|";

        // The flags are sent as "Y" or "N". The two flags are followed by the sorting segment, the
        // result count and a fixed "1".
        l5String += ( leaderboardAggregateRequest.m_GroupOnTeam ? "Y" : "N" ) + "|" +
                ( leaderboardAggregateRequest.m_SortDescending ? "Y" : "N" ) + "|";

        l5String += leaderboardAggregateRequest.m_SegmentSorting + "|";

        // The final field is always "1" here.
        l5String += leaderboardAggregateRequest.m_NumResults + "|1|";

        return SocketSendReceiveAsync( l5String, ServerMessageType.LeaderboardAggregateGet, leaderboardAggregateRequest );
    }

    #endregion

    #endregion
    #region Team

    /// <summary>
    /// Builds a nine-digit decimal string. It stays a string so that leading zeros survive. For
    /// example, "007315920" keeps all nine characters.
    /// </summary>
    public static string AutoGeneratedPassCode()
    {
        string passcode = string.Empty;

        using ( System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider() )
        {
            byte[] randomByte = new byte[ 1 ];

            for ( int i = 0; i < 9; i++ )
            {
                do
                {
                    rng.GetBytes( randomByte );
                }
                while ( randomByte[ 0 ] >= 250 );

                // Bytes of 250 to 255 were rejected above, so the byte is in 0..249. Each digit
                // 0..9 then comes from exactly 25 byte values, which keeps the digits evenly
                // spread. Accepting all 256 values would make 0 to 5 slightly more likely than 6
                // to 9.
                int currentNum = randomByte[ 0 ] % 10;

                passcode += currentNum.ToString();
            }
        }

        return passcode;
    }

    /// <summary>
    /// Sends a request to the server asking it to create a team with the passed in team name.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.6
    /// </summary>
    /// <param name="teamName">The name of the team to create.</param>
    /// <returns>True, if the team was created successfully, false otherwise.</returns>
    public static ServerStateObject CreateNewTeamAsync( string teamName )
    {
        // The asynchronous version always creates the team with a fresh nine-digit passcode. The
        // blocking CreateNewTeam( teamName ) sends an empty one instead.
        return CreateNewTeamAsync( teamName, AutoGeneratedPassCode() );
    }

    /// <summary>
    /// Sends a request to the server asking it to create a team with the passed in team name
    /// and passcode.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.6
    /// </summary>
    /// <param name="teamName">The name of the team to create.</param>
    /// <param name="passCode">The passcode to create the team with.</param>
    /// <returns>True, if the team was created successfully, false otherwise.</returns>
    public static ServerStateObject CreateNewTeamAsync( string teamName, string passCode )
    {
        string t1String = currUserHeader + "T1|";
        t1String += teamName + "|" + passCode + "|";

        return SocketSendReceiveAsync( t1String, ServerMessageType.TeamCreate );
    }

    /// <summary>
    /// Sends a request to the server asking if we can join a team. The team name is required,
    /// the passcode should be passed in, if one exists.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.7
    /// </summary>
    /// <param name="teamName">The name of the team to join.</param>
    /// <returns>True, if the team was joined sucessfully, false otherwise.</returns>
    public static ServerStateObject JoinTeamAsync( string teamName )
    {
        // An empty passcode still sends its field, so the request keeps the same number of fields.
        return JoinTeamAsync( teamName, string.Empty );
    }

    /// <summary>
    /// Sends a request to the server asking if we can join a team. The team name is required,
    /// the passcode should be passed in, if one exists.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.7
    /// </summary>
    /// <param name="teamName">The name of the team to join.</param>
    /// <param name="passCode">The passcode for the team.</param>
    /// <returns>True, if the team was joined sucessfully, false otherwise.</returns>
    public static ServerStateObject JoinTeamAsync( string teamName, string passCode )
    {
        string t2String = currUserHeader + "T2|";
        t2String += teamName + "|" + passCode + "|";

        return SocketSendReceiveAsync( t2String, ServerMessageType.TeamJoin );
    }

    /// <summary>
    /// Sends a request to the server asking for the current user's team.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.8
    /// </summary>
    /// <returns>The information about the user's team.</returns>
    public static ServerStateObject ListCurrentTeamAsync()
    {
        // T3 sends an empty field in place of a team name, because it lists the current user's
        // team.
        string t3String = currUserHeader + "T3||";

        return SocketSendReceiveAsync( t3String, ServerMessageType.TeamList );
    }

    /// <summary>
    /// Sends a request to the server asking that we leave the passed in team.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.9
    /// </summary>
    /// <param name="teamName">The name of the team to leave.</param>
    /// <returns>True, if the user successfully left the team. False, otherwise.</returns>
    public static ServerStateObject LeaveTeamAsync( string teamName )
    {
        string t4String = currUserHeader + "T4|" + teamName + "|";

        return SocketSendReceiveAsync( t4String, ServerMessageType.TeamLeave ); ;
    }

    #endregion
    #region Application Messages

    public static ServerStateObject GetAllApplicationMessagesAsync()
    {
        return GetApplicationMessagesAsync( true, string.Empty );
    }

    public static ServerStateObject GetNewApplicationMessagesAsync( string timestamp )
    {
        return GetApplicationMessagesAsync( false, timestamp );
    }

    public static ServerStateObject GetApplicationMessagesAsync( bool getAllMessages, string timestamp )
    {
        string getAllMessagesString = currUserHeader + "M1|";

        if ( getAllMessages )
        {
            // "A" with an empty timestamp asks for all messages. "N" plus a timestamp asks for
            // those newer than it.
            getAllMessagesString += "A||";
        }
        else
        {
            getAllMessagesString += "N|" + timestamp + "|";
        }

        return SocketSendReceiveAsync( getAllMessagesString, ServerMessageType.ApplicationMessages ); ;
    }

    #endregion

    /// <summary>
    /// Sends a request to the server asking that we track various events.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.10
    /// </summary>
    /// <param name="eventRequest">The event request to track.</param>
    /// <returns>True, if the events were tracked sucessfully, false otherwise.</returns>
    public static ServerStateObject TrackEventAsync( EventTrackingRequest eventRequest )
    {
        EventTrackingRequest[] requests = new EventTrackingRequest[] { eventRequest };

        return TrackEventAsync( requests );
    }

    /// <summary>
    /// Sends a request to the server asking that we track various events.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.10
    /// </summary>
    /// <param name="eventRequests">The event requests to track.</param>
    /// <returns>True, if the events were tracked sucessfully, false otherwise.</returns>
    public static ServerStateObject TrackEventAsync( EventTrackingRequest[] eventRequests )
    {
        string e1String = currUserHeader + "E1|";

        e1String += eventRequests.Length + "|";

        // For each request, add request data to the server request
        for ( int i = 0; i < eventRequests.Length; i++ )
        {
            // Each record is "D|id|data|flags|". The count sent before the records must equal the
            // array length, and a null array throws.
            e1String += "D|" + eventRequests[ i ].m_EventID + "|" + eventRequests[ i ].m_EventDataString + "|";

            // We need to track the flag request type, too, since these correspond to flags on the server.
            if ( eventRequests[ i ].m_TrackPageView )
            {
                // The flags field is "P", "E", "PE" or empty, in that order.
                e1String += "P";
            }
            if ( eventRequests[ i ].m_TrackEvent )
            {
                e1String += "E";
            }

            e1String += "|";
        }
        
        return SocketSendReceiveAsync( e1String, ServerMessageType.EventTracking, eventRequests );
    }

    #endregion

    #endregion

    #region And, awaaaay we go...

    #region User

    /// <summary>
    /// Attempts to log the passed in user into the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.5
    /// </summary>
    /// <param name="userId">The ID of the user to login ass.</param>
    /// <param name="userName">The name of the user being logged in as.</param>
    /// <param name="deviceID">The device ID to use.</param>
    /// <returns>True, if the login was successful, false otherwise. Still in testing.</returns>
    public static bool LoginUser( string userId, string userName, string deviceID )
    {
        // Like the asynchronous version, this replaces the static user and header before the
        // result is known.
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" + appStringId +
            GetProtocolVersion( userId ) + "|";
        string u3String = currUserHeader + "U3||" + currPass + "|" + userName + "|";

        string serverResponse = SocketSendReceiveBlocking( u3String );

        if ( !IsResultOk( serverResponse ) )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Attempts to create a new user with the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.1
    /// </summary>
    /// <param name="userId">The user name.</param>
    /// <param name="deviceID">The device ID to use.</param>
    /// <returns>True, if the user was created successfully, false otherwise. Still in testing.</returns>
    public static bool CreateNewUser( string userId, string userName, string deviceID )
    {
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" + appStringId +
            GetProtocolVersion( userId ) + "|";
        string u1String = currUserHeader + "U1|" + currUser + "|" + userName + "|";

        string serverResponse = SocketSendReceiveBlocking( u1String );

        if ( !IsResultOk( serverResponse ) )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Attempts to update the passed in user to have the new user name. 
    /// </summary>
    /// <param name="userId">The user ID to update.</param>
    /// <param name="userName">The new user name for the passed in user.</param>
    /// <returns>True, if the update was successful. False otherwise. Still in testing.</returns>
    public static bool UpdateUser( string userId, string userName, string deviceID )
    {
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" + appStringId +
            GetProtocolVersion( userId ) + "|";
        string u3String = currUserHeader + "U3||" + currPass + "|" + userName + "|";

        string serverResponse = SocketSendReceiveBlocking( u3String );

        if ( !IsResultOk( serverResponse ) )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Attempts to register the user with the server. If updating fails because the user does not yet exist,
    /// the user is created instead.
    /// </summary>
    /// <param name="userId">The user ID to register.</param>
    /// <param name="userName">The user name used to login.</param>
    /// <param name="deviceID">The device ID to use.</param>
    /// <returns>True, if the user was successfully registered, false otherwise.</returns>
    public static bool RegisterUser( string userId, string userName, string deviceID )
    {
        currUser = userId;
        currPass = "x";

        currUserHeader = "H|" + currUser + "|" + currPass + "|" + deviceID + "|WEB|1.0|FB" + appStringId +
            GetProtocolVersion( userId ) + "|";
        string u3String = currUserHeader + "U3||" + currPass + "|" + userName + "|";

        string serverResponse = SocketSendReceiveBlocking( u3String );

        // If the update fails for any reason, a U1 create is sent carrying only the user ID, with
        // no user name. The method returns true if either request succeeds.
        if ( !IsResultOk( serverResponse ) )
        {
            //Don't worry about an error, u1 can still be successful to create a user
            u3String = currUserHeader + "U1|" + currUser + "|";
            serverResponse = SocketSendReceiveBlocking( u3String );

            if ( !IsResultOk( serverResponse ) )
            {
                //There was an error registering this user.
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        //In this case we only return true value if the create ran successfully.
        return false;
    }

    #endregion

    #region Leaderboard

    /// <summary>
    /// Attempts to submit a leaderboard score to the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.3
    /// </summary>
    /// <param name="leaderboardSubmission">The leaderboard to submit.</param>
    /// <returns>True, if the submit request was successful, false otherwise. Still in testing.</returns>
    public static bool SubmitScores( LeaderboardSubmit leaderboardSubmission )
    {
        LeaderboardSubmit[] submissions = new LeaderboardSubmit[] { leaderboardSubmission, };
        return SubmitScores( submissions );
    }

    /// <summary>
    /// Attempts to submit the passed in leaderboard scores to the server.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.3
    /// </summary>
    /// <param name="leaderboardSubmissions">The leaderboard submissions to submit to the server.</param>
    /// <returns>True, if the request to sucessfully submit the scores was successful, false otherwise. Still in testing.</returns>
    public static bool SubmitScores( LeaderboardSubmit[] leaderboardSubmissions )
    {
        // Unlike SubmitScoresAsync, an empty or null batch returns false here without reporting
        // anything.
        if ( leaderboardSubmissions == null || leaderboardSubmissions.Length <= 0 )
        {
            return false;
        }

        // Local Save
        SaveScoresLocally( leaderboardSubmissions );

        // Submit to game center
        if ( usingGameCenter )
        {
            SubmitScoresToGameCenter( leaderboardSubmissions );
        }

        string l1String = currUserHeader + "L1|" + leaderboardSubmissions.Length + "|";

        for ( int i = 0; i < leaderboardSubmissions.Length; i++ )
        {
            l1String += "D|" + GetStringFromLeaderboardId( leaderboardSubmissions[ i ].m_Leaderboard ) + "|" + 
                        leaderboardSubmissions[ i ].m_Score + "|" + 
                        leaderboardSubmissions[ i ].m_Segment1 + "|" + 
                        leaderboardSubmissions[ i ].m_Segment2 + "|" +
                        leaderboardSubmissions[ i ].m_Segment3 + "|";
        }

        string serverResponse = SocketSendReceiveBlocking( l1String );

        if ( !IsResultOk( serverResponse ) )
        {
            return false;
        }

        return true;
    }

    #region Leaderboard Retrieval

    /// <summary>
    /// Attempts to retrieve the scores of the user logged into the server for the given leaderboard.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to recieve the scores of.</param>
    /// <returns>All the leaderboard entries of the current user on the passed in leaderboard.</returns>
    public static LeaderboardEntry[] RetrieveMyScores( LeaderboardId leaderboard )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveMyScores( leaderboards );
    }

    /// <summary>
    /// Attempts to retrieve the scores of the user logged into the server for the given leaderboards.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to recieve the scores of.</param>
    /// <returns>All the leaderboard entries of the current user on the passed in leaderboard.</returns>
    public static LeaderboardEntry[] RetrieveMyScores( LeaderboardId[] leaderboards )
    {
        return RetrieveFriendScores( leaderboards, currUser );
    }

    /// <summary>
    /// Attempts to get the leaderboard scores for the passed in user on the passed in leaderboard.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to retrieve the scores from.</param>
    /// <param name="userID">The user ID to get the leaderboard scores of.</param>
    /// <returns>An array of leaderboard entries for the passed in leaderboard and user.</returns>
    public static LeaderboardEntry[] RetrieveFriendScores( LeaderboardId leaderboard, string userID )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveFriendScores( leaderboards, userID );
    }

    /// <summary>
    /// Attempts to get the leaderboard scores for the passed in user on the passed in leaderboards.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="userID">The user ID to get the leaderboard scores of.</param>
    /// <returns>An array of leaderboard entries for the passed in leaderboards and user.</returns>
    public static LeaderboardEntry[] RetrieveFriendScores( LeaderboardId[] leaderboards, string userID )
    {
        string l2String = currUserHeader + "L2|";

        for ( int i = 0; i < leaderboards.Length; i++ )
        {
            l2String += GetStringFromLeaderboardId( leaderboards[ i ] );

            if ( i < leaderboards.Length - 1 )
            {
                l2String += ";";
            }
        }

        // The blocking version always sends the fixed "1|0|*|*|*" tail, ignoring segments. The
        // asynchronous one sends "1|1" and the request's segments.
        l2String += "|U|" + userID + "|1|0|*|*|*|";

        string serverResponse = SocketSendReceiveBlocking( l2String );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

        return GetLeaderboardScores( serverResponse );
    }

    public static LeaderboardEntry[] RetrieveAllScoresGlobally( LeaderboardId leaderboard, int numResults )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegion( leaderboards, numResults, GetStringFromRegionName( RegionName.Global ) );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboard in the passed in region.</returns>
    public static LeaderboardEntry[] RetrieveAllScoresByRegion( LeaderboardId leaderboard, int numResults, RegionName region )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegion( leaderboards, numResults, GetStringFromRegionName( region ) );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboard for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboard">The leaderboard to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboard in the passed in region.</returns>
    public static LeaderboardEntry[] RetrieveAllScoresByRegion( LeaderboardId leaderboard, int numResults, string region )
    {
        LeaderboardId[] leaderboards = new LeaderboardId[] { leaderboard };
        return RetrieveAllScoresByRegion( leaderboards, numResults, region );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboards for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboards in the passed in region.</returns>
    public static LeaderboardEntry[] RetrieveAllScoresByRegion( 
            LeaderboardId[] leaderboards, int numResults, RegionName region )
    {
        return RetrieveAllScoresByRegion( leaderboards, numResults, GetStringFromRegionName( region ) );
    }

    /// <summary>
    /// Attempts to get the passed in number of scores for the passed in leaderboards for the passed in region.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.4
    /// </summary>
    /// <param name="leaderboards">The leaderboards to get the scores from.</param>
    /// <param name="numResults">The number of results to return.</param>
    /// <param name="region">The region to retrieve all scores from.</param>
    /// <returns>The top number of results in the passed in leaderboards in the passed in region.</returns>
    public static LeaderboardEntry[] RetrieveAllScoresByRegion(
            LeaderboardId[] leaderboards, int numResults, string region )
    {
        string l2String = currUserHeader + "L2|";

        for ( int i = 0; i < leaderboards.Length; i++ )
        {
            l2String += GetStringFromLeaderboardId( leaderboards[ i ] );

            if ( i < leaderboards.Length - 1 )
            {
                l2String += ";";
            }
        }

        // The region ID goes into the first segment, and the other two are sent as "*".
        l2String += "|A||" + numResults + "|0|" + region + "|*|*|";

        string serverResponse = SocketSendReceiveBlocking( l2String );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

        return GetLeaderboardScores( serverResponse );
    }

    /// <summary>
    /// Attempts to retrieve the leaderboard aggregates of the passed in leaderboard aggregate request
    /// from the server.
    /// </summary>
    /// <param name="leaderboardAggregateRequest">The leaderboard aggregate request to get the corresponding leaderboard 
    /// aggregates from.</param>
    /// <returns>An array of leaderboard aggregates that correspond to the provided leaderboard aggregate request.</returns>
    public static LeaderboardAggregate[] RetrieveLeaderboardAggregate( LeaderboardAggregateRequest leaderboardAggregateRequest )
    {
        string l5String = currUserHeader + "L5|";

        l5String += GetStringFromLeaderboardId( leaderboardAggregateRequest.m_Leaderboard ) + "|" +
               leaderboardAggregateRequest.m_TeamID;

        l5String += "|" + leaderboardAggregateRequest.m_Segment1 + "|" + leaderboardAggregateRequest.m_Segment2 + "|" +
            leaderboardAggregateRequest.m_Segment3 + "|";

        l5String += GetStringFromAggregateType( leaderboardAggregateRequest.m_AggregateType ) + "|";

        l5String += ( leaderboardAggregateRequest.m_GroupOnTeam ? "Y" : "N" ) + "|" +
                ( leaderboardAggregateRequest.m_SortDescending ? "Y" : "N" ) + "|";

        l5String += leaderboardAggregateRequest.m_SegmentSorting + "|";

        l5String += leaderboardAggregateRequest.m_NumResults + "|1|";

        string serverResponse = SocketSendReceiveBlocking( l5String );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

        return GetLeaderboardAggregates( serverResponse );
    }

    #endregion

    #endregion
    #region Team

    /// <summary>
    /// Sends a request to the server asking it to create a team with the passed in team name.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.6
    /// </summary>
    /// <param name="teamName">The name of the team to create.</param>
    /// <returns>True, if the team was created successfully, false otherwise.</returns>
    public static TeamResponse CreateNewTeam( string teamName )
    {
        // This blocking overload creates the team with an empty passcode rather than a generated
        // one.
        return CreateNewTeam( teamName, string.Empty );
    }

    /// <summary>
    /// Sends a request to the server asking it to create a team with the passed in team name
    /// and passcode.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.6
    /// </summary>
    /// <param name="teamName">The name of the team to create.</param>
    /// <param name="passCode">The passcode to create the team with.</param>
    /// <returns>True, if the team was created successfully, false otherwise.</returns>
    public static TeamResponse CreateNewTeam( string teamName, string passCode )
    {
        string t1String = currUserHeader + "T1|";
        t1String += teamName + "|" + passCode + "|";

        string serverResponse = SocketSendReceiveBlocking( t1String );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

        return GetTeamResponse( serverResponse );
    }

    /// <summary>
    /// Sends a request to the server asking if we can join a team. The team name is required,
    /// the passcode should be passed in, if one exists.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.7
    /// </summary>
    /// <param name="teamName">The name of the team to join.</param>
    /// <returns>True, if the team was joined sucessfully, false otherwise.</returns>
    public static TeamResponse JoinTeam( string teamName )
    {
        return JoinTeam( teamName, string.Empty );
    }

    /// <summary>
    /// Sends a request to the server asking if we can join a team. The team name is required,
    /// the passcode should be passed in, if one exists.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.7
    /// </summary>
    /// <param name="teamName">The name of the team to join.</param>
    /// <param name="passCode">The passcode for the team.</param>
    /// <returns>True, if the team was joined sucessfully, false otherwise.</returns>
    public static TeamResponse JoinTeam( string teamName, string passCode )
    {
        string t2String = currUserHeader + "T2|";
        t2String += teamName + "|" + passCode + "|";

        string serverResponse = SocketSendReceiveBlocking( t2String );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

        TeamResponse joinResponse = GetTeamResponse( serverResponse );
        // If the reply carries no passcode, or only a blank one, the one the caller sent is kept.
        // That way a saved team still has its passcode.
        if ( joinResponse.m_Passcode == null || 
             joinResponse.m_Passcode.Trim().Length == 0 )
        {
            joinResponse.m_Passcode = passCode;
        }

        return joinResponse;
    }

    /// <summary>
    /// Sends a request to the server asking for the current user's team.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.8
    /// </summary>
    /// <returns>The information about the user's team.</returns>
    public static TeamResponse ListCurrentTeam()
    {
        string t3String = currUserHeader + "T3||";

        string serverResponse = SocketSendReceiveBlocking( t3String );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

        return GetTeamResponse( serverResponse );
    }

    /// <summary>
    /// Sends a request to the server asking that we leave the passed in team.
    /// 
    /// This corresponds with the XML SERVER PROTOCOL, Section 3.2.9
    /// </summary>
    /// <param name="teamName">The name of the team to leave.</param>
    /// <returns>True, if the user successfully left the team. False, otherwise.</returns>
    public static TeamResponse LeaveTeam( string teamName )
    {
        string t4String = currUserHeader + "T4|" + teamName + "|";

        string serverResponse = SocketSendReceiveBlocking( t4String );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

       return GetTeamResponse( serverResponse );
    }
    #endregion
    #region Application Messages

    public static ApplicationMessages GetAllApplicationMessages()
    {
        return GetApplicationMessages( true, string.Empty ); 
    }

    public static ApplicationMessages GetNewApplicationMessages( string timestamp )
    {
        return GetApplicationMessages( false, timestamp ); 
    }

    public static ApplicationMessages GetApplicationMessages( bool getAllMessages, string timestamp )
    {
        string getAllMessagesString = currUserHeader + "M1|";

        if ( getAllMessages )
        {
            getAllMessagesString += "A||";
        }
        else
        {
            getAllMessagesString += "N|" + timestamp + "|";
        }

        string serverResponse = SocketSendReceiveBlocking( getAllMessagesString );

        if ( !IsResultOk( serverResponse ) )
        {
            return null;
        }

        return ParseApplicationMessages( serverResponse );
    }

    
    #endregion

    public static LeaderboardEntry[] GetLeaderboardScores( string serverResponse )
    {
        return GetLeaderboardScores( serverResponse, false );
    }

    public static LeaderboardEntry[] GetLeaderboardScoresWithTeams( string serverResponse )
    {
        return GetLeaderboardScores( serverResponse, true );
    }

    /// <summary>
    /// Record i starts at index 4 + i * variableSize. Index 3 + i * variableSize, just before each
    /// record, is never read. For example, without teams the stride is 9, so record 1 reads userID
    /// at index 13 through rank at index 20. With teams the stride is 10, so record 1 reads userID
    /// at 14, teamName at 21 and rank at 22.
    /// </summary>
    private static LeaderboardEntry[] GetLeaderboardScores( string serverResponse, bool withTeams )
    {
        try {
            string[] serverResponseVars = serverResponse.Split( '|' );
            // Index 2 holds the record count and sizes the result array. A count larger than the
            // records actually present runs past the end of the split array, and the catch below
            // then returns null for the whole reply.
            int numberOfLeaderboards = Int32.Parse( serverResponseVars[ 2 ] );

            LeaderboardEntry[] leaderboardEntries = new LeaderboardEntry[ numberOfLeaderboards ];

            for ( int i = 0; i < numberOfLeaderboards; i++ )
            {
                // The stride must match the server's record layout exactly. An off-by-one here
                // shifts every field of every record after the first.
                int variableSize = 9;
                if ( withTeams )
                {
                    variableSize = 10;
                }

                LeaderboardEntry newEntry = new LeaderboardEntry();

                newEntry.userID = serverResponseVars[ 4 + i * variableSize ];
                newEntry.userName = serverResponseVars[ 5 + i * variableSize ];
                newEntry.leaderboard = GetLeaderboardIdFromString( serverResponseVars[ 6 + i * variableSize ] );
                // The score is parsed as a float with the current culture's number format and then
                // cast to int, so the fraction is cut toward zero. For example, "1234.7" becomes
                // 1234 and "-3.9" becomes -3.
                newEntry.ScoreInt = (int)( Single.Parse( serverResponseVars[ 7 + i * variableSize ] ) );
                newEntry.segment1 = serverResponseVars[ 8 + i * variableSize ];
                newEntry.segment2 = serverResponseVars[ 9 + i * variableSize ];
                newEntry.segment3 = serverResponseVars[ 10 + i * variableSize ];
                if ( withTeams )
                {
                    newEntry.teamName = serverResponseVars[ 11 + i * variableSize ];
                    newEntry.rank = Int32.Parse( serverResponseVars[ 12 + i * variableSize ] );
                }
                else
                {
                    newEntry.rank = Int32.Parse( serverResponseVars[ 11 + i * variableSize ] );
                }
                
                leaderboardEntries[ i ] = newEntry;
            }

            return leaderboardEntries;
        }
        catch ( System.Exception )
        {
            // Any bad count, short record or unparsable number discards every entry, not just the
            // bad one. Callers only ever see a complete array or null.
            return null;
        }
    }

    /// <summary>
    /// Record i starts at index 4 + i * 8 and uses seven fields. Index 3 + i * 8 is skipped. For
    /// example, record 2 reads the leaderboard at index 20 and the rank at index 26. The aggregate
    /// result and rank are kept as strings, unparsed.
    /// </summary>
    public static LeaderboardAggregate[] GetLeaderboardAggregates( string serverResponse )
    {
        try
        {
            string[] serverResponseVars = serverResponse.Split( '|' );
            int numberOfAggregateResults = Int32.Parse( serverResponseVars[ 2 ] );

            LeaderboardAggregate[] leaderboardAggregates = new LeaderboardAggregate[ numberOfAggregateResults ];

            for ( int i = 0; i < numberOfAggregateResults; i++ )
            {
                // The stride of 8 is one more than the seven fields read, matching the unread slot
                // before each record.
                int variableSize = 8;

                LeaderboardAggregate newAggregate = new LeaderboardAggregate();

                newAggregate.m_Leaderboard = GetLeaderboardIdFromString( serverResponseVars[ 4 + i * variableSize ] );
                newAggregate.m_TeamName = serverResponseVars[ 5 + i * variableSize ];
                newAggregate.m_Segment1 = serverResponseVars[ 6 + i * variableSize ];
                newAggregate.m_Segment2 = serverResponseVars[ 7 + i * variableSize ];
                newAggregate.m_Segment3 = serverResponseVars[ 8 + i * variableSize ];
                newAggregate.m_AggregateResult = serverResponseVars[ 9 + i * variableSize ];
                newAggregate.m_Rank = serverResponseVars[ 10 + i * variableSize ];

                leaderboardAggregates[ i ] = newAggregate;
            }

            return leaderboardAggregates;
        }
        catch ( System.Exception )
        {
            return null;
        }
    }

    public static TeamResponse GetTeamResponse( string serverResponse )
    {
        try
        {
            string[] serverResponseVars = serverResponse.Split( '|' );
            TeamResponse newTeamResponse = new TeamResponse();

            // The team ID is at index 2 and the name at index 3. The passcode at index 4 is
            // optional and otherwise left unset. A reply shorter than four parts gives null.
            newTeamResponse.m_TeamID = serverResponseVars[ 2 ];
            newTeamResponse.m_TeamName = serverResponseVars[ 3 ];
            if ( serverResponseVars.Length >= 5 )
            {
                newTeamResponse.m_Passcode = serverResponseVars[ 4 ];
            }

            return newTeamResponse;
        }
        catch ( System.Exception )
        {
            return null;
        }
    }

    public static TeamResponse GetTeamResponseFromListTeams( string serverResponse )
    {
        try
        {
            string[] serverResponseVars = serverResponse.Split( '|' );
            TeamResponse newTeamResponse = new TeamResponse();

            // List replies carry the same three fields two places later, at indices 4, 5 and 6.
            newTeamResponse.m_TeamID = serverResponseVars[ 4 ];
            newTeamResponse.m_TeamName = serverResponseVars[ 5 ];
            if ( serverResponseVars.Length >= 7 )
            {
                newTeamResponse.m_Passcode = serverResponseVars[ 6 ];
            }

            return newTeamResponse;
        }
        catch ( System.Exception )
        {
            return null;
        }
    }

    /// <summary>
    /// Index 2 is the message count and index 3 the timestamp. Message i is read from index 5 + i *
    /// 2, and the field before each message is skipped. For example, three messages are read from
    /// indices 5, 7 and 9. Skipped messages still count toward the count, so the list can hold
    /// fewer entries than the server reported.
    /// </summary>
    public static ApplicationMessages ParseApplicationMessages( string serverResponse )
    {
        try
        {
            string[] serverResponseVars = serverResponse.Split( '|' );
            ApplicationMessages applicationMessages = new ApplicationMessages();

            int numberOfMessages = Int32.Parse( serverResponseVars[ 2 ] );
            applicationMessages.m_Timestamp = serverResponseVars[ 3 ];
            for ( int i = 0; i < numberOfMessages; i++ )
            {
                // Only exact, case-sensitive matches against
                // Constants.APPLICATION_MESSAGES_TO_SKIP are dropped.
                string responseString = serverResponseVars[ 5 + i * 2 ];
                bool skipMessage = false;
                foreach ( string stringToSkip in Constants.APPLICATION_MESSAGES_TO_SKIP )
                {
                    if ( responseString == stringToSkip )
                    {
                        skipMessage = true;
                        break;
                    }
                }

                if ( !skipMessage )
                {
                    applicationMessages.m_Messages.Add( responseString );
                }
            }

            return applicationMessages;
        }
        catch ( System.Exception )
        {
            return null;
        }
    }

    #region Player Prefs

    private static string GetPlayerPrefsKeyScores( LeaderboardId leaderboard )
    {
        // Worked value: TotalKills for user "u1" gives "pplocalKillsu1". A null currUser adds
        // nothing, so keys made before login are not tied to any user.
        return "pplocal" + GetStringFromLeaderboardId( leaderboard ) + currUser;
    }

    private static string GetPlayerPrefsKeyUsername()
    {
        return "pplocalusername" + currUser;
    }

    private static string GetPlayerPrefsKeyRegion()
    {
        return GetPlayerPrefsKeyRegion( currUser );
    }

    private static string GetPlayerPrefsKeyRegion( string user )
    {
        return "pplocalregion" + user;
    }

    private static string GetPlayerPrefsKeyTeamID()
    {
        return "pplocalteamID" + currUser;
    }

    private static string GetPlayerPrefsKeyTeamName()
    {
        return "pplocalteamName" + currUser;
    }

    private static string GetPlayerPrefsKeyTeamPasscode()
    {
        return "pplocalteamPass" + currUser;
    }

    public static bool HasUpgradedAccountToSecure()
    {
        // True only when none of the plain PlayerPrefs keys for the current user remain. A single
        // leftover key makes it false. The result depends on currUser being set first.
        List<string> keysToCheck = GetAllPlayerPrefsKeysForCurrentPlayer();

        foreach ( string key in keysToCheck )
        {
            if ( PlayerPrefs.HasKey( key ) )
            {
                Debug.Log( "Player prefs still has the key [" + key + "]." );
                return false;
            }
        }

        return true;
    }

    public static List<string> GetAllPlayerPrefsKeysForCurrentPlayer()
    {
        List<string> returnList = new List<string>();

        // Save username, region, team data
        returnList.Add( GetPlayerPrefsKeyUsername() );
        returnList.Add( GetPlayerPrefsKeyRegion() );
        returnList.Add( GetPlayerPrefsKeyTeamID() );
        returnList.Add( GetPlayerPrefsKeyTeamName() );
        returnList.Add( GetPlayerPrefsKeyTeamPasscode() );

        // Spam leaderboard data
        foreach ( LeaderboardId leaderboard in AllLeaderboards )
        {
            returnList.Add( GetPlayerPrefsKeyScores( leaderboard ) );
        }

        return returnList;
    }

    public static void SaveUsernameLocally( string usernameToSave )
    {
        // Writes go to only one store, chosen by the upgrade flag. The readers below check the
        // secure store first and fall back to plain PlayerPrefs.
        if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
        {
            SecurePlayerPrefs.SetString( GetPlayerPrefsKeyUsername(), usernameToSave );
        }
        else
        {
            PlayerPrefs.SetString( GetPlayerPrefsKeyUsername(), usernameToSave );
        }
    }

    public static void SaveRegionLocally( RegionName regionToSave )
    {
        if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
        {
            SecurePlayerPrefs.SetString( GetPlayerPrefsKeyRegion(), GetStringFromRegionName( regionToSave ) );
        }
        else
        {
            PlayerPrefs.SetString( GetPlayerPrefsKeyRegion(), GetStringFromRegionName( regionToSave ) );
        }
    }

    public static void SaveRegionLocally( string userID, RegionName regionToSave )
    {
        if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
        {
            SecurePlayerPrefs.SetString( GetPlayerPrefsKeyRegion( userID ), GetStringFromRegionName( regionToSave ) );
        }
        else
        {
            PlayerPrefs.SetString( GetPlayerPrefsKeyRegion( userID ), GetStringFromRegionName( regionToSave ) );
        }
    }

    public static void SaveTeamDetailsLocally( TeamResponse teamResponseToSave )
    {
        if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
        {
            SecurePlayerPrefs.SetString( GetPlayerPrefsKeyTeamID(), teamResponseToSave.m_TeamID );
            SecurePlayerPrefs.SetString( GetPlayerPrefsKeyTeamName(), teamResponseToSave.m_TeamName );
            SecurePlayerPrefs.SetString( GetPlayerPrefsKeyTeamPasscode(), teamResponseToSave.m_Passcode );
        }
        else
        {
            PlayerPrefs.SetString( GetPlayerPrefsKeyTeamID(), teamResponseToSave.m_TeamID );
            PlayerPrefs.SetString( GetPlayerPrefsKeyTeamName(), teamResponseToSave.m_TeamName );
            PlayerPrefs.SetString( GetPlayerPrefsKeyTeamPasscode(), teamResponseToSave.m_Passcode );
        }
    }

    public static void RemoveTeamDetailsLocally()
    {
        if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
        {
            SecurePlayerPrefs.DeleteKey( GetPlayerPrefsKeyTeamID() );
            SecurePlayerPrefs.DeleteKey( GetPlayerPrefsKeyTeamName() );
            SecurePlayerPrefs.DeleteKey( GetPlayerPrefsKeyTeamPasscode() );
        }
        else
        {
            PlayerPrefs.DeleteKey( GetPlayerPrefsKeyTeamID() );
            PlayerPrefs.DeleteKey( GetPlayerPrefsKeyTeamName() );
            PlayerPrefs.DeleteKey( GetPlayerPrefsKeyTeamPasscode() );
        }
    }

    public static bool DetailsSavedOffline()
    {
        if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
        {
            // Both username and region must exist and be non-blank after trimming. A saved key
            // holding only spaces counts as not saved.
            return SecurePlayerPrefs.HasKey( GetPlayerPrefsKeyUsername() ) &&
                   SecurePlayerPrefs.HasKey( GetPlayerPrefsKeyRegion() ) &&
                   SecurePlayerPrefs.GetString( GetPlayerPrefsKeyUsername(), string.Empty, false ).Trim().Length > 0 &&
                   SecurePlayerPrefs.GetString( GetPlayerPrefsKeyRegion(), string.Empty, false ).Trim().Length > 0;
        }
        else
        {
            return PlayerPrefs.HasKey( GetPlayerPrefsKeyUsername() ) &&
                   PlayerPrefs.HasKey( GetPlayerPrefsKeyRegion() ) &&
                   PlayerPrefs.GetString( GetPlayerPrefsKeyUsername() ).Trim().Length > 0 &&
                   PlayerPrefs.GetString( GetPlayerPrefsKeyRegion() ).Trim().Length > 0;
        }
    }

    public static string GetLocallyStoredUsername()
    {
        // The secure store wins whenever it has the key, whatever the upgrade flag says. Values
        // saved before upgrading are read from plain PlayerPrefs.
        if ( SecurePlayerPrefs.HasKey( GetPlayerPrefsKeyUsername() ) )
        {
            return SecurePlayerPrefs.GetString( GetPlayerPrefsKeyUsername(), string.Empty, false );
        }
        else
        {
            return PlayerPrefs.GetString( GetPlayerPrefsKeyUsername() );
        }
    }

    public static RegionName GetLocallyStoredRegion()
    {
        if ( SecurePlayerPrefs.HasKey( GetPlayerPrefsKeyRegion() ) )
        {
            return GetRegionFromString( SecurePlayerPrefs.GetString( GetPlayerPrefsKeyRegion(), string.Empty, false ) );
        }
        else
        {
            // A missing key reads as an empty string, which GetRegionFromString turns into Global.
            return GetRegionFromString( PlayerPrefs.GetString( GetPlayerPrefsKeyRegion() ) );
        }
    }

    public static RegionName GetLocallyStoredRegion( string userID )
    {
        string keyUsed = GetPlayerPrefsKeyRegion( userID );
        if ( SecurePlayerPrefs.HasKey( keyUsed ) )
        {
            return GetRegionFromString( SecurePlayerPrefs.GetString( keyUsed, string.Empty, false ) );
        }
        else
        {
            return GetRegionFromString( PlayerPrefs.GetString( keyUsed ) );
        }
    }

    public static TeamResponse GetLocallyStoredTeamDetails()
    {
        TeamResponse storedTeamResponse = new TeamResponse();

        string teamIDKey = GetPlayerPrefsKeyTeamID();
        string teamNameKey = GetPlayerPrefsKeyTeamName();
        string teamPasscodeKey = GetPlayerPrefsKeyTeamPasscode();

        // Each field falls back separately, so one team record can mix values from both stores.
        // Missing fields come back as empty strings, not null.
        if ( SecurePlayerPrefs.HasKey( teamIDKey ) )
        {
            storedTeamResponse.m_TeamID = SecurePlayerPrefs.GetString( teamIDKey, string.Empty, false );
        }
        else
        {
            storedTeamResponse.m_TeamID = PlayerPrefs.GetString( teamIDKey );
        }

        if ( SecurePlayerPrefs.HasKey( teamNameKey ) )
        {
            storedTeamResponse.m_TeamName = SecurePlayerPrefs.GetString( teamNameKey, string.Empty, false );
        }
        else
        {
            storedTeamResponse.m_TeamName = PlayerPrefs.GetString( teamNameKey );
        }

        if ( SecurePlayerPrefs.HasKey( teamPasscodeKey ) )
        {
            storedTeamResponse.m_Passcode = SecurePlayerPrefs.GetString( teamPasscodeKey, string.Empty, false );
        }
        else
        {
            storedTeamResponse.m_Passcode = PlayerPrefs.GetString( teamPasscodeKey );
        }

        return storedTeamResponse;
    }


    public static void SaveScoresLocally( LeaderboardSubmit[] leaderboardSubmissions )
    {
        for ( int i = 0; i < leaderboardSubmissions.Length; i++ )
        {
            //Save through player prefs.
            if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
            {
                // m_Score is stored as a string. Each submission overwrites the previous value for
                // its leaderboard, whether higher or lower.
                SecurePlayerPrefs.SetString( GetPlayerPrefsKeyScores( leaderboardSubmissions[ i ].m_Leaderboard ), leaderboardSubmissions[ i ].m_Score );
            }
            else
            {
                PlayerPrefs.SetString( GetPlayerPrefsKeyScores( leaderboardSubmissions[ i ].m_Leaderboard ), leaderboardSubmissions[ i ].m_Score );
            }
        }
    }

    public static LeaderboardEntry[] GetScoresLocally()
    {
        List<LeaderboardEntry> entryList = new List<LeaderboardEntry>();
        LeaderboardId[] allLeaderboards = AllLeaderboards;
        
        for ( int i = 0; i < allLeaderboards.Length; i++ )
        {
            string score;

            if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
            {
                // A leaderboard with no saved score reads as "0".
                score = SecurePlayerPrefs.GetString( ServerManager.GetPlayerPrefsKeyScores( allLeaderboards[ i ] ), "0", false );
            }
            else
            {
                score = PlayerPrefs.GetString( ServerManager.GetPlayerPrefsKeyScores( allLeaderboards[ i ] ), "0" );
            }

            LeaderboardEntry newEntry = new LeaderboardEntry();
            newEntry.leaderboard = allLeaderboards[ i ];
            newEntry.score = score;

            newEntry.userID = GameManager.Instance.UserID;

            // A rank of -1 marks an entry built locally rather than one ranked by the server.
            newEntry.rank = -1;
            newEntry.teamName = GameManager.Instance.FactionName;
            newEntry.segment1 = ServerManager.GetStringFromRegionName( GetLocallyStoredRegion() );

            if ( GameManager.Instance.HasUpgradedToSecurePlayerPrefs )
            {
                if ( SecurePlayerPrefs.HasKey( ServerManager.GetPlayerPrefsKeyUsername() ) )
                {
                    newEntry.userName = SecurePlayerPrefs.GetString( ServerManager.GetPlayerPrefsKeyUsername(), string.Empty, false );
                }
                else
                {
                    newEntry.userName = string.Empty;
                    // A missing username marks the player as new. This is set once per leaderboard
                    // in the loop, each time with the same value.
                    GameManager.Instance.IsNewPlayer = true;
                }
            }
            else
            {
                if ( PlayerPrefs.HasKey( ServerManager.GetPlayerPrefsKeyUsername() ) )
                {
                    newEntry.userName = PlayerPrefs.GetString( ServerManager.GetPlayerPrefsKeyUsername() );
                }
                else
                {
                    newEntry.userName = string.Empty;
                    GameManager.Instance.IsNewPlayer = true;
                }
            }
            
            entryList.Add( newEntry );
        }

        return entryList.ToArray();
    }
    #endregion

    #region GameCenter

    public static void SubmitScoresToGameCenter( LeaderboardSubmit[] leaderboardSubmissions )
    {
        for ( int i = 0; i < leaderboardSubmissions.Length; i++ )
        {
            string gameCenterLeaderboardID = GetGameCenterStringFromLeaderboardId( leaderboardSubmissions[ i ].m_Leaderboard );
            // Scores are queued only when the leaderboard has a Game Center ID and the player is
            // authenticated at that moment. Nothing is queued for later.
            if ( gameCenterLeaderboardID != null && GameCenterBinding.isPlayerAuthenticated() )
            {
                AddNewGameCenterSubmission( new GameCenterSubmission()
                {
                    m_LeaderboardID = leaderboardSubmissions[ i ].m_Leaderboard,
                    m_Score = leaderboardSubmissions[ i ].ScoreLong,
                    m_GamecenterLeaderboard = gameCenterLeaderboardID
                } );
            }
        }
    }

    private static void AddNewGameCenterSubmission( GameCenterSubmission submission )
    {
        gameCenterSubmissions.Add( submission );

        // Only one report is outstanding at a time. Later submissions wait in the list until a
        // success or failure callback sends the next one.
        if ( activeGameCenterSubmission == null )
        {
            SubmitGameCenterScore( submission );
        }
    }

    private static void SubmitGameCenterScore( GameCenterSubmission submission )
    {
        Debug.Log( "###### Going to submit score of [" + submission.m_Score + "] for the leaderboard [" + submission.m_GamecenterLeaderboard + "] (" + submission.m_LeaderboardID + ")." );

        // This must be set before reportScore, so that the callbacks know which submission
        // finished.
        activeGameCenterSubmission = submission;

        GameCenterBinding.reportScore( submission.m_Score, submission.m_GamecenterLeaderboard );
    }

    private static void GameCenterScoreReportSuccess( string message )
    {
        Debug.Log( "###### Just successfully submitted GameCenter score! Message = [" + message + "]." );

        // A mismatch is only logged. The active submission is still removed and the queue moves
        // on.
        if ( !message.Contains( activeGameCenterSubmission.m_GamecenterLeaderboard ) )
        {
            Debug.LogError( "Mismatch between submitted score with messsage [" + message + "] and active submission with leaderboard [" + activeGameCenterSubmission.m_GamecenterLeaderboard + "]." );
        }

        // The next submission is always taken from index 0 of the list, in the order submissions
        // were added.
        gameCenterSubmissions.Remove( activeGameCenterSubmission );

        if ( gameCenterSubmissions.Count > 0 )
        {
            SubmitGameCenterScore( gameCenterSubmissions[ 0 ] );
        }
    }

    private static void GameCenterScoreReportFailed( string message )
    {
        Debug.Log( "###### Just failed to submitted gamecenter score! Message = [" + message + "]." );

        if ( !message.Contains( activeGameCenterSubmission.m_GamecenterLeaderboard ) )
        {
            Debug.LogError( "Mismatch between submitted score with messsage [" + message + "] and active submission with leaderboard [" + activeGameCenterSubmission.m_GamecenterLeaderboard + "]." );
        }

        // A failed report is removed without retry, so that score is not sent to Game Center
        // again.
        gameCenterSubmissions.Remove( activeGameCenterSubmission );

        if ( gameCenterSubmissions.Count > 0 )
        {
            SubmitGameCenterScore( gameCenterSubmissions[ 0 ] );
        }
    }

    #endregion

    #endregion

    #endregion
}
