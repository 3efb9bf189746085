/*
 * Calls a remote JSON-RPC style service over HTTP POST and returns the typed "result" field of its
 * reply. A QUASALIAServiceTicket row, found either by its unique name or by URL plus username,
 * supplies the target URL and a ticket that each request sends as an EasyAuth cookie. With only a
 * URL and no username there is no ticket and no cookie. Call<T> goes through DoCall, which builds
 * the request and serializes method, id and params with a JavaScriptSerializer carrying a DateTime
 * converter. DoCall then reads the reply, normalises its dates and deserializes it, and Call<T>
 * turns a reply error into an exception.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.JsonRpc.Client;
using System.Net;
using System.Web.Script.Serialization;
using Forks.Json;
using System.IO;
using System.Text;

namespace FendaVan.WebPluginFramework.QUASALIAClients
{
    public class QUASALIAClient
    {
        /// <summary>
        /// Null when the client is built from a URL without a username, in which case InitRequest
        /// adds no cookie.
        /// </summary>
        private QUASALIAServiceTicket mTicket;

        /// <summary>
        /// Target endpoint; the name constructor takes it from the ticket row.
        /// </summary>
        private string mUrl;

        public string Url
        {
            get { return mUrl; }
        }

        /// <summary>
        /// A call with a single string argument binds to the name constructor instead, because C#
        /// prefers the overload that needs no default argument. To reach this one, pass a username
        /// explicitly, even null. A null or empty username means no ticket is looked up.
        /// </summary>
        public QUASALIAClient(string url, string username = null)
        {
            mUrl = url;
            if (!string.IsNullOrEmpty(username))
            {
                InitByUrlAndUsername(url, username);
            }
        }

        private void InitByUrlAndUsername(string url, string username)
        {
            // Takes the first ticket matching both URL and username and throws when none is
            // defined, so a client built this way always carries a ticket.
            DmoQuery dq = new DmoQuery(typeof(QUASALIAServiceTicket));
            dq.Where.Conditions
                .Add(DQCondition.EQ("Url", url))
                .Add(DQCondition.EQ("Username", username));
            dq.Range = SelectRange.Top(1);
            mTicket = dq.EExecuteScalar<QUASALIAServiceTicket>();
            if (mTicket == null)
                throw new Exception(string.Format("用户'{0}'访问地址'{1}'的服务未在系统中定义", username, url));
        }

        private void InitRequest(HttpWebRequest request)
        {
            if (mTicket != null)
            {
                // Replaces any Cookie header already on the request with just the EasyAuth ticket.
                request.Headers["Cookie"] = "EasyAuth=" + mTicket.Ticket;
            }
        }

        public QUASALIAClient(string name)
        {
            InitByTicketName(name);
        }

        private void InitByTicketName(string name)
        {
            DmoQuery dq = new DmoQuery(typeof(QUASALIAServiceTicket));
            dq.Where.Conditions
                .Add(DQCondition.EQ("Name", name));
            dq.Range = SelectRange.Top(1);
            // Name is a unique column, so Top(1) returns the only match. A missing row throws
            // before mUrl is set.
            mTicket = dq.EExecuteScalar<QUASALIAServiceTicket>();
            if (mTicket == null)
                throw new Exception(string.Format("名称为'{0}'的服务未在系统中定义", name));
            mUrl = mTicket.Url;
        }
        public void Call(string method, params object[] args)
        {
            // The result is read as object and discarded, but reply errors still throw from
            // Call<T>.
            Call<object>(method, args);
        }

        public T Call<T>(string method, params object[] args)
        {
            LRestClientReponse<T> rsp = DoCall<T>(method, args);
            // The error object is checked before result, so a reply carrying both throws with
            // "code:message" text.
            if (rsp.error != null)
            {
                throw new Exception(string.Format("{0}:{1}",rsp.error.code,rsp.error.message));
            }
            return rsp.result;
        }

        private LRestClientReponse<T> DoCall<T>(string method, Object[] args)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(mUrl);
            InitRequest(request);

            request.Method = "POST";

            request.ContentType = "application/json";

            var rp = new Dictionary<string, object>();
            rp.Add("method", method);
            // The id is always 1 and is never compared with the reply's id.
            rp.Add("id", 1);
            rp.Add("params", args);

            var jss = new JavaScriptSerializer();
            // With the converter registered, DateTime arguments are written through DateTimeUri
            // instead of the serializer's default date handling.
            jss.RegisterConverters(new JavaScriptConverter[] { new DateTimeConverter() });

            var bodyText = jss.Serialize(rp);
            byte[] bodyRaw = Encoding.UTF8.GetBytes(bodyText);
            Stream s = request.GetRequestStream();
            s.Write(bodyRaw, 0, bodyRaw.Length);

            string rspText = GetResponseJSON(request);

            // Strips a timezone offset from Microsoft-style date literals so the serializer can
            // read them. For example, /Date(1500000000000+0800)/ becomes \/Date(1500000000000)\/.
            // The offset is dropped, not applied to the milliseconds.
            rspText = System.Text.RegularExpressions.Regex.Replace(rspText, @"/Date\((\d+)\+\d+\)/", @"\/Date($1)\/");
                
            try
            {
                LRestClientReponse<T> rs = jss.Deserialize<LRestClientReponse<T>>(rspText);
                return rs;
            }
            catch
            {
                // When the reply can't be read as LRestClientReponse<T>, for example because
                // result doesn't convert to T, it is read again as a bare error. A message found
                // there is thrown as JsonRpcException; otherwise the first exception is rethrown
                // unchanged.
                var frsp = jss.Deserialize<_ErrorResposne>(rspText);
                if (frsp.error != null)
                    throw new JsonRpcException(frsp.error.message);
                else
                    throw;
            }
        }

        /// <summary>
        /// Used when writing request parameters; SupportedTypes lists only DateTime, so other
        /// values are serialized normally.
        /// </summary>
        private class DateTimeConverter : JavaScriptConverter
        {
            public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
            {
                throw new NotImplementedException();
            }
            public override IDictionary<string, Object> Serialize(Object obj, JavaScriptSerializer serializer)
            {
                return new DateTimeUri((DateTime)obj);
            }
            public override IEnumerable<Type> SupportedTypes
            {
                get
                {
                    yield return typeof(DateTime);
                }
            }
            /// <summary>
            /// A converter must return an IDictionary, but as a Uri this object is written as its
            /// relative URI text, the string from JsonHelper.EncodeDateTime, rather than as a
            /// key/value object.
            /// </summary>
            private class DateTimeUri : Uri, IDictionary<string, object>
            {
                public DateTimeUri(DateTime date)
                    : base(JsonHelper.EncodeDateTime(date), UriKind.Relative)
                {

                }
                #region IDictionary 成员

                void IDictionary<string, object>.Add(string key, object value)
                {
                    throw new NotImplementedException();
                }

                bool IDictionary<string, object>.ContainsKey(string key)
                {
                    throw new NotImplementedException();
                }

                ICollection<string> IDictionary<string, object>.Keys
                {
                    get { throw new NotImplementedException(); }
                }

                bool IDictionary<string, object>.Remove(string key)
                {
                    throw new NotImplementedException();
                }

                bool IDictionary<string, object>.TryGetValue(string key, out object value)
                {
                    throw new NotImplementedException();
                }

                ICollection<object> IDictionary<string, object>.Values
                {
                    get { throw new NotImplementedException(); }
                }

                object IDictionary<string, object>.this[string key]
                {
                    get
                    {
                        throw new NotImplementedException();
                    }
                    set
                    {
                        throw new NotImplementedException();
                    }
                }

                #endregion

                #region ICollection<KeyValuePair<string,object>> 成员

                void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
                {
                    throw new NotImplementedException();
                }

                void ICollection<KeyValuePair<string, object>>.Clear()
                {
                    throw new NotImplementedException();
                }

                bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
                {
                    throw new NotImplementedException();
                }

                void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
                {

                    throw new NotImplementedException();
                }

                int ICollection<KeyValuePair<string, object>>.Count
                {
                    get { throw new NotImplementedException(); }
                }

                bool ICollection<KeyValuePair<string, object>>.IsReadOnly
                {
                    get { throw new NotImplementedException(); }
                }

                bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
                {
                    throw new NotImplementedException();
                }

                #endregion

                #region IEnumerable<KeyValuePair<string,object>> 成员

                IEnumerator<KeyValuePair<string, object>> System.Collections.Generic.IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
                {

                    throw new NotImplementedException();
                }

                #endregion

                #region IEnumerable 成员

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {

                    throw new NotImplementedException();
                }

                #endregion
            }
        }

        /// <summary>
        /// Error shape inside a typed reply, with code kept as a string.
        /// </summary>
        public class LRestClientReponseError
        {
            public string code { get; set; }
            public String message { get; set; }

            public override string ToString()
            {
                return string.Format("{0}:{1}", code, message);
            }
        }

        /// <summary>
        /// Reply envelope; result is left at its default when the reply carries only an error.
        /// </summary>
        public class LRestClientReponse<T>
        {
            public long id { get; set; }
            public LRestClientReponseError error { get; set; }
            public T result { get; set; }
        }

        /// <summary>
        /// Here code is a nullable int, and only the message is used, on the fallback path in
        /// DoCall.
        /// </summary>
        private class _Error
        {
            public int? code { get; set; }
            public string message { get; set; }
        }

        private class _ErrorResposne
        {
            public _Error error { get; set; }
        }

        private static string GetResponseJSON(HttpWebRequest request)
        {
            // Throws WebException for non-success HTTP status codes, so such replies never reach
            // the JSON parsing in DoCall.
            WebResponse response = request.GetResponse();
            using (Stream s = response.GetResponseStream())
            {
                // The body is decoded as UTF-8 whatever charset the response headers declare.
                using (StreamReader sr = new StreamReader(s, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
        }
    }
}
