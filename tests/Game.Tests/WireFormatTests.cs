using Xunit;

// The RC4 stream cipher is the game server's wire format: a message that one cipher encrypts
// must come back whole from a fresh cipher made with the same key, as the server reads it.
public class WireFormatTests
{
	[Fact]
	public void MessageEncryptedByTheClientDecryptsWithAFreshCipherOfTheSameKey()
	{
		const string message = "UserLogin|player one|3";
		byte[] sent = new RC2EncryptDecrypt("secret").encrypt(message);

		Assert.NotEqual(new RC2EncryptDecrypt("secret").convertToBytes(message), sent);
		Assert.Equal(message, new RC2EncryptDecrypt("secret").decryptToString(sent));
		Assert.NotEqual(message, new RC2EncryptDecrypt("other").decryptToString(sent));
	}
}
