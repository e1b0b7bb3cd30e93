using System.Security.Cryptography;
using System.Text;

/// <summary>
/// PIN hashing. A PIN is stored only as its SHA-1 hash, 40 lower-case hex characters.
/// </summary>
public static class EncryptionUtility
{
    public static string ToSHA1(string value)
    {
        using (SHA1 sha1 = SHA1.Create())
        {
            byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(value ?? string.Empty));
            StringBuilder hex = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }

    /// <summary>
    /// True when the plain PIN hashes to the stored hash; the case of the stored hex is ignored.
    /// </summary>
    public static bool ValidatePin(string plainPin, string sha1Hex)
    {
        return sha1Hex != null && string.Equals(ToSHA1(plainPin), sha1Hex, System.StringComparison.OrdinalIgnoreCase);
    }
}
