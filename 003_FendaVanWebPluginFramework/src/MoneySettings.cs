/*
 * Keeps one MoneySetting (precision plus default format) for each money discriminator type, and
 * reads those settings from an XML stream. MoneySettingsParser expects a MoneySettings root
 * element whose Money children each carry type, precision and an optional defaultFormat attribute.
 * It builds a Type-keyed dictionary from them and wraps it in MoneySettings. GetSetting then
 * answers lookups from that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebPluginFramework
{
    sealed class MoneySettings : IMoneySettings
    {
        /// <summary>
        /// The dictionary given to the constructor is stored by reference, so later changes the
        /// caller makes to it show through here.
        /// </summary>
        internal readonly IDictionary<Type, MoneySetting> Settings;

        public MoneySettings(IDictionary<Type, MoneySetting> settings)
        {
            PCheck.IsNotNullA(settings, "settings");
            this.Settings = settings;
        }

        #region IMoneySettings Members

        /// <summary>
        /// Reads the setting through the indexer. An unknown type raises KeyNotFoundException,
        /// which is reported through PCheck.Fail and then rethrown as a WpfException carrying the
        /// type's full name.
        /// </summary>
        public MoneySetting GetSetting(Type moneyType)
        {
            try
            {
                return Settings[moneyType];
            }
            catch (KeyNotFoundException)
            {
                PCheck.Fail("类型'" + moneyType.FullName + "'不是Money<T>的鉴别类型");
                throw new WpfException("[Wpf] Internal error: 30e8ba96-2df4-4c63-ad50-b304b6231a33 [MoneySettings] " + moneyType.FullName);
            }
        }

        #endregion
    }
}


namespace FendaVan.WebPluginFramework.Settings
{
    static class MoneySettingsParser
    {
        public static MoneySettings Parse(Stream stream)
        {
            using (XmlReader reader = XmlReader.Create(stream, XmlUtil.GetDefaultReaderSettings()))
            {
                reader.MoveToContent();
                PCheck.Assert(reader.LocalName == "MoneySettings", "[Wpf] Money配置文件格式错误，期望tagName: MoneySettings，实际为"
                                                              + reader.LocalName);
                // An empty root element has no end tag, so the loop below, which stops on an
                // EndElement, cannot run; an empty settings object is returned instead.
                if (reader.IsEmptyElement)
                    return new MoneySettings(CollectionUtil.GetNullDictionary<Type, MoneySetting>());

                reader.ReadStartElement("MoneySettings");
                var settings = new Dictionary<Type, MoneySetting>();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    PCheck.Assert(reader.NodeType == XmlNodeType.Element, "[Wpf] Money配置文件格式错误，期望NodeType: Element，实际为"
                                                                     + reader.NodeType);
                    PCheck.Assert(reader.LocalName == "Money", "[Wpf] Money配置文件格式错误，期望tagName: Money，实际为"
                                                          + reader.LocalName);

                    // Int32.MinValue marks "precision not given", so a file that literally sets
                    // that value is reported as missing the attribute.
                    int precision = Int32.MinValue;
                    Type moneyType = null;
                    // defaultFormat is optional and stays an empty string when absent.
                    var defaultFormat = String.Empty;

                    // Attributes other than type, precision and defaultFormat are ignored.
                    while (reader.MoveToNextAttribute())
                    {
                        switch (reader.LocalName)
                        {
                            case "type":
                                // Type.GetType needs an assembly-qualified name unless the type
                                // lives in mscorlib or the calling assembly.
                                moneyType = Type.GetType(reader.Value);
                                if (moneyType == null)
                                    throw new ApplicationException("[Wpf] Money配置文件，无法Load类型: " + reader.Value);
                                break;
                            case "precision":
                                precision = XmlConvert.ToInt32(reader.Value);
                                break;
                            case "defaultFormat":
                                defaultFormat = reader.Value;
                                break;
                        }
                    }
                    // Skip moves from the attribute past the whole Money element, including any
                    // child content, to the next node.
                    reader.Skip();

                    if (moneyType == null)
                        throw new ApplicationException("[Wpf] Money配置文件，缺少type Xml属性");
                    if (precision == Int32.MinValue)
                        throw new ApplicationException("[Wpf] Money配置文件，缺少precision Xml属性");

                    // Dictionary.Add throws if the same type appears in two Money elements.
                    settings.Add(moneyType, new MoneySetting(precision, defaultFormat));
                }
                return new MoneySettings(settings);
            }
        }
    }
}
