/*
 * Decrypts Base64 AES-CBC text back to a UTF-8 string. The key and IV are the UTF-8 bytes of the
 * given strings, so they must come to 16, 24 or 32 bytes and 16 bytes, or CreateDecryptor throws.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MyHelper.domain
{
    public class MyAES
    {
        //Base64 密文，AES-CBC，PKCS7 填充，密钥、向量和明文都是 UTF-8
        public static string Decrypt(string data, string key, string iv)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                byte[] cipher = Convert.FromBase64String(data);
                using (ICryptoTransform decryptor = aes.CreateDecryptor(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv)))
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
        }
    }
}
