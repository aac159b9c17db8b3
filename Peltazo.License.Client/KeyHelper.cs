using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Peltazo.License.Common
{
    /// <summary>
    /// Key agreement and encryption for the licence request and licence: ECDH P-256 keys kept by
    /// CNG, AES over the agreed key, Base64 text out and in.
    /// </summary>
    public static class KeyHelper
    {
        /// <summary>
        /// 注册信息
        /// </summary>
        public class RegisterInfo
        {
            public string MachineCode { get; set; }

            public string ProduceID { get; set; }

            public string CustomerName { get; set; }

            public string ValidDate { get; set; }
        }

        /// <summary>
        /// Opens the named, persisted key, or creates it.
        /// </summary>
        public static CngKey CreateKeys(string keyName)
        {
            if (CngKey.Exists(keyName))
                return CngKey.Open(keyName);
            return CngKey.Create(CngAlgorithm.ECDiffieHellmanP256, keyName, new CngKeyCreationParameters());
        }

        private static byte[] AgreeKey(CngKey ownKey, string otherPublicBlob)
        {
            using (var ecdh = new ECDiffieHellmanCng(ownKey))
            using (CngKey otherKey = CngKey.Import(Convert.FromBase64String(otherPublicBlob), CngKeyBlobFormat.EccPublicBlob))
            {
                return ecdh.DeriveKeyMaterial(otherKey);
            }
        }

        /// <summary>
        /// Encrypts text with the key agreed with the other side's public key; the IV leads the
        /// Base64 result.
        /// </summary>
        public static string Encrypt(string text, CngKey ownKey, string otherPublicBlob)
        {
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.Key = AgreeKey(ownKey, otherPublicBlob);
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(text);
                        cs.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Reverses Encrypt with the same pair of keys.
        /// </summary>
        public static string Decrypt(string text, CngKey ownKey, string otherPublicBlob)
        {
            byte[] data = Convert.FromBase64String(text);
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.Key = AgreeKey(ownKey, otherPublicBlob);
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
