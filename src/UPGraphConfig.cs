/*
 * Shared settings: the version string sent with every request and the salt appended to every
 * request's hash phrase.
 */
using UnityEngine;

public class UPGraphConfig {
	
	public static string version = "1.0-csharp";
	public static string HASH_SALT_PHRASE = "YOUR_HASH_SALT_PHRASE";
}
