/*
 * Sets up a per-call business-logic context for WCF operations from the incoming HTTP request and
 * a user ticket, then answers feature queries. Each operation calls Init first, so the feature
 * check runs with the ticket's user, client IP and User-Agent in BLContext.Current.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using Forks.Utils;

namespace FendaVan.WebPluginFramework {
    public class WcfBLContext : IBLContext {
        public WpfUser User { get; set; }
        public string ClientIP { get; set; }
        public string ClientSoftware { get; set; }
    }

    public abstract class WcfServiceBase {

        /// <summary>
        /// The internal context is current while request data is read and the user is looked up,
        /// and is then replaced by the request's own context. The message must carry HTTP request
        /// and remote-endpoint properties, as when hosted over HTTP.
        /// </summary>
        protected void Init(string ticket){
            BLContext.Current = new WpfInternalBLContext();
            WcfBLContext ctx = new WcfBLContext();

            var context = OperationContext.Current;
            MessageProperties prop = context.IncomingMessageProperties;
            HttpRequestMessageProperty endpoint = prop[HttpRequestMessageProperty.Name] as HttpRequestMessageProperty;
            ctx.ClientSoftware = endpoint.Headers["User-Agent"];
            RemoteEndpointMessageProperty endpointProperty = prop[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            ctx.ClientIP = endpointProperty.Address;
            ctx.User = this.GetUser(ticket);
            BLContext.Current = ctx;
        }

        private WpfUser GetUser(string ticket) {
            // The ticket must be a GUID string; new Guid throws on null or malformed input before
            // the cache is consulted.
            return Wpf.UsersCache.GetByTag(new Guid(ticket));
        }
    }

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class WpfService : WcfServiceBase, IWpfService {
        /// <summary>
        /// Init must run first so FeatureUtil sees this request's context.
        /// </summary>
        public long GetCustomerServiceID(string ticket) {
            Init(ticket);
            return FeatureUtil.CustomerServiceID;
        }

        public bool EnableDevice(string ticket, string deviceID) {
            Init(ticket);
            return FeatureUtil.DeviceEnabled(deviceID);
        }
    }
}
