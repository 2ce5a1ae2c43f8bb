/*
 * Checks a Cryptor round trip: Encode's bytes, passed to Decode as Base64 under the same key, give
 * the text back while differing from it.
 */
using System;
using System.Text;
using Xunit;

public class CryptorTests
{
    [Fact]
    public void EncodeThenDecodeWithTheSameKeyGivesBackTheText()
    {
        byte[] sealedBytes = Cryptor.Encode("user:1234", "secret");
        byte[] opened = Cryptor.Decode(Convert.ToBase64String(sealedBytes), "secret");
        Assert.Equal("user:1234", Encoding.UTF8.GetString(opened));
        Assert.NotEqual("user:1234", Encoding.UTF8.GetString(sealedBytes));
    }
}
