/*
 * Reads and produces a signed binary file laid out as a 4-byte signature length, the RSA
 * signature, then the payload. ReadDog splits the file from the config folder by that layout and
 * verifies a SHA1 RSA signature against a public key embedded as a resource, returning only the
 * payload. GenCloudDogData builds the same layout by signing with a private key read from disk,
 * and the save and download methods write that output to a file or to an HTTP response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Forks.Utils;
using Forks.Utils.IO;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.License
{
    public class CloudDog
    {
        internal static byte[] ReadDog()
        {
            var dogFile = Path.Combine(Wpf.Settings.ConfigFolder, "CloudDog");
            var bytes = File.ReadAllBytes(dogFile);
            // BitConverter uses the machine's byte order, the same order GenCloudDogData writes
            // the length in.
            var signLength = BitConverter.ToInt32(bytes.Take(4).ToArray(), 0);
            var sign = bytes.Skip(4).Take(signLength).ToArray();
            // Example: with a 128-byte signature the payload starts at offset 4 + 128 = 132.
            var data = bytes.Skip(4).Skip(signLength).ToArray();
            var rsa = new RSACryptoServiceProvider();
            using (
                var sr =
                    new StreamReader(
                        ResourcesUtil.GetResourceStream("Quasalia.MainSystem.License.CloudDog.Crypt.Public.xml",
                            typeof(CloudDog).Assembly, true), Encoding.UTF8))
            {
                rsa.FromXmlString(sr.ReadToEnd());
            }
            // A failed verification throws, so an altered payload is not returned.
            if (!rsa.VerifyData(data, "SHA1", sign))
            {
                throw new Exception("CloudDog不正确");
            }
            return data;
        }

        public static byte[] GenCloudDogData(byte[] dogData)
        {
            var privateKey = @"C:\CloudDog.Crypt.Private.xml";
            var privateStr = File.ReadAllText(privateKey, Encoding.UTF8);
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(privateStr);
            // The capacity is only a size hint; the list grows as needed.
            var result = new List<byte>(dogData.Length*2);
            var sign = rsa.SignData(dogData, "SHA1");
            var signLength = sign.Length;
            // The length prefix, signature and payload are appended in the order ReadDog expects.
            foreach (var item in BitConverter.GetBytes(signLength))
            {
                result.Add(item);
            }
            foreach (var item in sign)
            {
                result.Add(item);
            }
            foreach (var item in dogData)
            {
                result.Add(item);
            }
            return result.ToArray();
        }

        public static void SaveCloudDogFile(byte[] dogData, string siteRoot)
        {
            // Writes Config/CloudDog under the given site root, the same file name ReadDog reads
            // from the configured folder.
            var dogFile = Path.Combine(siteRoot, "Config/CloudDog");
            File.WriteAllBytes(dogFile, GenCloudDogData(dogData));
        }

        public static void DownloadCloudDogFile(byte[] dogData, HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;
            const string fileName = "CloudDog";
            // IE gets a plain filename parameter, while other browsers get the extended filename*
            // form.
            if (request.Browser.IsBrowser("IE"))
            {
                response.AppendHeader("Content-disposition",
                        "attachment; filename=" + HttpUtility.UrlEncode(Encoding.UTF8.GetBytes(fileName)));
            }
            else
            {
                response.AppendHeader("Content-disposition", "attachment; filename*=utf8''" + HttpUtility.UrlEncode(Encoding.UTF8.GetBytes(fileName)));
            }
            response.ContentType = "application/octet-stream";

            response.BinaryWrite(GenCloudDogData(dogData));
        }
    }
}
