/*
 * Declares a sample configuration class, marked with ConfigurationEnabled, whose read-only
 * properties each expose a readonly config reference of a different kind. The kinds are single
 * values (bool, decimal, int, date, string), lists of those types and hashtables of those types.
 * Each property carries a LogicName label, and the getters only return their backing fields.
 */
using System;
using Forks.Utils.Configuration;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework 
{
    [ConfigurationEnabled]
    [LogicName("配置测试类")]
    internal sealed class ConfigEnableTest
    {
        /// <summary>
        /// Single-value settings come first; each LogicName string is the display label paired with
        /// the property.
        /// </summary>
        [LogicName("测试逻辑")]
        public BoolConfigRef Bool { get { return this.mBool; } }
        [LogicName("测试数值")]
        public DecimalConfigRef Decimal { get { return this.mDecimal; } }
        [LogicName("测试整数")]
        public IntConfigRef Integer { get { return this.mInteger; } }
        /// <summary>
        /// The extra ConfigurationItem attribute ties this int setting to the IntegerChooseTest
        /// enum type, so its value is described by that enum rather than as a bare integer.
        /// </summary>
        [LogicName("测试枚举")]
        [ConfigurationItem(EnumType = typeof(IntegerChooseTest))]
        public IntConfigRef IntegerChoose { get { return this.mIntegerChoose; } }
        [LogicName("测试日期")]
        public DateTimeConfigRef DateTime { get { return this.mDateTime; } }
        [LogicName("测试字符串")]
        public StringConfigRef Text { get { return this.mText; } }

        /// <summary>
        /// List-valued settings hold several values of one type.
        /// </summary>
        [LogicName("测试逻辑列表")]
        public BoolListConfigRef BoolList { get { return this.mBoolList; } }
        [LogicName("测试数值列表")]
        public DecimalListConfigRef DecimalList { get { return this.mDecimalList; } }
        [LogicName("测试整数列表")]
        public IntListConfigRef IntList { get { return this.mIntList; } }
        [LogicName("测试日期列表")]
        public DateTimeListConfigRef DateTimeList { get { return this.mDateTimeList; } }
        [LogicName("测试字符串列表")]
        public StringListConfigRef StringList { get { return this.mStringList; } }

        /// <summary>
        /// Hashtable-valued settings map keys to values of one type; this group has all five types.
        /// </summary>
        [LogicName("测试逻辑映射表")]
        public BoolHashtableConfigRef BoolHashtable { get { return this.mBoolHashtable; } }
        [LogicName("测试数值映射表")]
        public DecimalHashtableConfigRef DecimalHashtable { get { return this.mDecimalHashtable; } }
        [LogicName("测试日期映射表")]
        public DateTimeHashtableConfigRef DateTimeHashtable { get { return this.mDateTimeHashtable; } }
        [LogicName("测试字符串映射表")]
        public StringHashtableConfigRef StringHashtable { get { return this.mStringHashtable; } }
        [LogicName("测试整数映射表")]
        public IntHashtableConfigRef IntHashtable { get { return this.mIntHashtable; } }


        /// <summary>
        /// The backing fields are readonly, so they can only be set at construction, and each
        /// property getter simply hands back its matching field.
        /// </summary>
        private readonly BoolConfigRef mBool;
        private readonly DecimalConfigRef mDecimal;
        private readonly IntConfigRef mInteger;
        private readonly IntConfigRef mIntegerChoose;
        private readonly DateTimeConfigRef mDateTime;
        private readonly StringConfigRef mText;

        /// <summary>
        /// The list fields mirror the list properties above one for one.
        /// </summary>
        private readonly BoolListConfigRef mBoolList;
        private readonly DecimalListConfigRef mDecimalList;
        private readonly IntListConfigRef mIntList;
        private readonly DateTimeListConfigRef mDateTimeList;
        private readonly StringListConfigRef mStringList;

        /// <summary>
        /// The hashtable fields mirror the hashtable properties above one for one.
        /// </summary>
        private readonly BoolHashtableConfigRef mBoolHashtable;
        private readonly DecimalHashtableConfigRef mDecimalHashtable;
        private readonly DateTimeHashtableConfigRef mDateTimeHashtable;
        private readonly StringHashtableConfigRef mStringHashtable;
        private readonly IntHashtableConfigRef mIntHashtable;
    }
}
