using System.Security.Cryptography;
using System.Text;

public class NetWorkUtil
{
    /// <summary>
    /// HMAC-SHA1 of the UTF-8 text under the key, as lowercase hex.
    /// </summary>
    public static string GetSign(string data, string key)
    {
        using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
        {
            byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
