/*
 * Defines the fixed subsystem name constants, exposes them as a sequence, and maps subsystem names
 * to display names fetched from the main system. Current calls /MainSystem/Main/Systems/GetAll and
 * builds a dictionary inside CacheManager.GetOrSet under a key created once when the class
 * initializes. SubSystemName looks up the running subsystem, Wpf.SubSystem, in that dictionary, so
 * it depends on the remote call succeeding.
 */
using System.Collections.Generic;


using System.Collections;

using DF = Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework
{
    public static class SystemNames
    {
        /// <summary>
        /// Built from const fields, so every entry is fixed at compile time and the array is
        /// complete whatever the declaration order of the constants below. Names yields the entries
        /// in this order, starting with MainSystem.
        /// </summary>
        private static readonly string[] mNames = new[]{
                                                            MainSystem,
                                                            Chart,
                                                            SuperHatch,
                                                            Hatch,
                                                            Breed,
                                                            Butchery,
                                                            Procurement,
                                                            CutUp,
                                                            Sale,
                                                            CattleButchery,
                                                            QC,
                                                            HR,
                                                            E6,
                                                       };
        /// <summary>
        /// Created once when the class initializes, so every read of Current uses the same cache
        /// entry.
        /// </summary>
        private static readonly string CurrentKey = Forks.Utils.Caching.CacheManager.NewCacheKey();

        public const string MainSystem = "MainSystem";
        public const string Sale = "Sale";
        public const string Breed = "Breed";
        public const string Hatch = "Hatch";
        public const string Butchery = "Butchery";
        public const string E6 = "E6";
        public const string CattleButchery = "CattleButchery";
        public const string Procurement = "Procurement";
        public const string QC = "QC";
        public const string HR = "HR";
        public const string Chart = "Chart";
        public const string SuperHatch = "SuperHatch";
        public const string CutUp = "CutUp";

        public static IEnumerable<string> Names
        {
            get
            {
                return mNames;
            }
        }

        /// <summary>
        /// Name, DisplayName
        /// </summary>
        public static Dictionary<string, string> Current
        {
            get
            {
                // The lambda builds the dictionary that GetOrSet stores under CurrentKey. The
                // remote call is made from inside it.
                return Forks.Utils.Caching.CacheManager.GetOrSet(CurrentKey, x =>
                                                                   {
                                                                       var space = new DomainSpace();
                                                                       RemoteBL.Call("/MainSystem/Main/Systems/GetAll", space);
                                                                       var names = space.As<string[]>("names");
                                                                       var displayNames = space.As<string[]>("displayNames");
                                                                       // names and displayNames are paired by index, for
                                                                       // example names[2] maps to displayNames[2].
                                                                       // Dictionary.Add throws ArgumentException if the
                                                                       // remote list repeats a name.
                                                                       var result = new Dictionary<string, string>(names.Length);
                                                                       for (int i = 0; i < names.Length; i++)
                                                                       {
                                                                           result.Add(names[i], displayNames[i]);
                                                                       }
                                                                       return result;
                                                                   });
            }
        }

        public static string SubSystemName
        {
            // The indexer throws KeyNotFoundException if Wpf.SubSystem is not among the names
            // returned by the main system.
            get { return Current[Wpf.SubSystem]; }
        }
    }
}
