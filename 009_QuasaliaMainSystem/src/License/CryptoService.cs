/*
 * Wraps a stream in hybrid encryption. Each encrypted stream gets a fresh AES key and IV, which
 * are RSA-encrypted with the constructor's key and written as a header before the AES body.
 * GetCryptoStream writes the header and GetDeCryptoStream reads it in the same order: one mode
 * byte, one length byte, then the RSA block. Inside that block the AES key and IV each sit behind
 * their own length byte. A static instance set by Init serves the internal SGet methods until
 * Reset clears it.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using Forks.Utils;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.License;

namespace Quasalia.MainSystem.License
{
    /// <summary>
    /// 加密和解密服务
    /// </summary>
    public class CryptoService
    {
        static private Logger mLog = new Logger("CryptoService");

        /// <summary>
        /// RSA parameters are parsed once in the constructor. Every CreateRSA call imports them
        /// into a new provider, and decryption needs the private parts.
        /// </summary>
        private readonly RSAParameters mKey;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public CryptoService(byte[] key)
        {
            mKey = LoadKey(key);
        }

        /// <summary>
        /// Reads the key bytes through a memory stream with SecurityUtil.LoadPrivateRSAKey.
        /// </summary>
        private static RSAParameters LoadKey(byte[] key)
        {
            using (Stream stream = new MemoryStream(key))
            {
                return SecurityUtil.LoadPrivateRSAKey(stream);
            }
        }

        /// <summary>
        /// 获取加密流
        /// </summary>
        /// <param name="inner"></param>
        /// <returns></returns>
        public Stream GetCryptoStream(Stream inner)
        {
            RSACryptoServiceProvider rsa = CreateRSA();

            // 写入算法类型
            inner.WriteByte((byte)BrEncryptMode.RSAPlusAES);

            // 算法密钥
            var aes = CreateNewAES();
            // The two extra bytes hold the length prefixes. A 256-bit key is 32 bytes and the IV
            // of the default 128-bit block is 16 bytes, so the buffer is 32+16+2 = 50 bytes, laid
            // out [32][key][16][IV].
            byte[] key = new byte[aes.Key.Length + aes.IV.Length + 2];
            int offset = 0;
            WriteKey(key, aes.Key, ref offset);
            WriteKey(key, aes.IV, ref offset);

            // False selects PKCS#1 v1.5 padding instead of OAEP. The result is as long as the RSA
            // modulus, for example 128 bytes for a 1024-bit key. It must fit the single length
            // byte checked below, which is also the limit ReadByteArray accepts.
            key = rsa.Encrypt(key, false);
            PCheck.Assert(key.Length < 255);
            inner.WriteByte((byte)key.Length);
            inner.Write(key, 0, key.Length);

            ICryptoTransform transform = aes.CreateEncryptor();
            // Data written to the returned stream goes AES-encrypted into inner. The last padded
            // block is written only when the CryptoStream gets FlushFinalBlock or is disposed.
            return new CryptoStream(inner, transform, CryptoStreamMode.Write);
        }

        /// <summary>
        /// 获取解密流
        /// </summary>
        /// <param name="inner"></param>
        /// <returns></returns>
        public Stream GetDeCryptoStream(Stream inner)
        {
            // 读取算法类型
            var method = (BrEncryptMode)inner.ReadByte();
            if (method != BrEncryptMode.RSAPlusAES)
                throw new WpfException("Internal error: 4C80D2F6-C9F2-4639-B476-96B17551E389");

            // 读取密钥
            byte[] key = ReadByteArray(inner);

            // 使用 RSA 解密 AES 密钥
            key = CreateRSA().Decrypt(key, false);

            // 用 AES 解密后面的内容
            byte[] aesKey, aesIV;
            // The decrypted block is parsed with the same length-prefix reader, so the key and IV
            // come back in the order WriteKey stored them.
            using (Stream buridenStream = new MemoryStream(key))
            {
                aesKey = ReadByteArray(buridenStream);
                aesIV = ReadByteArray(buridenStream);
            }

            // Uses a new Rijndael with default mode and block size, the same defaults CreateNewAES
            // leaves in place, so the decryptor matches the encryptor.
            RijndaelManaged aes = new RijndaelManaged();
            var transform = aes.CreateDecryptor(aesKey, aesIV);

            return new CryptoStream(inner, transform, CryptoStreamMode.Read);
        }

        private static byte[] ReadByteArray(Stream stream)
        {
            // Reads one length byte, then that many bytes. A value of -1 means the stream ended,
            // and values of 255 or more are refused, matching the writers' asserts. The whole
            // array must arrive in a single Read call; a shorter read throws.
            int len = stream.ReadByte();
            if (len == -1 || len >= 255)
                throw new WpfException("Internal error: 15CB7050-DB6F-4e68-A283-354C2D1B36F5");

            byte bLen = (byte)len;
            byte[] r = new byte[bLen];
            if (stream.Read(r, 0, r.Length) != bLen)
                throw new WpfException("Internal error: AEB4B2E9-A248-463a-A651-4EA76138F04C");
            return r;
        }

        private RSACryptoServiceProvider CreateRSA()
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(mKey);
            return rsa;
        }

        /// <summary>
        /// Stores key as a length byte plus its bytes at idx and moves idx past both, so
        /// consecutive calls pack entries back to back.
        /// </summary>
        private static void WriteKey(byte[] buf, byte[] key, ref int idx)
        {
            PCheck.Assert(key.Length < 255);

            buf[idx++] = (byte)key.Length;
            Buffer.BlockCopy(key, 0, buf, idx, key.Length);
            idx += key.Length;
        }

        private static Rijndael CreateNewAES()
        {
            var aes = new RijndaelManaged();
            aes.KeySize = 256;
            aes.GenerateIV();
            aes.GenerateKey();

            return aes;
        }

        #region static members

        private static CryptoService mCurrent;

        /// <summary>
        /// Asserts that Init has run and that Reset has not cleared the instance since.
        /// </summary>
        static private CryptoService Current
        {
            get
            {
                PCheck.IsNotNull(mCurrent, "CryptoService尚未初始化");
                return mCurrent;
            }
        }

        /// <summary>
        /// Replaces the shared instance and registers Reset with ResetUtil so the instance can be
        /// cleared later.
        /// </summary>
        static internal void Init(byte[] key)
        {
            mCurrent = new CryptoService(key);
            ResetUtil.Add(Reset);
        }

        private static void Reset()
        {
            mCurrent = null;
        }

        static internal Stream SGetCryptoStream(Stream inner)
        {
            return Current.GetCryptoStream(inner);
        }

        static internal Stream SGetDeCryptoStream(Stream inner)
        {
            return Current.GetDeCryptoStream(inner);
        }

        #endregion
    }
}
