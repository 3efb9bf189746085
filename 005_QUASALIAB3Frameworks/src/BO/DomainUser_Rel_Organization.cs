using System;

namespace QUASALIA.B3Frameworks.BO
{
    using Forks.Utils;
    using Forks.EnterpriseServices.IntelliFlo.Frameworks.Serialization;

    using Forks.EnterpriseServices.DataDictionary;
    using Forks.EnterpriseServices.DomainObjects2;
    using Forks.EnterpriseServices.CommonOperation;
    using Forks.EnterpriseServices.Info;
    using Forks.EnterpriseServices.EntLib;
    using FendaVan.WebPluginFramework;
    using Forks.EnterpriseServices.DataForm;
    using Forks.EnterpriseServices.DomainObjects2.Join;
    using System.Windows.Markup;
    using Forks.EnterpriseServices.SystemLibrary;
    using Forks.EnterpriseServices.OperationInterface;
    using Forks.EnterpriseServices.IntelliFlo.Frameworks.Data.Hibernate.Mapping;
    using System.Xml.Serialization;
    using Forks.EnterpriseServices.DomainObjecs2;
    using Forks.EnterpriseServices.RuleEngine;
    using Forks.EnterpriseServices.Rpc;
    using Forks.EnterpriseServices.Messaging;
    using Forks.EnterpriseServices.IntelliFlo.Frameworks.Data.Hibernate;
    using Forks.EnterpriseServices.Interface;
    using Forks.EnterpriseServices.Data.Hibernate;
    using Forks.EnterpriseServices.IntelliFlo.Framework.Fetchers;
    using System.Reflection.Emit;
    using QUASALIA.Hippo.Domain;
    using Forks.EnterpriseServices.DataFetcher;
    using System.Web;
    using NHibernate;
    using Forks.EnterpriseServices.IntelliFlo.Frameworks.Messaging.Envelopes;
    using Forks.EnterpriseServices.IntelliFlo.Frameworks.Messaging;
    using Forks.EnterpriseServices.WebTools;
    using System.ServiceModel.PeerResolvers;
    using Microsoft.Win32;
    using Forks.EnterpriseServices.SystemMonitor;
    using System.IO.Compression;
    using Forks.EnterpriseServices.SystemLogger;
    using System.Net.Security;
    using System.Net.Mail;
using Forks.EnterpriseServices.DataFetcher.LogicJudge;
using Forks.EnterpriseServices.Log;
using Forks.EnterpriseServices.Criterion;
using Forks.EnterpriseServices.Machine;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Forks.EnterpriseServices.LicenseCommon;
using Forks.EnterpriseServices.Attachments;
using Forks.EnterpriseServices.Info.Joininfo;
using System.Collections.Concurrent;
using Forks.EnterpriseServices.PerformanceProfiler;

#pragma warning disable CS1591
#pragma warning disable CA1577
#pragma warning disable CA1591
#pragma warning disable CA1063
#pragma warning disable 0108
#pragma warning disable 0109

        /// <summary>
        /// Link between a division user and an organization, keyed by the pair. A duplicate pair
        /// clashes with the key. The clustered index on DomainUser_ID keeps one user's links
        /// together.
        /// </summary>
        [KeyField("DomainUser_ID")]
    [KeyField("Organization_ID")]
    [DFClass]
    [BOClass]
    [DBIndex("IDX_B3Frameworks_DomainUser_Rel_Organization_Clustered", "DomainUser_ID", false, 0)]
    [DBIndexType("IDX_B3Frameworks_DomainUser_Rel_Organization_Clustered", IndexType.Clustered)]
    [Serializable]
    public class DomainUser_Rel_Organization
    {
        private long mDomainUser_ID;

        private long mOrganization_ID;

        public long DomainUser_ID
        {
            get
            {
                return mDomainUser_ID;
            }

            set
            {
                mDomainUser_ID = value;
            }
        }

        public long Organization_ID
        {
            get
            {
                return mOrganization_ID;
            }

            set
            {
                mOrganization_ID = value;
            }
        }
    }
}
