using System;
using System.IO;
using System.Windows.Forms;
using BO.Utils;

namespace WeighAndGrading
{
    /// <summary>Scale settings of the grading station, kept in GradeConfig.xml beside the program.</summary>
    public static class GradeContext
    {
        private static readonly string ConfigPath = Path.Combine(Application.StartupPath, "GradeConfig.xml");

        private static GradeConfig _config;

        public static GradeConfig Config
        {
            get
            {
                if (_config == null)
                    _config = File.Exists(ConfigPath) ? XmlUtil.DeserializeFromFile<GradeConfig>(ConfigPath) : new GradeConfig();
                return _config;
            }
        }

        /// <summary>Checks that every setting is chosen and the display format works, then writes the file.</summary>
        public static void Save()
        {
            if (string.IsNullOrEmpty(Config.WeightSet)) throw new Exception("请选择称型号");
            if (string.IsNullOrEmpty(Config.ComSet)) throw new Exception("请选择Com口");
            if (Config.RateSet == null) throw new Exception("请选择波特率");
            if (Config.BitSet == null) throw new Exception("请选择数据位");
            if (string.IsNullOrEmpty(Config.Format)) throw new Exception("请填写显示格式");
            try
            {
                string.Format("{0:" + Config.Format + "}", 1);
            }
            catch (Exception ex)
            {
                throw new Exception("显示格式填写错误\n" + ex.Message);
            }
            XmlUtil.SerializerObjToFile(Config, ConfigPath);
        }
    }

    public class GradeConfig
    {
        public string WeightSet { get; set; }
        public string ComSet { get; set; }
        public int? RateSet { get; set; }
        public int? BitSet { get; set; }
        public string Format { get; set; }

        /// <summary>Deducted from every scale weight (kg).</summary>
        public decimal? Discont { get; set; }

        /// <summary>0: each reading is a weighing; 1: continuous output, readings grouped between MinWeight and MaxWeight.</summary>
        public int WeightType { get; set; }

        public decimal MinWeight { get; set; }
        public decimal MaxWeight { get; set; }
    }
}
