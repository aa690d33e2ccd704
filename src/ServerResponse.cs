/*
 * Pairs a server reply string and an optional error message with the request state that produced
 * it; MessageType reads the type from that state's request data.
 */
using System;
using Object = UnityEngine.Object;

public class ServerResponse
{
    public ServerStateObject m_ServerStateObject;
    public string m_Response;
    public string m_ErrorMessage;
    /// <summary>
    /// Without an error message, m_ErrorMessage is the empty string rather than null.
    /// </summary>
    public ServerResponse(ServerStateObject serverStateObject, string response) : this(serverStateObject, response, string.Empty) {}
    public ServerResponse(ServerStateObject serverStateObject, string response, string errorMessage)
    {
        this.m_ServerStateObject = serverStateObject;
        this.m_Response = response;
        this.m_ErrorMessage = errorMessage;
    }

    public ServerMessageType MessageType
    {
        get
        {
            return this.m_ServerStateObject.m_ServerRequestData.m_MessageType;
        }
    }
}
