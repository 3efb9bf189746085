/*
 * Loads and saves the scale's serial-port settings as XML next to the executable. The Config
 * property builds the settings on first access and caches them: if the file is missing it writes
 * defaults, otherwise it reads the file. Save checks the cached settings and writes them back.
 * Save uses the cached instance directly, so Config must be read before Save is called.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BO.Utils;

namespace ButcherWeight
{
    /// <summary>
    /// 连接配置
    /// </summary>
    public static class WeightContext
    {
        private static string loginConfigPath = System.Windows.Forms.Application.StartupPath + @"\WeightSetting.xml";
        private static WeightSetting _config; //配置文件
        /// <summary>
        /// 配置文件
        /// </summary>
        public static WeightSetting Config
        {
            get
            {
                if (_config == null)
                {
                    _config = CreateConfig();
                }
                return _config;
            }
        }

        private static WeightSetting CreateConfig()
        {
            WeightSetting wc = new WeightSetting();
            // With no file yet, the new default object is written out so later runs deserialize it
            // instead.
            if (!File.Exists(loginConfigPath))
            {
                //再保存
                XmlUtil.SerializerObjToFile(wc, loginConfigPath);
            }
            else
            {
                //有登陆配置则读取
                wc = XmlUtil.DeserializeFromFile<WeightSetting>(loginConfigPath);
            }
            return wc;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        public static void Save()
        {
            // Checks run in order and throw on the first missing field, so nothing is written
            // until all of them pass.
            if (String.IsNullOrEmpty(_config.WeightSet))
                throw new Exception("请选择称型号");
            if (String.IsNullOrEmpty(_config.ComSet))
                throw new Exception("请选择Com口");
            if (_config.RateSet == null)
                throw new Exception("请选择波特率");
            if (_config.BitSet==null)
                throw new Exception("请选择数据位");
            if (String.IsNullOrEmpty(_config.Format))
                throw new Exception("请填写显示格式");
            else
            {
                try
                {
                    // Formats the number 1 only to test the user's format: "0.00" gives "1.00",
                    // while a format that makes string.Format throw is rethrown with a readable
                    // message.
                    string s = string.Format("{0:" + _config.Format + "}", 1);
                }
                catch (Exception e)
                {
                    throw new Exception("显示格式填写错误\n" + e.Message);
                }
            }
            XmlUtil.SerializerObjToFile(_config, loginConfigPath);
        }
    }
}
