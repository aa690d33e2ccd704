/*
 * Wraps PlayerPrefs. Each key is stored under the Base64 of its MD5 hash. Each value is prefixed
 * with ENCRYPTION_PREFIX, encrypted with TripleDES in ECB mode using the MD5 hash of
 * ENCRYPTION_KEY, and saved as Base64 text. Ints and floats travel as their ToString text and are
 * parsed back on read. A read whose decryption fails or whose prefix is missing logs a message and
 * gives an empty string, which the int and float getters turn into 0. A missing hashed key can
 * optionally fall back to a plain PlayerPrefs read of the original key.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class SecurePlayerPrefs
{	
	// ****************************************************
	// String Encryption
	// **************************************************** 
	
	private static byte[] HashStringToByte( string stringToHash )
	{
		// MD5 yields 16 bytes for any input, a length TripleDES accepts as a key.
		MD5CryptoServiceProvider mdProvider = new MD5CryptoServiceProvider();
        byte[] hash = mdProvider.ComputeHash( ASCIIEncoding.ASCII.GetBytes( stringToHash ) );
		return hash;
	}
	
	private static string HashString( string stringToHash )
	{
        byte[] hash = HashStringToByte( stringToHash );
        // 16 bytes become 24 Base64 characters ending in "==", so every stored key has that
        // length.
        return Convert.ToBase64String( hash );
	}
	
    private static string Encrypt( string stringToEncrypt )
    {
        try
        {
            TripleDESCryptoServiceProvider tdesProvider = new TripleDESCryptoServiceProvider();
            tdesProvider.Key = HashStringToByte( ENCRYPTION_KEY );;
            // ECB uses no IV, so Decrypt can rebuild the identical cipher from the key alone, and
            // the same input always produces the same stored text. With the default PKCS7 padding,
            // the 13-character prefix plus "5" is 14 bytes, padded to 16, and stored as 24 Base64
            // characters.
            tdesProvider.Mode = CipherMode.ECB;
            byte[] plainBytes = ASCIIEncoding.ASCII.GetBytes( stringToEncrypt );
            return Convert.ToBase64String( tdesProvider.CreateEncryptor().TransformFinalBlock( plainBytes, 0, plainBytes.Length ) );
        }
        catch( Exception ex )
        {
			// Returns string.Empty instead of throwing, so a setter then stores an empty string.
			Debug.LogWarning( "Error encrypting string [" + stringToEncrypt + "]. Error:\n" + ex.ToString() );
			return string.Empty;
        }
    }
    
    private static string Decrypt( string stringToDecrypt )
    {
        try
        {
            TripleDESCryptoServiceProvider tdesProvider = new TripleDESCryptoServiceProvider();
            tdesProvider.Key = HashStringToByte( ENCRYPTION_KEY );;
            tdesProvider.Mode = CipherMode.ECB;
            // Stored text that is not valid Base64 throws here and is handled by the catch below.
            byte[] cipherBytes = Convert.FromBase64String( stringToDecrypt );
            return ASCIIEncoding.ASCII.GetString( tdesProvider.CreateDecryptor().TransformFinalBlock( cipherBytes, 0, cipherBytes.Length ) );
        }
        catch( Exception ex )
        {
			Debug.LogWarning( "Error decrypting string [" + stringToDecrypt + "]. Error:\n" + ex.ToString() );
			// The empty result then also fails the prefix check in DecryptPlayerPrefsValue, which
			// logs an error as well.
			return string.Empty;
        }
    }
	
	// ****************************************************
	// PlayerPrefs Encryption
	// ****************************************************
	private const string ENCRYPTION_KEY = "ENCRYPTION_KEY_PLACEHOLDER";
	/// <summary>
	/// Prepended before encryption; finding it after decryption shows the text decrypted as
	/// expected. Changing this or ENCRYPTION_KEY makes every existing stored value read back as
	/// empty.
	/// </summary>
	private const string ENCRYPTION_PREFIX = "jalvibex54321";
	
	private static string EncryptPlayerPrefsValue( string playerPrefsValue )
	{
		// A null value concatenates as empty text, so SetString(key, null) later reads back as "".
		string playerPrefsValueWithPrefix = ENCRYPTION_PREFIX + playerPrefsValue;
		return Encrypt( playerPrefsValueWithPrefix );
	}
	
	private static string EncryptPlayerPrefsValueInt( int playerPrefsValue )
	{
		// This ToString and the TryParse used on read both follow the current culture's number
		// format.
		return EncryptPlayerPrefsValue( playerPrefsValue.ToString() );
	}
	
	private static string EncryptPlayerPrefsValueFloat( float playerPrefsValue )
	{
		return EncryptPlayerPrefsValue( playerPrefsValue.ToString() );
	}
	
	private static string DecryptPlayerPrefsValue( string encryptedPlayerPrefsValue )
	{
		string decryptedPlayerPrefsValueWithPrefix = Decrypt( encryptedPlayerPrefsValue );
		
		// An empty Decrypt result fails this check too.
		if( decryptedPlayerPrefsValueWithPrefix.StartsWith( ENCRYPTION_PREFIX ) )
		{
			// For example, the decrypted prefix followed by "42" returns "42".
			return decryptedPlayerPrefsValueWithPrefix.Substring( ENCRYPTION_PREFIX.Length );
		}
		
		Debug.LogError( "SecurePlayerPrefs value does not start with the correct prefix! Was probably modified externally! Stored value = [" + encryptedPlayerPrefsValue + "], decrypted value = [" + decryptedPlayerPrefsValueWithPrefix + "]." );
		
		return string.Empty;
	}
	
	private static int DecryptPlayerPrefsValueInt( string encryptedPlayerPrefsValue )
	{
		string stringValue = DecryptPlayerPrefsValue( encryptedPlayerPrefsValue );
		int intValue = 0;
		// TryParse leaves 0 on failure, so a corrupt stored entry returns 0 rather than the
		// caller's defaultValue.
		int.TryParse( stringValue, out intValue );
		return intValue;
	}
	
	private static float DecryptPlayerPrefsValueFloat( string encryptedPlayerPrefsValue )
	{
		string stringValue = DecryptPlayerPrefsValue( encryptedPlayerPrefsValue );
		float floatValue = 0f;
		float.TryParse( stringValue, out floatValue );
		return floatValue;
	}
	
	// ****************************************************
	// PlayerPrefs Setters
	// ****************************************************
	
	public static void SetInt( string key, int value )
	{
		string hashedKey = HashString( key );
		string encryptedPlayerPrefsValue = EncryptPlayerPrefsValueInt( value );
		// Every type is written with SetString, so the stored entry is a string whichever setter
		// wrote it.
		PlayerPrefs.SetString( hashedKey, encryptedPlayerPrefsValue );
	}
	
	public static void SetFloat( string key, float value )
	{
		string hashedKey = HashString( key );
		string encryptedPlayerPrefsValue = EncryptPlayerPrefsValueFloat( value );
		PlayerPrefs.SetString( hashedKey, encryptedPlayerPrefsValue );
	}
	
	public static void SetString( string key, string value )
	{
		string hashedKey = HashString( key );
		string encryptedPlayerPrefsValue = EncryptPlayerPrefsValue( value );
		PlayerPrefs.SetString( hashedKey, encryptedPlayerPrefsValue );
	}
	
	// ****************************************************
	// PlayerPrefs Getters
	// ****************************************************
	
	public static int GetInt( string key, int defaultValue = 0, bool defaultToPlayerPrefs = false )
	{
		string hashedKey = HashString( key );
		// Presence is checked on the hashed key only; once it exists, its decrypted value is
		// returned even when corrupt.
		if( PlayerPrefs.HasKey( hashedKey ) )
		{
			string encryptedPlayerPrefsValue = PlayerPrefs.GetString( hashedKey );
			int intValue = DecryptPlayerPrefsValueInt( encryptedPlayerPrefsValue );
			return intValue;
		}
		else if( defaultToPlayerPrefs )
		{
			// Reads the unhashed key directly from PlayerPrefs for values saved without this
			// class; nothing is migrated or written back.
			return PlayerPrefs.GetInt( key, defaultValue );
		}
		else
		{
			return defaultValue;
		}
	}
	
	public static float GetFloat( string key, float defaultValue = 0f, bool defaultToPlayerPrefs = false )
	{
		string hashedKey = HashString( key );
		if( PlayerPrefs.HasKey( hashedKey ) )
		{
			string encryptedPlayerPrefsValue = PlayerPrefs.GetString( hashedKey );
			// Same flow as GetInt; a stored value that fails to parse yields 0f.
			float floatValue = DecryptPlayerPrefsValueFloat( encryptedPlayerPrefsValue );
			return floatValue;
		}
		else if( defaultToPlayerPrefs )
		{
			return PlayerPrefs.GetFloat( key, defaultValue );
		}
		else
		{
			return defaultValue;
		}
	}
	
	public static string GetString( string key, string defaultValue = "", bool defaultToPlayerPrefs = false )
	{
		string hashedKey = HashString( key );
		if( PlayerPrefs.HasKey( hashedKey ) )
		{
			string encryptedPlayerPrefsValue = PlayerPrefs.GetString( hashedKey );
			// Yields "" when decryption or the prefix check fails.
			string stringValue = DecryptPlayerPrefsValue( encryptedPlayerPrefsValue );
			return stringValue;
		}
		else if( defaultToPlayerPrefs )
		{
			// Plain PlayerPrefs fallback under the original, unhashed key.
			return PlayerPrefs.GetString( key, defaultValue );
		}
		else
		{
			return defaultValue;
		}
	}
	
	// ****************************************************
	// Misc PlayerPrefs base function wrappers
	// ****************************************************
	
	public static bool HasKey( string key )
	{
		string hashedKey = HashString( key );
		// Checks only the hashed form, so an entry saved under the plain key reports false even
		// though the getters can read it with defaultToPlayerPrefs.
		return PlayerPrefs.HasKey( hashedKey );
	}
	
	public static void DeleteKey( string key )
	{
		string hashedKey = HashString( key );
		// Removes only the hashed entry; a plain PlayerPrefs entry under the original key remains.
		PlayerPrefs.DeleteKey( hashedKey );
	}
	
	public static void DeleteAll()
	{
		// Clears all PlayerPrefs entries, including ones not written through this class.
		PlayerPrefs.DeleteAll();
	}
	
	public static void Save()
	{
		// Writes pending PlayerPrefs changes to storage.
		PlayerPrefs.Save();
	}
}
