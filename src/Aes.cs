using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts a string with AES under a key derived from a password. The output is Base64 of the
/// salt, the IV and the cipher text.
/// </summary>
public static class Aes
{
    private const int SaltSize = 16;
    private const int KeySize = 32;
    private const int Iterations = 10000;

    public static string Encrypt(string plain, string password)
    {
        var salt = RandomNumberGenerator.GetBytes(SaltSize);
        using (var aes = CreateCipher(password, salt))
        using (var output = new MemoryStream())
        {
            output.Write(salt, 0, salt.Length);
            output.Write(aes.IV, 0, aes.IV.Length);
            var data = Encoding.UTF8.GetBytes(plain);
            var cipher = aes.EncryptCbc(data, aes.IV);
            output.Write(cipher, 0, cipher.Length);
            return Convert.ToBase64String(output.ToArray());
        }
    }

    /// <summary>
    /// A password other than the one the text was encrypted with does not give the text back: most
    /// often it throws a CryptographicException.
    /// </summary>
    public static string Decrypt(string cipher, string password)
    {
        var data = Convert.FromBase64String(cipher);
        var salt = data.AsSpan(0, SaltSize).ToArray();
        using (var aes = CreateCipher(password, salt))
        {
            var iv = data.AsSpan(SaltSize, aes.BlockSize / 8).ToArray();
            var plain = aes.DecryptCbc(data.AsSpan(SaltSize + iv.Length), iv);
            return Encoding.UTF8.GetString(plain);
        }
    }

    private static System.Security.Cryptography.Aes CreateCipher(string password, byte[] salt)
    {
        var aes = System.Security.Cryptography.Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, KeySize);
        return aes;
    }
}
