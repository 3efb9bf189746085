/*
 * Describes an employee. It holds a code, personal details, contact numbers, an optional photo
 * with its content type, and an optional department and bound user. Most members are plain stored
 * fields. Department_Depth, Department_Name, User_ID and User_Name are declared through Join and
 * ReferenceTo rather than set by logic here. Age and Department_TreeName are computed on every
 * read and marked NonDmoProperty. The OrganizationLimitedDmo attribute takes Department_ID and
 * Department, the same key-name and type shape that DomainPermissionLimitedDmoAttribute takes.
 */
using System;

namespace QUASALIA.B3Frameworks.BO
{
    using QUASALIA.B3Frameworks.Utils;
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
    using System.Data;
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

        [DmoTypeID(128, 1)]
    [LogicName("员工")]
    [DFCPrompt("名称", Property = "Name")]
    [OrganizationLimitedDmo("Department_ID", typeof(Department))]
    [Serializable]

    public class Employee : OrganizationBaseInfo, IWithCodeBaseInfo
    {
        /// <summary>
        /// Nullable, so an employee without a department keeps null, and the joined department
        /// depth and name then have no row to follow.
        /// </summary>
        private System.Nullable<long> mDepartment_ID;

        private string mCode;

        private string mFullName;

        private string mGender;

        private Nullable<System.DateTime> mDateOfBirth;

        private string mEthnicity;

        private string mIDCardNumber;

        private Nullable<System.DateTime> mEntryDate;

        private string mImageContentType;

        private byte[] mImage;

        private string mBirthplace;

        private string mRegisteredPlace;

        private string mTelephone;

        private string mFax;

        private string mHandPhone;

        private Nullable<int> mDepartment_Depth;

        private string mDepartment_Name;

        private System.Nullable<long> mUser_ID;

        private string mUser_Name;

                        /// <summary>
                        /// The DisplayField extension names Department_TreeName as a string, so
                        /// renaming that property means updating this string as well.
                        /// </summary>
                        [LogicName("所在部门")]

        [DFDataKind("授权部门")]
        [DFExtProperty("QueryDataKind", "授权部门")]
        [DFExtProperty("DisplayField", "Department_TreeName")]
        [DFExtProperty("WebControlType", FendaVan.WebControls2.DFEditControl.GridTreeEdit)]
        public System.Nullable<long> Department_ID
        {
            get
            {
                return mDepartment_ID;
            }

            set
            {
                mDepartment_ID = value;
            }
        }

        /// <summary>
        /// The declarations require a value, forbid duplicates across employees and mark the field
        /// as not empty on the form, so every employee needs its own distinct code before saving.
        /// </summary>
        [DbColumn(AllowNull = false, DbType=SqlDbType.NVarChar, Unique=true), DFNotEmpty]
        [LogicName("编号")]
        public string Code
        {
            get
            {
                return mCode;
            }

            set
            {
                mCode = value;
            }
        }

                [LogicName("姓名")]
        public string FullName
        {
            get
            {
                return mFullName;
            }

            set
            {
                mFullName = value;
            }
        }

                [LogicName("性别")]
        public string Gender
        {
            get
            {
                return mGender;
            }

            set
            {
                mGender = value;
            }
        }

                [LogicName("出生日期")]
        public Nullable<System.DateTime> DateOfBirth
        {
            get
            {
                return mDateOfBirth;
            }

            set
            {
                mDateOfBirth = value;
            }
        }

                [LogicName("民族")]
        public string Ethnicity
        {
            get
            {
                return mEthnicity;
            }

            set
            {
                mEthnicity = value;
            }
        }

                [LogicName("身份证号")]
        public string IDCardNumber
        {
            get
            {
                return mIDCardNumber;
            }

            set
            {
                mIDCardNumber = value;
            }
        }

                [LogicName("入职日期")]
        public Nullable<System.DateTime> EntryDate
        {
            get
            {
                return mEntryDate;
            }

            set
            {
                mEntryDate = value;
            }
        }

        public string ImageContentType
        {
            get
            {
                return mImageContentType;
            }

            set
            {
                mImageContentType = value;
            }
        }

                /// <summary>
                /// The photo is stored as a SqlDbType.Image column. ImageContentType is a separate
                /// field, and nothing here keeps the two consistent, so setting one does not update
                /// the other.
                /// </summary>
                [DbColumn(DbType = SqlDbType.Image)]

        [LogicName("照片")]
        public byte[] Image
        {
            get
            {
                return mImage;
            }

            set
            {
                mImage = value;
            }
        }

                [LogicName("籍贯")]
        public string Birthplace
        {
            get
            {
                return mBirthplace;
            }

            set
            {
                mBirthplace = value;
            }
        }

                [LogicName("户籍")]
        public string RegisteredPlace
        {
            get
            {
                return mRegisteredPlace;
            }

            set
            {
                mRegisteredPlace = value;
            }
        }

                [LogicName("联系电话")]
        public string Telephone
        {
            get
            {
                return mTelephone;
            }

            set
            {
                mTelephone = value;
            }
        }

                [LogicName("传真")]
        public string Fax
        {
            get
            {
                return mFax;
            }

            set
            {
                mFax = value;
            }
        }

                [LogicName("手机")]
        public string HandPhone
        {
            get
            {
                return mHandPhone;
            }

            set
            {
                mHandPhone = value;
            }
        }

                /// <summary>
                /// Computed by subtracting the birth year from today's year, ignoring month and
                /// day. For example, born 2000-12-31 and read on 2024-01-01 gives 2024 - 2000 = 24.
                /// A null DateOfBirth returns null. Nothing is stored, so the value changes as the
                /// date changes.
                /// </summary>
                [LogicName("年龄")]

        [NonDmoProperty]
        public Nullable<int> Age
        {
            get
            {
                if (!this.DateOfBirth.HasValue)
                {
                    return default(Nullable<int>);
                }

                return DateTime.Today.Year - this.DateOfBirth.Value.Year;
            }
        }

        /// <summary>
        /// Nullable and read through Department_ID; Department_TreeName passes it straight to
        /// TreeUtil.GetTreePrefix.
        /// </summary>
        [Join("Department_ID", "ID")]
        [ReferenceTo(typeof(Department),"Depth")]
        public Nullable<int> Department_Depth
        {
            get
            {
                return mDepartment_Depth;
            }

            set
            {
                mDepartment_Depth = value;
            }
        }

                [Join("Department_ID", "ID")]
        [ReferenceTo(typeof(Department),"Name")]
        [LogicName("部门")]
        public string Department_Name
        {
            get
            {
                return mDepartment_Name;
            }

            set
            {
                mDepartment_Name = value;
            }
        }

        /// <summary>
        /// Rebuilt on each read by joining TreeUtil.GetTreePrefix(Department_Depth) and
        /// Department_Name. If the name is null, string concatenation treats it as empty, so the
        /// result is just the prefix returned for that depth.
        /// </summary>
        [DFPrompt("部门树形名称")]
        [NonDmoProperty]
        public string Department_TreeName
        {
            get
            {
                return TreeUtil.GetTreePrefix(this.Department_Depth) + this.Department_Name;
            }
        }

        /// <summary>
        /// The join runs the other way from the department ones: this employee's ID is matched
        /// against User_Employee.Employee_ID. The link row therefore lives in User_Employee, and
        /// the employee holds no user key of its own.
        /// </summary>
        [ReferenceTo(typeof(User_Employee),"User_ID")]
        [Join("ID", "Employee_ID")]
        public System.Nullable<long> User_ID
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

        /// <summary>
        /// Declared through the same ID-to-Employee_ID join as User_ID, so User_ID and User_Name
        /// are expected to come from the same User_Employee row.
        /// </summary>
        [Join("ID", "Employee_ID")]
        [ReferenceTo(typeof(User_Employee),"User_Name")]
        [LogicName("绑定用户")]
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
    }
}
