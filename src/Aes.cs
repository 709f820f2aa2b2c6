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
        var salt = new byte[SaltSize];
        using (var random = RandomNumberGenerator.Create())
        {
            random.GetBytes(salt);
        }
        using (var aes = CreateCipher(password, salt))
        using (var output = new MemoryStream())
        {
            output.Write(salt, 0, salt.Length);
            output.Write(aes.IV, 0, aes.IV.Length);
            var data = Encoding.UTF8.GetBytes(plain);
            byte[] cipher;
            using (var encryptor = aes.CreateEncryptor())
            {
                cipher = encryptor.TransformFinalBlock(data, 0, data.Length);
            }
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
        var salt = new byte[SaltSize];
        Array.Copy(data, 0, salt, 0, SaltSize);
        using (var aes = CreateCipher(password, salt))
        {
            var iv = new byte[aes.BlockSize / 8];
            Array.Copy(data, SaltSize, iv, 0, iv.Length);
            aes.IV = iv;
            using (var decryptor = aes.CreateDecryptor())
            {
                var offset = SaltSize + iv.Length;
                var plain = decryptor.TransformFinalBlock(data, offset, data.Length - offset);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }

    private static System.Security.Cryptography.Aes CreateCipher(string password, byte[] salt)
    {
        var aes = System.Security.Cryptography.Aes.Create();
        using (var derive = new Rfc2898DeriveBytes(password, salt, Iterations, HashAlgorithmName.SHA256))
        {
            aes.Key = derive.GetBytes(KeySize);
        }
        return aes;
    }
}
