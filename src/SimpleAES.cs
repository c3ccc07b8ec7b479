using System.Security.Cryptography;

/// <summary>
/// The encoding of PlayerPrefsMock's saved file: AES (CBC, PKCS7 padding) with a key and IV fixed
/// in this class, so a file written by one run is read back by the next.
/// </summary>
public class SimpleAES
{
    private static readonly byte[] Key =
    {
        23, 145, 7, 88, 201, 54, 176, 12, 99, 230, 41, 158, 3, 217, 66, 134,
        190, 29, 75, 248, 110, 5, 163, 92, 37, 222, 141, 58, 19, 204, 83, 171
    };

    private static readonly byte[] Vector =
    {
        146, 64, 191, 31, 212, 8, 120, 77, 253, 42, 169, 95, 16, 237, 130, 51
    };

    public byte[] Encrypt(byte[] data)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            return aes.EncryptCbc(data, Vector);
        }
    }

    public byte[] Decrypt(byte[] data)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            return aes.DecryptCbc(data, Vector);
        }
    }
}
