/*
 * Uploads an avatar attachment and returns the current attachment ID as a nullable Guid.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;



namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(UserAvatarBL))]
    public interface IUserAvatarBL
    {
        [Log(Disabled = true)]
        void Upload(BO.Attachment attachment);
        
        Guid? GetCurAttachmentID();

    }
}
