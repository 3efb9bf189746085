/*
 * Abstract serializable base for extension objects. Its only state is a long ID, which the
 * KeyField attribute names as the key.
 */
using System;

using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

using FendaVan.WebControls2;


using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks
{
    [Serializable]
    [DFClass]
    [BOClass]
    [KeyField("ID")]
    public abstract class ExtDmo : IExtDmo
    {
        long mID;

        public long ID { get => mID; set => mID = value; }
    }
}
