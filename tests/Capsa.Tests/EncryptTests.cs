/*
 * Checks that the AES helpers change a request body and decrypt it back unchanged.
 */
using Xunit;

public class EncryptTests
{
    [Fact]
    public void WebDataRoundTrips()
    {
        string data = "{\"Action\":\"GetVersion\"}";
        string sent = Encrypt.EncryptAES(data);
        Assert.NotEqual(data, sent);
        Assert.Equal(data, Encrypt.DecryptAES(sent));
    }
}
