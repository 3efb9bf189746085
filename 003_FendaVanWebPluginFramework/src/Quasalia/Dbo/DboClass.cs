/*
 * Describes a class to generate: its name, logic name, base type, type ID offset, function group,
 * and an owned collection of field descriptions.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataDictionary;
using Forks.Utils;
using Forks.Utils.Collections;

namespace Quasalia.Dbo
{
	[ContentProperty("Fields")]
    public class DboClass : IOwnList<DboField>, IOwnCollection<DboField>
	{
		private string mName;
		public string Name { get { return mName; } set { mName = value; } }

        private string mLogicName;
        public string LogicName { get { return mLogicName; } set { mLogicName = value; } }

		private Type mBaseType;
		public Type BaseType{ get { return mBaseType; } set { mBaseType = value; } }

		private byte mTypeIDOffset;
        /// <summary>
        /// Stored as a byte, so the offset ranges from 0 to 255.
        /// </summary>
        public byte TypeIDOffset { get { return mTypeIDOffset; } set { mTypeIDOffset = value; } }
        public string FunctionGroup { get; set; }

		/// <summary>
		/// Fields and both explicit owner interfaces return this same collection instance, so
		/// changes made through any of them are seen by all.
		/// </summary>
		private readonly DboFieldCollection mFields = new DboFieldCollection();
		public DboFieldCollection Fields { get { return mFields; } }

        IList<DboField> IOwnList<DboField>.List
        {
            get { return Fields; }
        }

        ICollection<DboField> IOwnCollection<DboField>.Collection
        {
            get { return Fields; }
        }
    }
}
