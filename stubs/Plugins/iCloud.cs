// Stand-in for the Prime31 iOS iCloud plug-in (iCloudBinding key-value store, iCloudManager
// events). iCloud is not available here: writes are dropped and reads find nothing.
using System;
using System.Collections;

public class iCloudManager
{
	public static event Action<ArrayList> keyValueStoreDidChangeEvent;
}

public class iCloudBinding
{
	public static bool isiCloudAvailable()
	{
		return false;
	}

	public static bool hasKey(string key)
	{
		return false;
	}

	public static string stringForKey(string key)
	{
		return null;
	}

	public static int intForKey(string key)
	{
		return 0;
	}

	public static void setString(string value, string key)
	{
	}

	public static void setInt(int value, string key)
	{
	}

	public static void removeObjectForKey(string key)
	{
	}
}
