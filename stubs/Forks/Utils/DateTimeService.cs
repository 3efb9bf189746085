// Stand-in for Forks.Utils.DateTimeService, the clock of the framework.
using System;

namespace Forks.Utils {

    public static class DateTimeService {

        public static DateTime Now {
            get { return DateTime.Now; }
        }

        public static DateTime Today {
            get { return DateTime.Today; }
        }
    }
}
