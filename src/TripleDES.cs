using System;
using System.Security.Cryptography;
using System.Text;

namespace EBTAX
{
    /// <summary>
    /// 3DES helper for the tax host messages. Keys, ciphertext and decrypted data travel as hex
    /// strings; the cipher is 3DES in CBC mode with a zero IV and PKCS7 padding, so decrypting
    /// what was encrypted gives back exactly the input, whatever its length.
    /// </summary>
    public class TripleDES
    {
        /// <summary>
        /// The key the client and the tax host share; KEY and NKEY are encrypted with it.
        /// </summary>
        public static string CreateCDkey()
        {
            return "3A7C1F5E9B2D46880E6A4C13F57D29B1C4E0A86F1D3B5972";
        }

        /// <summary>
        /// A fresh random session key (24 bytes, as 48 hex characters).
        /// </summary>
        public static string GenerateKey()
        {
            using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
            {
                des.GenerateKey();
                return ToHexString(des.Key);
            }
        }

        public static string Encrypt3DES(byte[] data, string key)
        {
            return ToHexString(Transform(true, data, key));
        }

        /// <summary>
        /// Decrypts hex ciphertext and returns the plaintext as hex.
        /// </summary>
        public static string Decrypt3DES2HexString(string data, string key)
        {
            return ToHexString(Transform(false, FromHexString(data), key));
        }

        /// <summary>
        /// Decrypts hex ciphertext into the hex text that TVApiSpec keeps as RepDataStr: its
        /// first 4 characters are the data length, the rest the data.
        /// </summary>
        public static string Decrypt3DES2String(string data, string key)
        {
            return Decrypt3DES2HexString(data, key);
        }

        public static byte[] FromHexString(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        private static string ToHexString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.AppendFormat("{0:X2}", b);
            }
            return sb.ToString();
        }

        private static byte[] Transform(bool encrypt, byte[] data, string key)
        {
            using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
            {
                des.Key = FromHexString(key);
                des.IV = new byte[8];
                des.Mode = CipherMode.CBC;
                des.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform transform = encrypt ? des.CreateEncryptor() : des.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }
    }
}
