/*
 * Holds the fixed catalogue of downloadable asset bundles in one static array, next to
 * cache-version and Android extension-file constants. Each entry is a jalvibexAssetBundle whose
 * IsNeededForScene checks a scene name against its own list, so a scene's bundles can be found by
 * scanning this array.
 */
#region Usings
using UnityEngine;
#endregion

public class jalvibexAssetBundleInfo
{
	public const int ASSET_BUNDLE_CACHE_VERSION = 1;
	public const bool ANDROID_REQUIRES_MAIN_EXTENSION_FILE = true;
	public const bool ANDROID_REQUIRES_PATCH_EXTENSION_FILE = false;
    
	/// <summary>
	/// Each ID equals the entry's position, 0 to 6, and IDs must stay unique. All seven entries are
	/// flagged as in the Android main file and none as in the patch file. Entry 6 alone is the
	/// resources bundle, and both it and entry 0 list Menu_Main, so that scene needs two bundles.
	/// </summary>
	public static jalvibexAssetBundle[] ASSET_BUNDLES = new jalvibexAssetBundle[] 
		{
			//Menus
			new jalvibexAssetBundle( 0, "010_MainMenu", "http://www.studio.example/files/", true, false, false, new string[] { "Menu_Main" } ),

			//Levels
			new jalvibexAssetBundle( 1, "020_Master1_THD", "http://www.studio.example/files/", true, false, false, new string[] { "scGameLevel_Master_THD" } ),
			new jalvibexAssetBundle( 2, "030_Master2_THD", "http://www.studio.example/files/", true, false, false, new string[] { "scGameLevel2_Master_THD" } ),
			new jalvibexAssetBundle( 3, "040_Master3_THD", "http://www.studio.example/files/", true, false, false, new string[] { "scGameLevel3_Master_THD" } ),
			new jalvibexAssetBundle( 4, "050_Master4_THD", "http://www.studio.example/files/", true, false, false, new string[] { "scGameLevel4_Master_THD" } ),

			new jalvibexAssetBundle( 5, "060_Datalog", "http://www.studio.example/files/", true, false, false, new string[] { "Menu_Datalog" } ),
			new jalvibexAssetBundle( 6, "070_Resources", "http://www.studio.example/files/", true, false, true, new string[] { "Menu_Main" } ),
		};
   
}
