using System.Text;

/// <summary>
/// MD5 digests of text, as the sign of web requests.
/// </summary>
public static class MD5
{
    /// <summary>
    /// The MD5 of the UTF-8 bytes of input, in lowercase hex.
    /// </summary>
    public static string Sum(string input)
    {
        return System.Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input)));
    }
}
