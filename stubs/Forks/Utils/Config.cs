// Stand-in for Forks.Utils.Config: the process-wide variables (e.g. "ert_app", the system name of the entry tree).
using System.Collections.Generic;

namespace Forks.Utils {

    public static class Config {

        public static readonly Dictionary<string, object> GlobalVars = new Dictionary<string, object>();
    }

    public interface IConfig {
    }
}
