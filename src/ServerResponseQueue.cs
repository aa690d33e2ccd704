/*
 * Collects server replies into two shared static lists, one for successes and one for errors; the
 * overloads that take raw fields build a ServerResponse and pass it to the matching adder.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ServerResponseQueue
{
    public static List<ServerResponse> m_ServerResponses = new List<ServerResponse>();
    public static List<ServerResponse> m_ServerResponseErrors = new List<ServerResponse>();

    public static void AddNewServerResponse(ServerStateObject serverStateObject, string response)
    {
        AddNewServerResponse(new ServerResponse(serverStateObject, response));
    }

    public static void AddNewServerResponse(ServerResponse serverResponse)
    {
        // Locking on the list object lets replies be added from other threads, but any code that
        // reads or clears these lists must lock the same object for this to hold.
        lock(m_ServerResponses)
        {
            m_ServerResponses.Add(serverResponse);
        }
    }

    public static void AddNewServerResponseError(ServerStateObject serverStateObject, string response, string errorMessage)
    {
        AddNewServerResponseError(new ServerResponse(serverStateObject, response, errorMessage));
    }

    public static void AddNewServerResponseError(ServerResponse serverResponse)
    {
        lock(m_ServerResponseErrors)
        {
            m_ServerResponseErrors.Add(serverResponse);
        }
    }
}
