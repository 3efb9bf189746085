/*
 * Remote calls that switch the current domain, return the current domain user, and load the
 * current user's avatar attachment.
 */
using System;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
namespace QUASALIA.B3Frameworks.Rpcs
{
    [Rpc]
    public static class DomainRpc
    {

        [Rpc]
        public static void Switch(long domainID)
        {
            QUASALIA.B3Frameworks.DomainContext.SwitchDomain(domainID);
        }

        [Rpc]
        public static DomainUser GetCurrentDoaminUser()
        {
            return QUASALIA.B3Frameworks.DomainContext.Current.DomainUser;
        }

        [Rpc]
        public static Attachment GetUserAvatarAttachment()
        {
            var avatarBL = BIFactory.Create<IUserAvatarBL>();
            var attachmentID = avatarBL.GetCurAttachmentID();
            // With no avatar, null is returned and no transaction is opened.
            if (!attachmentID.HasValue)
            {
                return null;
            }
            using (var tx = new TransactionContext())
            {
                // Loads the Attachment whose ID equals the avatar's attachment ID inside a
                // transaction that is disposed on return.
                return InnerBLUtil.GetSingleDmo<Attachment>(tx.Session, new Tuple<string, object>("ID", attachmentID));
            }
        }
    }
}
