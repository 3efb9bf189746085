/*
 * Keeps one SegmentationWeightConfig for the whole process, stored as XML beside the executable.
 * The first read of Config loads that file, or writes a default file when none exists. Save checks
 * the current settings and writes them back. Save uses _config directly, so Config must be read
 * once before Save is called, or _config is still null.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SegmentationWeight
{
    public static class SegmentationWeightContext
    {
        private static SegmentationWeightConfig _config;
        /// <summary>
        /// 系统全局变量
        /// </summary>
        public static SegmentationWeightConfig Config
        {
            get
            {
                // Later reads return the same instance, so edits made through Config are what Save
                // writes.
                if (_config == null)
                {
                    _config = CreateConfig();
                }
                return _config;
            }
        }

        private static SegmentationWeightConfig CreateConfig()
        {
            SegmentationWeightConfig config = new SegmentationWeightConfig();
            // On first run the default object is written out and returned: strings null, nullable
            // numbers empty, plain numbers 0.
            if (!File.Exists(loginConfigPath))
            {
                BO.Utils.XmlUtil.SerializerObjToFile(config, loginConfigPath);
            }
            else
            {
                config = BO.Utils.XmlUtil.DeserializeFromFile<SegmentationWeightConfig>(loginConfigPath);
            }
            return config;
        }

        /// <summary>
        /// The path is the executable's folder plus the file name.
        /// </summary>
        private static string loginConfigPath = Application.StartupPath + "\\SegmentationWeightConfig.xml";

        public static void Save()
        {
            // Checks stop at the first missing setting, and each message names the setting the
            // user must choose.
            if (string.IsNullOrEmpty(_config.WeightSet))
            {
                throw new Exception("请选择称型号");
            }
            if (string.IsNullOrEmpty(_config.ComSet))
            {
                throw new Exception("请选择Com口");
            }
            if (!_config.RateSet.HasValue)
            {
                throw new Exception("请选择波特率");
            }
            if (!_config.BitSet.HasValue)
            {
                throw new Exception("请选择数据位");
            }
            if (string.IsNullOrEmpty(_config.Format))
            {
                throw new Exception("请填写显示格式");
            }
            try
            {
                // Test-formats the number 1 with the user's pattern: Format "0.00" builds
                // "{0:0.00}" and gives "1.00", while an invalid pattern throws and is rethrown
                // with a readable message.
                string.Format("{0:" + _config.Format + "}", 1);
            }
            catch (Exception ex)
            {
                throw new Exception("显示格式填写错误\n" + ex.Message);
            }
            // The file is overwritten only after every check passes.
            BO.Utils.XmlUtil.SerializerObjToFile(_config, loginConfigPath);
        }
    }

    public class SegmentationWeightConfig
    {
        public string WeightSet { get; set; }

        public string ComSet { get; set; }

        /// <summary>
        /// RateSet and BitSet are nullable, so an unchosen value stays distinct from 0 and Save can
        /// reject it through HasValue.
        /// </summary>
        public int? RateSet { get; set; }

        public int? BitSet { get; set; }

        public string Format { get; set; }
        /// <summary>
        /// 砝码值
        /// </summary>
        public decimal? Discont { get; set; }

        /// <summary>
        /// 称校验类型
        /// </summary>
        public int WeightType { get; set; }

        /// <summary>
        /// 最小配置值
        /// </summary>
        public decimal MinWeight { get; set; }

        /// <summary>
        /// 最大配置值
        /// </summary>
        public decimal MaxWeight { get; set; }
    }
}
