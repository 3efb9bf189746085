// Stand-in for Forks.EnterpriseServices.BusinessInterfaces.TransactionContext: a session and its transaction, as a context.
using System;
using Forks.EnterpriseServices.DomainObjects2;

namespace Forks.EnterpriseServices.BusinessInterfaces {

    public class TransactionContext : IDmoContext, IDisposable {

        private readonly bool mOwnSession;

        /// <summary>A context on a new session of the default database.</summary>
        public TransactionContext()
            : this(Dmo.NewSession(), true) {
        }

        /// <summary>A context on the caller's session, which the caller disposes.</summary>
        public TransactionContext(IDmoSessionWithTransaction session)
            : this(session, false) {
        }

        private TransactionContext(IDmoSessionWithTransaction session, bool own) {
            Session = session;
            mOwnSession = own;
        }

        public IDmoSessionWithTransaction Session { get; private set; }

        IDmoSession IDmoContext.Session {
            get { return Session; }
        }

        public void Commit() {
            Session.Commit();
        }

        /// <summary>Rolls back what was not committed, on a session of its own.</summary>
        public void Dispose() {
            if (mOwnSession) {
                Session.Dispose();
            }
        }
    }
}
