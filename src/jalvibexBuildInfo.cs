#region Usings
using UnityEngine;
#endregion

public enum IAPDefineType
{
    iOS,
    MacAppStore,
    AndroidGoogle,
    AndroidAmazon,
    AndroidNook,
    AndroidIncross
}

public class jalvibexBuildInfo
{
	/// <summary>
	/// Empty, so HasDebugGroup always fails and jalvibexDebug logs nothing, whatever the level, until
	/// a group is listed here.
	/// </summary>
	public static string[] DEBUG_GROUPS = { };
	/// <summary>
	/// Empty, so HasDefine returns false for every input.
	/// </summary>
	public static string[] OTHER_DEFINES = { };

	public const bool SHOW_DEBUG = true;
	public const string BUNDLE_VERSION = "1.0.6";
	/// <summary>
	/// Calls log only when their level is 10 or below; the default level of 3 passes.
	/// </summary>
	public const int DEBUG_LEVEL = 10;
	public const IAPDefineType IAP_TYPE = IAPDefineType.AndroidGoogle;

	//inputs
	public static string[] SCENES_IN_BUILD = {
		"scPreMainMenu_THD",
		"BlankScene",

		"LoadingScene01",
		"LoadingScene02",
		"LoadingScene03",
		"LoadingScene04",
		"LoadingScene05",
		"LoadingScene06"
	};
}
