/*
 * Extends the domain base-info contract for Tag with attaching and detaching a tag on an object
 * identified by an Int16 type ID plus an object ID.
 */
using System;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.BL
{
	[BusinessInterfaceAttribute(typeof(TagBL))]
    public interface ITagBL : IDomainBaseInfoBL<BO.Tag>
    {
        [Log(Disabled = true)]
        void AddTag(Int16 dmoTypeID, long dmoID, long tagID);

        [Log(Disabled = true)]
        void RemoveTag(Int16 dmoTypeID, long dmoID, long tagID); 

    }
}
