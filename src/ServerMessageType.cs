/// <summary>
/// The kind of request a ServerStateObject carries, so a reply can be handed to the right parser.
/// It never goes on the wire: the request string carries its own command code (noted on each
/// value), and the type only stays with the request on the client.
/// </summary>
public enum ServerMessageType
{
	UserLogin = 0,				// U3
	UserCreate,					// U1
	UserUpdate,					// U3
	LeaderboardSet,				// L1
	LeaderboardGet,				// L2
	LeaderboardGetWithTeams,	// L6
	LeaderboardAggregateGet,	// L5
	TeamCreate,					// T1
	TeamJoin,					// T2
	TeamList,					// T3
	TeamLeave,					// T4
	ApplicationMessages,		// M1
	EventTracking				// E1
}
