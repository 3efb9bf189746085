/*
 * Keeps a process-wide registry of subsystems sorted by DisplayOrder, each tied to a list of
 * feature names. RegisterSubSystem rejects duplicate names, applies any overrides from the JSON
 * "SubSystemsConfig" string, then inserts in order; SubSystemList yields only those whose features
 * FeatureUtil reports enabled, while GetSubSystem searches every registered entry. The
 * configuration is parsed once, on the first registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.Ioc;

namespace QUASALIA.B3System
{
    public class SubSystem
    {
        [LogicName("显示顺序")]
        public int DisplayOrder { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public IList<string> Features { get; set; }

        public string IconUrl
        {
            get { return this.mIconUrl; }
            set { this.mIconUrl = value; }
        }

        public string NotSelectedIconUrl
        {
            get { return this.mNotSelectedIconUrl; }
            set { this.mNotSelectedIconUrl = value; }
        }

        private string mIconUrl = "~/Images/ChildSystemIcons/Default.png";

        private string mNotSelectedIconUrl = "~/Images/ChildSystemIcons/Default.png";

        /// <summary>
        /// featuresList is stored as given, so a call with no feature names leaves Features as an
        /// empty array.
        /// </summary>
        public SubSystem(string name, string displayName, params string[] featuresList)
        {
            this.Name = name;
            this.DisplayName = displayName;
            this.Features = featuresList;
        }


        /// <summary>
        /// Re-evaluated on each enumeration, so enabling a feature later makes its subsystem appear
        /// without registering it again.
        /// </summary>
        public static IEnumerable<SubSystem> SubSystemList
        {
            get
            {
                foreach (var item in mAllSubSystemList)
                {
                    if (FeatureUtil.FeaturesEnabled(item.Features))
                    {
                        yield return item;
                    }
                }
            }
        }

        public static SubSystem RegisterSubSystem(SubSystem subSystem)
        {
            // The duplicate check compares Name before config merging, and the message uses the
            // DisplayName not yet overridden by config.
            if (mAllSubSystemList.Any(item => item.Name == subSystem.Name))
            {
                throw new Exception(string.Format("子系统{0}被重复注册", subSystem.DisplayName));
            }

            // Merging comes before insertion so that a configured DisplayOrder decides the
            // position.
            MergeSubSystemConfig(subSystem);

            var added = false;
            // Inserts before the first entry with a strictly larger order, keeping ties in
            // registration order: with orders [0, 10], registering 5 lands at index 1 and another
            // 10 lands after the existing 10.
            for (int i = 0; i < mAllSubSystemList.Count; i++)
            {
                if (subSystem.DisplayOrder < mAllSubSystemList[i].DisplayOrder)
                {
                    mAllSubSystemList.Insert(i, subSystem);
                    added = true;
                    break;
                }
            }

            if (!added)
            {
                mAllSubSystemList.Add(subSystem);
            }

            return subSystem;
        }

        private static void MergeSubSystemConfig(SubSystem subSystem)
        {
            var configedSubSystems = mLazyConfigedSubSystems.Value;
            if (!configedSubSystems.ContainsKey(subSystem.Name))
            {
                return;
            }

            // Expected shape: {"B3MainSystem":{"DisplayName":"…","DisplayOrder":5}}; keys other
            // than these two are ignored.
            var configedSubSystem = configedSubSystems[subSystem.Name];
            if (configedSubSystem.ContainsKey("DisplayName"))
            {
                subSystem.DisplayName = (string)configedSubSystem["DisplayName"];
            }
            if (configedSubSystem.ContainsKey("DisplayOrder"))
            {
                // Convert.ToInt32 accepts either a numeric or a string value from the deserialized
                // JSON.
                subSystem.DisplayOrder = Convert.ToInt32(configedSubSystem["DisplayOrder"]);
            }
        }

        public static SubSystem GetSubSystem(string subSystemName)
        {
            // Throws InvalidOperationException when no registered subsystem has the name; feature
            // state is not consulted.
            return mAllSubSystemList.First(item => item.Name == subSystemName);
        }

        private static Lazy<Dictionary<string, Dictionary<string, object>>> mLazyConfigedSubSystems = new Lazy<Dictionary<string, Dictionary<string, object>>>(() =>
        {
            var configString = IocFactory.Create<string>("SubSystemsConfig");
            // A missing or empty config yields an empty map, so registration keeps the
            // code-defined values.
            if (String.IsNullOrEmpty(configString))
            {
                return new Dictionary<string, Dictionary<string, object>>(0);
            }
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

            return serializer.Deserialize<Dictionary<string, Dictionary<string, object>>>(configString);
        });

        public static readonly SubSystem DEFAULTSYSTEM = new SubSystem("B3MainSystem", "主系统")
        {
            IconUrl = "~/Images/ChildSystemIcons/B3MainSystem.png",
            NotSelectedIconUrl = "~/Images/ChildSystemIcons/B3MainSystem_NotSelected.png"
        };

        /// <summary>
        /// int.MinValue + 1 places this ahead of nearly any other DisplayOrder once registered.
        /// </summary>
        public static readonly SubSystem DEBUGSYSTEM = new SubSystem("DEBUG", "开发")
        {
            IconUrl = "~/Images/ChildSystemIcons/B3Development.png",
            NotSelectedIconUrl = "~/Images/ChildSystemIcons/B3Development_NotSelected.png",
            DisplayOrder = int.MinValue + 1
        };

        private static List<SubSystem> mAllSubSystemList = new List<SubSystem>();
    }
}
