// Stand-in for the Forks business-interface factory (Forks.EnterpriseServices.BusinessInterfaces).
using System;
using System.Text;

namespace Forks.EnterpriseServices.BusinessInterfaces {

    public enum BCWrapClassType {
        DMOBI
    }

    /// <summary>The context a business interface runs in (its session and call state).</summary>
    public interface IDmoContext {
        Forks.EnterpriseServices.DomainObjects2.IDmoSession Session { get; }
    }

    public static class BIFactory {

        [ThreadStatic]
        private static StringBuilder mMsgBuilder;

        /// <summary>Messages collected for the current call, on this thread.</summary>
        public static StringBuilder MsgBuilder {
            get { return mMsgBuilder ?? (mMsgBuilder = new StringBuilder()); }
        }

        public static T Create<T>(BCWrapClassType type, IDmoContext context) {
            throw new NotImplementedException("BIFactory.Create comes with the B3Frameworks plugin");
        }
    }
}
