using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encryption of the score upload: the AES key travels RSA-encrypted (PKCS#1 v1.5) under the
/// servers' public key, the data AES-128 encrypted under it, both as Base64.
/// </summary>
public class EncryptHelper
{
    public static string publicKey =
        "-----BEGIN PUBLIC KEY-----\n" +
        "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA0EGmybU24HCtG5cQAcUU\n" +
        "HK4HBXHAeJDNp0NRP3l0Pz1uNY35j2xOZ1Fns5Y23ZpHVV73aCj7xGeY9Myf2fjy\n" +
        "S2Jfi9Au2FdpKHSDT2MnchsewsZLQtozfc824CqDvTzajH2cS+nPdl4ls55c5iB8\n" +
        "QtK/fNpYWkh3KqdmqKbXBVEZaWnF8TIx6eJ8HjQ+zteKoL76GDtgr8IlwhHmpPUl\n" +
        "9beL1kobkatSl4wf0hzKYjB1ZMrm/hwYF5DOSE45b2RIGrY4TFuJDmXfOrli+xxT\n" +
        "QKkFqOlKUHUC1z1gY5VAlMSgB/2Cu72tVv0pAuUVLYW7ZbGrVhk/LuqSgHu1m3Hr\n" +
        "OQIDAQAB\n" +
        "-----END PUBLIC KEY-----\n";

    private const string KEY_CHARS = "abcdefghijklmnopqrstuvwxyz0123456789";

    /// <summary>
    /// A random 16-character key of lowercase letters and digits.
    /// </summary>
    public static string GenerateRandomAESKey()
    {
        byte[] bytes = RandomNumberGenerator.GetBytes(16);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < bytes.Length; i++)
        {
            sb.Append(KEY_CHARS[bytes[i] % KEY_CHARS.Length]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// publicKey is a PEM "PUBLIC KEY" block.
    /// </summary>
    public static string RSAEncrypt(string data, string publicKey)
    {
        using (RSA rsa = RSA.Create())
        {
            rsa.ImportFromPem(publicKey);
            byte[] cipher = rsa.Encrypt(Encoding.UTF8.GetBytes(data), RSAEncryptionPadding.Pkcs1);
            return Convert.ToBase64String(cipher);
        }
    }

    /// <summary>
    /// The key's UTF-8 bytes are the AES key (16, 24 or 32 bytes). An empty iv means ECB, otherwise
    /// CBC with the iv's UTF-8 bytes; PKCS#7 padding. A null encoding reads data as UTF-8.
    /// </summary>
    public static string AESEncrypt(string data, string key, string iv, Encoding encoding)
    {
        if (encoding == null)
        {
            encoding = Encoding.UTF8;
        }
        using (Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(key);
            byte[] plain = encoding.GetBytes(data);
            byte[] cipher;
            if (string.IsNullOrEmpty(iv))
            {
                cipher = aes.EncryptEcb(plain, PaddingMode.PKCS7);
            }
            else
            {
                cipher = aes.EncryptCbc(plain, Encoding.UTF8.GetBytes(iv), PaddingMode.PKCS7);
            }
            return Convert.ToBase64String(cipher);
        }
    }
}
