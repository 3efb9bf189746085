// Stand-in for the Forks key loading (Forks.Utils.SecurityUtil) and the encryption modes of its streams.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Forks.Utils {

    public enum BrEncryptMode { RSAPlusAES }

    public static class SecurityUtil {

        /// <summary>Reads an RSA private key in the Forks key format, which only a licence dongle holds.</summary>
        public static RSAParameters LoadPrivateRSAKey(Stream stream) {
            throw new NotImplementedException("the Forks key format is not known, and no dongle key exists (the licence stays in force)");
        }
    }
}
