/*
 * Attachment contract implemented by DmoAttachmentBL. Attachments are loaded or deleted by Guid,
 * inserted alone or tied to an object named by type ID and ID, and such a tie can be removed. Both
 * insert calls are unlogged.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(DmoAttachmentBL))]
    public interface IDmoAttachmentBL
    {
        Attachment LoadAttachment(Guid attachmentID);

        [Log(Disabled=true)]
        void Insert(short dmoTypeID,long dmoID,Attachment docFile);

        [Log(Disabled=true)]
        void InsertAttachment(Attachment attachment);     

        void DeleteAttachment(Guid guid);

        void DeleteDmoAttachment(short mDmoTypeID, long dmoID, long id);
    }
}
