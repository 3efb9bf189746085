/*
 * Holds the data properties of the WpfUser principal. Persisted columns cover name, stop flag,
 * 16-byte password, plate, remark and password-change tracking, while NonDmoProperty values such
 * as login location, client software, login and activity times and the user tag live only in
 * memory. Every property is a plain get/set over its backing field with no checks, so the
 * attributes alone decide what reaches the table, the data forms and DFXaml. The define keeps the
 * SuppressMessage attribute on Password, because that attribute is compiled in only when
 * CODE_ANALYSIS is defined.
 */
#define CODE_ANALYSIS
using FendaVan.WebPluginFramework;
using System.Security.Principal;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using Quasalia.Dbo;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System;

namespace FendaVan.WebPluginFramework
{
    sealed partial class WpfUser : IPrincipal
    {
        /// <summary>
        /// 获得或设置用户名。
        /// </summary>
        private string mName;
        /// <summary>
        /// Required, unique and at most 50 characters. IsSystem, IsUserAdmin and IsInternal compare
        /// it case-insensitively, and RoleID parses the digits after the role schema prefix.
        /// </summary>
        [DFPrompt("用户名")]
        [DbColumn(AllowNull = false, Length = 50, Unique = true)]
        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                this.mName = value;
            }
        }

        /// <summary>
        /// 获得或设置是否停用。
        /// </summary>
        private bool mStopped;
        /// <summary>
        /// Stored column that defaults to false when no value is given.
        /// </summary>
        [DbColumn(DefaultValue = false)]
        [Forks.EnterpriseServices.DataForm.DFPrompt("停用")]
        public bool Stopped
        {
            get
            {
                return this.mStopped;
            }
            set
            {
                this.mStopped = value;
            }
        }

        /// <summary>
        /// 获得或设置用户密码。
        /// </summary>
        private byte[] mPassword;
        /// <summary>
        /// CA1819 flags array properties. The getter returns the stored array itself, not a copy,
        /// so writing into its bytes changes this user's Password.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819")]
        [DbColumn(AllowNull = false, DbType = SqlDbType.Binary, Length = 16)]
        public byte[] Password
        {
            get
            {
                return this.mPassword;
            }
            set
            {
                this.mPassword = value;
            }
        }
        
        /// <summary>
        /// 获得或设置URL。
        /// </summary>
        private string mLoginLocation;
        /// <summary>
        /// Kept in memory only, excluded from both the table and DFXaml output.
        /// </summary>
        [NonDmoProperty]
        [NonDFXamlProperty]
        public string LoginLocation
        {
            get
            {
                return this.mLoginLocation;
            }
            set
            {
                this.mLoginLocation = value;
            }
        }
        /// <summary>
        /// Client software name, held in memory only, like LoginLocation.
        /// </summary>
        private string mClientSoftware;
        [NonDmoProperty]
        [NonDFXamlProperty]
        public string ClientSoftware
        {
            get
            {
                return this.mClientSoftware;
            }
            set
            {
                this.mClientSoftware = value;
            }
        }

        /// <summary>
        /// In memory only, excluded from the table and DFXaml.
        /// </summary>
        private string mDogAuthNo;
        [NonDmoProperty]
        [NonDFXamlProperty]
        public string DogAuthNo
        {
            get
            {
                return this.mDogAuthNo;
            }
            set
            {
                this.mDogAuthNo = value;
            }
        }

        /// <summary>
        /// 获得或设置Plate_ID。
        /// </summary>
        private long mPlate_ID;
        /// <summary>
        /// Defaults to 0 and is set through IUserBL.SetPlate; Plate_Name is declared as the Plate
        /// row whose ID equals this value.
        /// </summary>
        [LogicName("板块")]
        [DbColumn(DefaultValue = 0)]
        public long Plate_ID
        {
            get
            {
                return this.mPlate_ID;
            }
            set
            {
                this.mPlate_ID = value;
            }
        }

        /// <summary>
        /// 获得或设置Plate_Name。
        /// </summary>
        private string mPlate_Name;
        /// <summary>
        /// Declared as a reference to Plate's Name, joined on Plate_ID equals Plate.ID, so it has
        /// no DbColumn of its own.
        /// </summary>
        [ReferenceTo(typeof(Plate), "Name")]
        [Join("Plate_ID", "ID")]
        public string Plate_Name
        {
            get
            {
                return this.mPlate_Name;
            }
            set
            {
                this.mPlate_Name = value;
            }
        }

        /// <summary>
        /// 获得或设置Remark。
        /// </summary>
        private string mRemark;
        /// <summary>
        /// Non-null, at most 100 characters, and defaults to an empty string; IUserBL.SetRemark
        /// writes it.
        /// </summary>
        [LogicName("备注")]
        [DbColumn(AllowNull = false, Length = 100, DefaultValue = "")]
        public string Remark
        {
            get
            {
                return this.mRemark;
            }
            set
            {
                this.mRemark = value;
            }
        }

        /// <summary>
        /// 获得或设置Spell。
        /// </summary>
        private string mSpell;
        public string Spell
        {
            get
            {
                return this.mSpell;
            }
            set
            {
                this.mSpell = value;
            }
        }

        /// <summary>
        /// 获得或设置PassswordChangeDate。
        /// </summary>
        private DateTime? mPassswordChangeDate;
        /// <summary>
        /// Nullable, so a user can have no recorded password reset date.
        /// </summary>
        [LogicName("密码重置日期")]
        public DateTime? PassswordChangeDate
        {
            get
            {
                return this.mPassswordChangeDate;
            }
            set
            {
                this.mPassswordChangeDate = value;
            }
        }

        /// <summary>
        /// 获得或设置PasswordChangeUser_ID。
        /// </summary>
        private long? mPasswordChangeUser_ID;
        /// <summary>
        /// Nullable user ID that goes with PassswordChangeDate.
        /// </summary>
        [LogicName("密码重置用户")]
        public long? PasswordChangeUser_ID
        {
            get
            {
                return this.mPasswordChangeUser_ID;
            }
            set
            {
                this.mPasswordChangeUser_ID = value;
            }
        }

        /// <summary>
        /// 获得或设置PasswordLoginCount。
        /// </summary>
        private int mPasswordLoginCount;
        /// <summary>
        /// Per its logic name, the count of logins since the password changed; it defaults to 0.
        /// </summary>
        [LogicName("密码改变后登录次数")]
        [DbColumn(DefaultValue = 0)]
        public int PasswordLoginCount
        {
            get
            {
                return this.mPasswordLoginCount;
            }
            set
            {
                this.mPasswordLoginCount = value;
            }
        }

        /// <summary>
        /// In memory only, but unlike LastActiveTime and LastOperateTime it carries no
        /// NonDFProperty, so data forms still show it.
        /// </summary>
        private DateTime mLoginTime;
        [NonDmoProperty]
        public DateTime LoginTime
        {
            get { return this.mLoginTime; }
            set { this.mLoginTime = value; }
        }

        /// <summary>
        /// In memory only and hidden from data forms.
        /// </summary>
        private DateTime mLastActiveTime;
        [NonDFProperty]
        [NonDmoProperty]
        public DateTime LastActiveTime
        {
            get { return this.mLastActiveTime; }
            set { this.mLastActiveTime = value; }
        }

        /// <summary>
        /// In memory only and hidden from data forms, like LastActiveTime.
        /// </summary>
        private DateTime mLastOperateTime;
        [NonDFProperty]
        [NonDmoProperty]
        public DateTime LastOperateTime
        {
            get { return this.mLastOperateTime; }
            set { this.mLastOperateTime = value; }
        }

        /// <summary>
        /// IsMobileUser is true when this is null or empty, so a user with no recorded login page
        /// counts as mobile.
        /// </summary>
        private string mLoignPage;
        [NonDFProperty]
        [NonDmoProperty]
        public string LoignPage
        {
            get { return this.mLoignPage; }
            set { this.mLoignPage = value; }
        }

        /// <summary>
        /// Backed by mUserTag, which starts as Guid.NewGuid(), so each new WpfUser has its own tag
        /// until one is assigned.
        /// </summary>
        [NonDmoProperty]
        [NonDFProperty]
        public Guid UserTag
        {
            get { return mUserTag; }
            set { mUserTag = value; }
        }
    }
}
