/*
 * Links a user to a domain. User_ID holds the user's long ID in a normally indexed column, and the
 * rest of the row comes from DomainBaseInfo. The four string properties hold no logic of their
 * own. Their Join and ReferenceTo attributes tie three of them to WpfUser's RoleSchema, Name and
 * Spell through User_ID. The fourth is tied to Domain's Name through Domain_ID, a property not
 * declared in this class. User_IDProperty gives the User_ID property name as a constant.
 */
using System;

namespace QUASALIA.B3Frameworks.BO
{
    using Forks.EnterpriseServices;
    using Forks.Utils;

    using Forks.EnterpriseServices.DataDictionary;
    using Forks.EnterpriseServices.DomainObjects2;
    using FendaVan.WebPluginFramework;
    using Forks.EnterpriseServices.DataForm;
    using System.Windows.Markup;
    using System.Xml.Serialization;
    using Forks.EnterpriseServices.Messaging;
    using System.Reflection.Emit;
    using System.Web;
    using System.ServiceModel.PeerResolvers;
    using Microsoft.Win32;
    using System.IO.Compression;
    using System.Net.Security;
    using System.Net.Mail;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Collections.Concurrent;

#pragma warning disable CS1591
#pragma warning disable CA1577
#pragma warning disable CA1591
#pragma warning disable CA1063
#pragma warning disable 0108
#pragma warning disable 0109

    [Serializable]
    [LogicName("板块用户")]

    public class DomainUser: DomainBaseInfo
    {
        /// <summary>
        /// Must stay equal to the name of the User_ID property below, since its only content is
        /// that name.
        /// </summary>
        public const string User_IDProperty = "User_ID";
        private string mUser_RoleSchema;

        private string mUser_Name;

        private string mUser_Spell;

        private string mDomain_Name;

        private long mUser_ID;

                        /// <summary>
                        /// Display formatting and the form prompt attach here, while the value
                        /// itself is declared to come from WpfUser through User_ID; the setter only
                        /// stores it.
                        /// </summary>
                        [RoleSchemaDisplayFormater]

        [ReferenceTo(typeof(WpfUser),"RoleSchema")]
        [DFPrompt("用户类型")]
        [Join("User_ID", "ID")]
        public string User_RoleSchema
        {
            get
            {
                return mUser_RoleSchema;
            }

            set
            {
                mUser_RoleSchema = value;
            }
        }

        [ReferenceTo(typeof(WpfUser),"Name")]
        [Join("User_ID", "ID")]
        [LogicName("用户名")]
        public string User_Name
        {
            get
            {
                return mUser_Name;
            }

            set
            {
                mUser_Name = value;
            }
        }

        [Join("User_ID", "ID")]
        [ReferenceTo(typeof(WpfUser),"Spell")]
        public string User_Spell
        {
            get
            {
                return mUser_Spell;
            }

            set
            {
                mUser_Spell = value;
            }
        }

        [Join("Domain_ID", "ID")]
        [ReferenceTo(typeof(Domain),"Name")]
        public string Domain_Name
        {
            get
            {
                return mDomain_Name;
            }

            set
            {
                mDomain_Name = value;
            }
        }

        /// <summary>
        /// The column carries a normal index, and the field starts at 0 until a user ID is
        /// assigned.
        /// </summary>
        [DbColumn(Index = IndexType.Normal)]
                [LogicName("用户ID")]
        public long User_ID
        {
            get
            {
                return mUser_ID;
            }

            set
            {
                mUser_ID = value;
            }
        }
    }
}
