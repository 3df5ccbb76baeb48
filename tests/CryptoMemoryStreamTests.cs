/*
 * Round-trips 5000 random bytes through CryptoMemoryStream's password-based encryption, and checks
 * that decrypting with a different password returns false.
 */
using System;
using System.IO;
using ObreVel.Utilities;
using Xunit;

public class CryptoMemoryStreamTests
{
    [Fact]
    public void DecryptWithThePasswordGivesTheBytesBackAndAWrongOneDoesNot()
    {
        var data = new byte[5000];
        // The fixed seed makes the data the same on every run.
        new Random(1).NextBytes(data);
        var encrypted = new MemoryStream();
        var decrypted = new MemoryStream();

        Assert.True(CryptoMemoryStream.EncryptStream(new MemoryStream(data), encrypted, "skin-password"));
        Assert.NotEqual(data, encrypted.ToArray());
        encrypted.Position = 0;
        Assert.True(CryptoMemoryStream.DecryptStream(encrypted, decrypted, "skin-password"));
        Assert.Equal(data, decrypted.ToArray());

        encrypted.Position = 0;
        Assert.False(CryptoMemoryStream.DecryptStream(encrypted, decrypted, "wrong-password"));
        Assert.NotEqual(data, decrypted.ToArray());
    }
}
