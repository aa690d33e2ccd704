using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using UnityEngine;

/// <summary>
/// State object for a server communication
/// </summary>
public class ServerStateObject
{
    // Client socket.
    public Socket m_Socket = null;
    // Size of receive buffer.
    public const int BUFFER_SIZE = 1024;
    // Receive buffer.
    public byte[] m_Buffer = new byte[BUFFER_SIZE];
    //Used to keep all the bytes we have recieved
    public List<byte> m_AllBytesReceived = new List<byte>();
    // Received data string.
    public StringBuilder m_StringBuilder = new StringBuilder();
    //data for bytes to send in request
    public byte[] m_BytesToSend = null;
    //What this request is for
    public ServerRequestData m_ServerRequestData = new ServerRequestData();
    public SocketError m_SocketError;

    /// <summary>
    /// These forward to m_ServerRequestData, so replacing that object changes what they return.
    /// </summary>
    public string RequestString
    {
        set { m_ServerRequestData.m_RequestString = value; }
        get { return m_ServerRequestData.m_RequestString; }
    }
    public object RequestData
    {
        set { m_ServerRequestData.m_RequestData = value; }
        get { return m_ServerRequestData.m_RequestData; }
    }
    public ServerMessageType MessageType
    {
        set { m_ServerRequestData.m_MessageType = value; }
        get { return m_ServerRequestData.m_MessageType; }
    }
    //to get data over ssl
    public NetworkStream m_NetworkStream;
    public SslStream m_SSLStream;
}

public class ServerRequestData
{
    public ServerMessageType m_MessageType;
    public string m_RequestString;
    /// <summary>
    /// Untyped, so the reader must cast it to whatever its message type carries.
    /// </summary>
    public object m_RequestData;
}

//kept separate so that when we show the next 100 results we can reuse it
//useful to be able to retrieve for multiple leaderboards as well
public class LeaderboardRetrievalRequest
{
    public ServerManager.LeaderboardId[] m_Leaderboards;
    public bool m_IsRetrievingSingleUser;
    public string m_TargetUserId;
    public int m_NumResults;

    /// <summary>
    /// Defaults to "*", the same value the region-based aggregate constructor passes for segments 2
    /// and 3.
    /// </summary>
    public string m_Segment1 = "*";
    public string m_Segment2 = "*";
    public string m_Segment3 = "*";

    public List<String> m_TeamNamesToFilterBy = new List<string>();

    /// <summary>
    /// Reading or writing Region goes through m_Segment1.
    /// </summary>
    public ServerManager.RegionName Region
    {
        set { m_Segment1 = ServerManager.GetStringFromRegionName(value); }
        get { return ServerManager.GetRegionFromString(m_Segment1); }
    }
}

public class EventTrackingRequest
{
    public string m_EventID = string.Empty;
    public string m_EventDataString = string.Empty;

    // This data was the m_User_ID column in the user tracking table
    public int m_EventDataInt;   

    // Should a call be made to UserTrackingPageView
    public bool m_TrackPageView = true;

    // Should a call be made to UserTrackingTrackEvent
    public bool m_TrackEvent = true;

    /// <summary>
    /// Both tracking flags default to true, so a request from either constructor asks for a page
    /// view and an event unless one is switched off.
    /// </summary>
    public EventTrackingRequest()
    {
    }

    public EventTrackingRequest(string eventID)
    {
        m_EventID = eventID;
    }
}

public class GameCenterSubmission
{
    public ServerManager.LeaderboardId m_LeaderboardID;
    public long m_Score;
    public string m_GamecenterLeaderboard;
}
