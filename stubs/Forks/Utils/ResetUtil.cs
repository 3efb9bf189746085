// Stand-in for Forks.Utils.ResetUtil: keeps the reset handlers that the project registers.
using System;
using System.Collections.Generic;

namespace Forks.Utils {

    public static class ResetUtil {

        private static readonly List<Action> mHandlers = new List<Action>();

        public static void Add(Action handler) {
            lock (mHandlers) {
                mHandlers.Add(handler);
            }
        }
    }
}
