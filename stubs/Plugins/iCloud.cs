// Stand-in for the Prime31 iOS iCloud plug-in (iCloudBinding key-value store, iCloudManager
// events). iCloud is not available unless a test makes it so; then it is a real in-memory
// key-value store. While unavailable, writes are dropped and reads find nothing.
using System;
using System.Collections;
using System.Collections.Generic;

public class iCloudManager
{
	public static event Action<ArrayList> keyValueStoreDidChangeEvent;

	internal static void RaiseChanged(ArrayList keys)
	{
		if (keyValueStoreDidChangeEvent != null) keyValueStoreDidChangeEvent(keys);
	}
}

public class iCloudBinding
{
	private static bool s_Available;
	private static readonly Dictionary<string, object> s_Store = new Dictionary<string, object>();

	/// <summary>Stand-in for tests: makes iCloud available or not (the store keeps its values).</summary>
	public static void StandInSetAvailable(bool available)
	{
		s_Available = available;
	}

	/// <summary>Stand-in for tests: a change arriving from another device (raises keyValueStoreDidChangeEvent).</summary>
	public static void StandInExternalChange(string key, object value)
	{
		s_Store[key] = value;
		iCloudManager.RaiseChanged(new ArrayList { key });
	}

	public static bool isiCloudAvailable()
	{
		return s_Available;
	}

	public static bool hasKey(string key)
	{
		return s_Available && s_Store.ContainsKey(key);
	}

	public static string stringForKey(string key)
	{
		object value;
		if (s_Available && s_Store.TryGetValue(key, out value) && value != null)
		{
			return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}
		return null;
	}

	public static int intForKey(string key)
	{
		object value;
		if (s_Available && s_Store.TryGetValue(key, out value) && value != null)
		{
			try
			{
				return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
			}
		}
		return 0;
	}

	public static void setString(string value, string key)
	{
		if (s_Available)
		{
			s_Store[key] = value;
		}
	}

	public static void setInt(int value, string key)
	{
		if (s_Available)
		{
			s_Store[key] = value;
		}
	}

	public static void removeObjectForKey(string key)
	{
		if (s_Available)
		{
			s_Store.Remove(key);
		}
	}
}
