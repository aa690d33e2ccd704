/* * RC4-style stream cipher for encrypting decrypting strings.
* 
* <param name="key">Key to use to crypt/uncrypt data</param>
* <param name="text">Raw text</param>
* <param name="state">Char array of size 256</param>
* <param name="_keyX">"X" counter value</param>
* <param name="_keyY">"Y" counter value</param>
*/

using System;

public class RC2EncryptDecrypt
{
    int _keyX;
    int _keyY;
    char[] _state = new char[256];
    string _key;

    // US ASCII encoding (7 bit) converter - best suited for English text
    System.Text.ASCIIEncoding textConverter = new System.Text.ASCIIEncoding();

    //Create the a crypt key and put in "state"
    public RC2EncryptDecrypt(string key)
    {
        _key = key;
        makeKey(key);
    }

    //Performs the simple crypt between "state" and based on "text". 
    //Each call starts the keystream again from the key, so one instance decrypts what it encrypted.
    byte[] crypt(byte[] text)
    {
        makeKey(_key);
        int x = _keyX;
        int y = _keyY;
        byte[] CrypterBuffer = new byte[text.Length];
        Array.Copy(text, 0, CrypterBuffer, 0, CrypterBuffer.Length);

        for (int i = 0; i < text.Length; i++)
        {
            x = ((x + 1) % 256);
            y = (_state[x] + y) % 256;
            swapStateValues(x, y);

            int xorIdx = (_state[x] + _state[y]) % 256;
            CrypterBuffer[i] = (byte)(CrypterBuffer[i] ^ _state[xorIdx]);
        }

        _keyX = x;
        _keyY = y;

        return CrypterBuffer;
    }

    //Simple conversions using System.Text.Encoding's defaults
    public string convertToString(byte[] bytes)
    {
        return textConverter.GetString(bytes);
    }
    public byte[] convertToBytes(string s)
    {
        return textConverter.GetBytes(s);
    }

    /// <summary>
    /// Decrypt method
    /// </summary>
    public string decryptToString(byte[] ciphertext)
    {
        return convertToString(decrypt(ciphertext));
    }
    public string decryptToString(string ciphertext)
    {
        return convertToString(decrypt(convertToBytes(ciphertext)));
    }
    public byte[] decrypt(string ciphertext)
    {
        return decrypt(convertToBytes(ciphertext));
    }
    public byte[] decrypt(byte[] ciphertext)
    {
        byte[] result = new byte[0];
        if ((ciphertext != null) && (ciphertext.Length > 0))
        {
            result = crypt(ciphertext);
        }
        return result;
    }

    /// <summary>
    /// /// Encrypt method
    /// </summary>
    public string encryptToString(byte[] plaintext)
    {
        return convertToString(encrypt(plaintext));
    }
    public string encryptToString(string plaintext)
    {
        return convertToString(encrypt(convertToBytes(plaintext)));
    }
    public byte[] encrypt(string plaintext)
    {
        return encrypt(convertToBytes(plaintext));
    }
    public byte[] encrypt(byte[] plaintext)
    {
        byte[] result = new byte[0];
        if ((plaintext != null) && (plaintext.Length > 0))
        {
            result = crypt(plaintext);
        }
        return result;
    }

    /// <summary>
    /// /// Sets key stream
    /// </summary>
    void makeKey(string key)
    {
        // Key reset
        int keyIndex = 0;
        int x = 0;
        int y = 0;
        int index1 = 0;
        _keyX = 0;
        _keyY = 0;

        // Convert string to char array
        int length = key.Length;
        char[] keyArray = key.ToCharArray();

        for (index1 = 0; index1 < _state.Length; index1++)
        {
            _state[index1] = (char)index1;
        }

        for (index1 = 0; index1 < _state.Length; index1++)
        {
            // The y index is used to cycle through the key one char at a time
            y = (keyArray[keyIndex] + _state[index1] + y) % 256;
            // Swap
            swapStateValues(index1, y);
            // If the keyIndex is the same as the array, reset to zero,
            // otherwise add one to it
            keyIndex = (keyIndex + 1) % length;
        }
    }

    // This is a utility method to switch the values of two chars in our array
    private void swapStateValues(int index1, int index2)
    {
        char swap = _state[index1];
        _state[index1] = _state[index2];
        _state[index2] = swap;
    }
}
