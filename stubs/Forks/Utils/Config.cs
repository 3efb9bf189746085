// Stand-in for Forks.Utils.Config, the framework's settings: global variables and named values.
using System;
using System.Collections.Generic;

namespace Forks.Utils {

    public sealed class Config {

        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        /// <summary>Values the application sets at start (for instance "HTML5", "COPYRIGHT").</summary>
        public static IDictionary<string, object> GlobalVars { get; } = new Dictionary<string, object>();

        public static Config Current { get; } = new Config();

        private static IConfig mSource;

        /// <summary>Makes <paramref name="source"/> answer for the settings that were not set here.</summary>
        public static void Init(IConfig source) {
            mSource = source;
        }

        /// <summary>The named setting, or null when it is not set.</summary>
        public object this[string key] {
            get {
                object value;
                lock (mValues) {
                    if (mValues.TryGetValue(key, out value)) return value;
                }
                lock (mValues) {
                    return mSource == null ? null : mSource[key];
                }
            }
            set {
                lock (mValues) {
                    mValues[key] = value;
                }
            }
        }

        public static T GetConfig<T>(string key, T defaultValue) {
            var value = Current[key];
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
        }
    }

    /// <summary>A source of named settings.</summary>
    public interface IConfig {

        object this[string name] { get; }
    }
}
