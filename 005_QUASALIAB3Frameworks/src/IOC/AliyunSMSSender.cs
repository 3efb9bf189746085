using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;

namespace QUASALIA.B3Frameworks.IOC
{
    /// <summary>
    /// Sends a templated SMS through Aliyun's SMS service: the receiver's number, the template code
    /// and the template's parameters (JSON), with the sign and access key of B3FrameworksConfig, the
    /// request signed with the access secret, to the service at AliyunSMSServiceUrl. An answer other
    /// than OK throws its code and message.
    /// </summary>
    internal class AliyunSMSSender
    {
        public void Send(string receiver, string templateCode, string content)
        {
            var config = new B3FrameworksConfig();
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "AccessKeyId", config.AliyunSMSAccessKey },
                { "Action", "SendSms" },
                { "Format", "JSON" },
                { "PhoneNumbers", receiver },
                { "RegionId", "cn-hangzhou" },
                { "SignName", config.AliyunSMSSign },
                { "SignatureMethod", "HMAC-SHA1" },
                { "SignatureNonce", Guid.NewGuid().ToString() },
                { "SignatureVersion", "1.0" },
                { "TemplateCode", templateCode },
                { "TemplateParam", content },
                { "Timestamp", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture) },
                { "Version", "2017-05-25" }
            };
            var query = string.Join("&", parameters.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
            string signature;
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(config.AliyunSMSAccessSecret + "&")))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes("GET&%2F&" + Encode(query))));
            }
            var answer = Get(config.AliyunSMSServiceUrl + "?" + query + "&Signature=" + Encode(signature));
            if ((string)answer["Code"] != "OK")
            {
                throw new Exception(string.Format("{0}:{1}", answer["Code"], answer["Message"]));
            }
        }

        /// <summary>Percent-encodes all but the unreserved characters of RFC 3986, as the service signs.</summary>
        private static string Encode(string text)
        {
            var encoded = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(text ?? string.Empty))
            {
                var c = (char)b;
                encoded.Append(char.IsLetterOrDigit(c) && c < 128 || "-_.~".IndexOf(c) >= 0 ? c.ToString() : "%" + b.ToString("X2"));
            }
            return encoded.ToString();
        }

        /// <summary>The service's JSON answer, also when it comes with an error status.</summary>
        private static Dictionary<string, object> Get(string url)
        {
            WebResponse response;
            try
            {
                response = WebRequest.Create(url).GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(reader.ReadToEnd());
            }
        }
    }
}
